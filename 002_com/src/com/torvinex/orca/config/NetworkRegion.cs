/*
 * Stores a region's name id and an integer photonRegion under keys 2 and 5, and resolves name
 * through LangConfig on every access without caching. Keys 1, 3 and 4 have no case, so ReadKey
 * skips them along with any other unknown key.
 */
using System;
using raksha;
using JsonFx.Json;

using com.torvinex.sharedlang;

namespace com.torvinex.orca.config
{
	public class NetworkRegion : RakshaItem
	{
		[System.ComponentModel.DefaultValue("")]
		public string name_id = string.Empty;

		[JsonIgnoreAttribute]
		public Translation name { get { return GetDb<LangConfig>().GetTranslationById(name_id); } }

		[System.ComponentModel.DefaultValue(0)]
		public Int32 photonRegion;

		// Creates a new item.
		public NetworkRegion()
		{
		}
		public NetworkRegion(RakshaRoot root) : base(root) {
		}
		override protected void ReadKey(Int32 _key, ProtoInput _input)
		{
			switch (_key)
			{
				case 2:
				{
					name_id = _input.ReadString();
					break;
				}
				case 5:
				{
					photonRegion = _input.ReadInt();
					break;
				}
				default:
				{
					_input.Skip();
					break;
				}
			}// switch
		}

		/// <summary>
		/// An empty name_id and a zero photonRegion are left out, matching the defaults declared on
		/// the fields.
		/// </summary>
		override public void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(name_id))
			{
				_output.Write(2u, name_id);
			}
			if (photonRegion != 0)
			{
				_output.Write(5u, photonRegion);
			}
		}

	} // NetworkRegion
} // com.torvinex.orca.config
