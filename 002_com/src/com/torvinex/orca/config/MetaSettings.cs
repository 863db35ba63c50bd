/*
 * Holds one integer that defaults to 8, six integers that default to zero, and one flag, mapped to
 * keys 1 to 8 of the raksha keyed stream. ReadKey assigns the field for each key it knows and
 * skips all others. Write leaves out every field that still equals its default, so the stream
 * carries only the values that have changed.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.orca.config
{
	public class MetaSettings : RakshaItem
	{
		/// <summary>
		/// Write compares this field with 8 rather than zero. If the default changes, the
		/// initializer, the attribute and the check in Write must all change together.
		/// </summary>
		[System.ComponentModel.DefaultValue(8)]
		public Int32 multiplayerUnlockMapNode = 8;

		[System.ComponentModel.DefaultValue(0)]
		public Int32 mapMetaEloP1;

		[System.ComponentModel.DefaultValue(0)]
		public Int32 mapMetaEloP2;

		[System.ComponentModel.DefaultValue(0)]
		public Int32 mapMetaEloP3;

		[System.ComponentModel.DefaultValue(0)]
		public Int32 mapMetaEloP4;

		[System.ComponentModel.DefaultValue(0)]
		public Int32 mapMetaEloP5;

		[System.ComponentModel.DefaultValue(0)]
		public Int32 mapMetaEloP6;

		[System.ComponentModel.DefaultValue(false)]
		public Boolean mapMetaEloEnable;

		// Creates a new item.
		public MetaSettings()
		{
		}
		public MetaSettings(RakshaRoot root) : base(root) {
		}
		/// <summary>
		/// Each key sets exactly one field. Keys 2 to 7 map in order to mapMetaEloP1 through
		/// mapMetaEloP6, and key 8 is read as a bool.
		/// </summary>
		override protected void ReadKey(Int32 _key, ProtoInput _input)
		{
			switch (_key)
			{
				case 1:
				{
					multiplayerUnlockMapNode = _input.ReadInt();
					break;
				}
				case 2:
				{
					mapMetaEloP1 = _input.ReadInt();
					break;
				}
				case 3:
				{
					mapMetaEloP2 = _input.ReadInt();
					break;
				}
				case 4:
				{
					mapMetaEloP3 = _input.ReadInt();
					break;
				}
				case 5:
				{
					mapMetaEloP4 = _input.ReadInt();
					break;
				}
				case 6:
				{
					mapMetaEloP5 = _input.ReadInt();
					break;
				}
				case 7:
				{
					mapMetaEloP6 = _input.ReadInt();
					break;
				}
				case 8:
				{
					mapMetaEloEnable = _input.ReadBool();
					break;
				}
				default:
				{
					_input.Skip();
					break;
				}
			}// switch
		}

		override public void Write(ProtoOutput _output)
		{
			if (multiplayerUnlockMapNode != 8)
			{
				_output.Write(1u, multiplayerUnlockMapNode);
			}
			if (mapMetaEloP1 != 0)
			{
				_output.Write(2u, mapMetaEloP1);
			}
			if (mapMetaEloP2 != 0)
			{
				_output.Write(3u, mapMetaEloP2);
			}
			if (mapMetaEloP3 != 0)
			{
				_output.Write(4u, mapMetaEloP3);
			}
			if (mapMetaEloP4 != 0)
			{
				_output.Write(5u, mapMetaEloP4);
			}
			if (mapMetaEloP5 != 0)
			{
				_output.Write(6u, mapMetaEloP5);
			}
			if (mapMetaEloP6 != 0)
			{
				_output.Write(7u, mapMetaEloP6);
			}
			// The flag is written only when it is true; false is never written. Reading it back
			// into a new item relies on the field starting as false.
			if (mapMetaEloEnable)
			{
				_output.Write(8u, mapMetaEloEnable);
			}
		}

	} // MetaSettings
} // com.torvinex.orca.config
