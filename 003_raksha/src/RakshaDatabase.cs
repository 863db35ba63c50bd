/*
 * Base for database objects kept in a RakshaRoot under their runtime type; setting a root
 * registers the database there.
 */
using System;

namespace raksha
{
public
class RakshaDatabase : RakshaItem
{
    /// <summary>
    /// The base constructor calls the virtual SetRoot, which runs the override below, so each new
    /// database registers itself in its own fresh root.
    /// </summary>
    public RakshaDatabase() : base(new RakshaRoot())
    {
    }

    public
    void RegisterToRoot(RakshaRoot root, bool canReplaceDupDb = true)
    {
        if (root != null) {
            root.Register(this, canReplaceDupDb);
            if (_root != root) {
                SetRoot(root);
            }
        }
    }

    public override
    RakshaItem SetRoot(RakshaRoot root)
    {
        if (root != null) {
            base.SetRoot(root);
            // Registration without replacement throws if a different instance of the same type is
            // already in that root.
            root.Register(this, false);
        }
        return this;
    }

    public override void Write(ProtoOutput output)
    {
        throw new NotImplementedException();
    }

    protected override void ReadKey(int _k, ProtoInput _input)
    {
        throw new NotImplementedException();
    }

    public virtual string GetVersion()
    {
        return null;
    }

    public virtual void SetVersion(string ver)
    {
    }
}
} //namespace raksha
