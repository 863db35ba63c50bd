/*
 * Describes an obstacle as string ids and two float forces, which are read from keys 1 to 6 and
 * written back under the same keys. The prefab id is resolved through AssetsConfig on every
 * access. buffOnHit and visualsOnHit instead keep the looked-up GameConfig entry and repeat the
 * lookup only when _IsPropertyDirty reports it. Their setters update the cached object and the id
 * together, and a null value stores an empty id, which Write then leaves out.
 */
using System;
using raksha;
using JsonFx.Json;

using com.torvinex.assets;

namespace com.torvinex.orca.config
{
	public class ObstacleTemplate : RakshaItem
	{
		/// <summary>
		/// id has no DefaultValue attribute, and Write emits key 1 on every call, even when id is
		/// empty.
		/// </summary>
		public string id = string.Empty;

		[System.ComponentModel.DefaultValue("")]
		public string prefab_id = string.Empty;

		[JsonIgnoreAttribute]
		public UnityAsset prefab { get { return GetDb<AssetsConfig>().GetAssetById(prefab_id); } }

		[System.ComponentModel.DefaultValue("")]
		public string buffOnHit_id = string.Empty;

		BuffTemplate _buffOnHit;

		[JsonIgnoreAttribute]
		public BuffTemplate buffOnHit {
			get {
				if(_IsPropertyDirty(_buffOnHit, buffOnHit_id)) {
					_buffOnHit = GetDb<GameConfig>().GetBuffDatabaseById(buffOnHit_id);
				}
				return _buffOnHit;
			}

			set {
				// The stored id comes from the assigned object's own id, so the next Write emits
				// whatever id that object carries at the time of assignment.
				buffOnHit_id = value == null ? string.Empty : value.id;
				_buffOnHit = value;
			}
		}

		[System.ComponentModel.DefaultValue(0f)]
		public Single pushAwayForceBeforeHit;

		[System.ComponentModel.DefaultValue("")]
		public string visualsOnHit_id = string.Empty;

		KartViewEventTemplate _visualsOnHit;

		[JsonIgnoreAttribute]
		public KartViewEventTemplate visualsOnHit {
			get {
				if(_IsPropertyDirty(_visualsOnHit, visualsOnHit_id)) {
					_visualsOnHit = GetDb<GameConfig>().GetKartViewEventDatabaseById(visualsOnHit_id);
				}
				return _visualsOnHit;
			}

			set {
				visualsOnHit_id = value == null ? string.Empty : value.id;
				_visualsOnHit = value;
			}
		}

		[System.ComponentModel.DefaultValue(0f)]
		public Single pushAwayForceOnHit;

		// Creates a new item.
		public ObstacleTemplate()
		{
		}
		public ObstacleTemplate(RakshaRoot root) : base(root) {
		}
		override protected void ReadKey(Int32 _key, ProtoInput _input)
		{
			switch (_key)
			{
				case 1:
				{
					id = _input.ReadString();
					break;
				}
				case 2:
				{
					prefab_id = _input.ReadString();
					break;
				}
				case 3:
				{
					buffOnHit_id = _input.ReadString();
					break;
				}
				case 4:
				{
					pushAwayForceBeforeHit = _input.ReadFloat();
					break;
				}
				case 5:
				{
					visualsOnHit_id = _input.ReadString();
					break;
				}
				case 6:
				{
					pushAwayForceOnHit = _input.ReadFloat();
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
			_output.Write(1u, id);
			if (!string.IsNullOrEmpty(prefab_id))
			{
				_output.Write(2u, prefab_id);
			}
			if (!string.IsNullOrEmpty(buffOnHit_id))
			{
				_output.Write(3u, buffOnHit_id);
			}
			// This is an exact comparison with 0f. Only an exact zero is skipped, and -0f also
			// counts, since it compares equal to 0f. A tiny non-zero force such as 0.0001 is still
			// written.
			if (pushAwayForceBeforeHit != 0f)
			{
				_output.Write(4u, pushAwayForceBeforeHit);
			}
			if (!string.IsNullOrEmpty(visualsOnHit_id))
			{
				_output.Write(5u, visualsOnHit_id);
			}
			if (pushAwayForceOnHit != 0f)
			{
				_output.Write(6u, pushAwayForceOnHit);
			}
		}

	} // ObstacleTemplate
} // com.torvinex.orca.config
