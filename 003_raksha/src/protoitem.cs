/*
 * Base for messages that read and write themselves through ProtoInput and ProtoOutput; the byte,
 * stream and copy helpers delegate to those classes.
 */
using System;
using System.IO;

namespace raksha
{
public
abstract class ProtoItem
{
    protected
    abstract void ReadKey(int _k, ProtoInput _input);
    /// <summary>
    /// Loops until ReadFieldHeader returns 0; each ReadKey must consume or skip its field's value
    /// before the next header is read.
    /// </summary>
    public virtual void Read(ProtoInput input)
    {
        while (true) {
            int k = input.ReadFieldHeader();
            if (k == 0)
                break;

            ReadKey(k, input);
        }
    }

    public abstract void Write(ProtoOutput output);

    public byte[] ToBytes(int estimateByteSize = 128)
    {
        return ProtoOutput.ToBytes(this, estimateByteSize);
    }

    public void ToStream(Stream stream, int estimateByteSize = 128)
    {
        ProtoOutput.ToStream(this, stream, estimateByteSize);
    }

    public static
    T FromBytes<T>(byte[] bytes, RakshaRoot root = null)
        where T : ProtoItem
    {
        return ProtoInput.FromBytes<T>(bytes, root);
    }

    public static ProtoItem FromBytes(byte[] bytes, Type type, RakshaRoot root = null)
    {
        return ProtoInput.FromBytes(bytes, type, root);
    }

    public static
    T FromStream<T>(Stream stream, RakshaRoot root = null)
        where T : ProtoItem
    {
        return ProtoInput.FromStream<T>(stream, root);
    }

    /// <summary>
    /// Copies by serializing and parsing into the same runtime type; no root is passed here, unlike
    /// the RakshaItem override.
    /// </summary>
    public virtual ProtoItem DeepCopy()
    {
        return ProtoItem.FromBytes(this.ToBytes(), GetType());
    }
}
} //namespace raksha
