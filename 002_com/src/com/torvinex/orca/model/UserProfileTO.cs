/*
 * Top-level user profile. It combines identity, resources, level and power with nested objects for
 * karts, characters, inventory, session goals, shop tracking, records, daily challenge and map
 * nodes. ReadKey maps each key to one field and reads nested keys through ReadObject with the
 * matching type. Write emits fields in ascending key order. Key 2 and keys 8 to 13 have no case,
 * so they fall to Skip. A null nested object is left out of the output.
 */
using com.torvinex.orca.config;
using raksha;
using System.ComponentModel;
namespace com.torvinex.orca.model
{
	public class UserProfileTO : ProtoItem
	{
		public string clide = string.Empty;

		public string username = string.Empty;

		public Resource[] resources = new Resource[0];

		[DefaultValue("")]
		public string selectedTrackID = string.Empty;

		/// <summary>
		/// Starts at 1 rather than 0, so a profile read from a message without key 6 reports level
		/// 1.
		/// </summary>
		public int playerLevel = 1;

		[DefaultValue(false)]
		public bool debug;

		[DefaultValue(null)]
		public UserKartDataTO karts;

		[DefaultValue(null)]
		public UserCharacterDataTO characters;

		[DefaultValue(null)]
		public UserInventoryTO inventory;

		[DefaultValue(null)]
		public UserSessionGoalDataTO sessionGoals;

		public uint modelVersion;

		/// <summary>
		/// Starts at 800, and a message without key 19 leaves that value in place.
		/// </summary>
		public int power = 800;

		[DefaultValue(null)]
		public ShopItemTrackerTO shopItemTracker;

		[DefaultValue(null)]
		public UserRecordsTO records;

		[DefaultValue(null)]
		public DailyChallengeTO dailyChallenge;

		[DefaultValue(null)]
		public UserMapNodesTO mapNodes;

		#region ProtoItem Implementation

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
			case 1:
				this.clide = _input.ReadString();
				break;
			case 3:
				this.username = _input.ReadString();
				break;
			case 4:
				this.resources = ((Resource[])_input.ReadPackedObjects(typeof(Resource)));
				break;
			case 5:
				this.selectedTrackID = _input.ReadString();
				break;
			case 6:
				this.playerLevel = _input.ReadInt();
				break;
			case 7:
				this.debug = _input.ReadBool();
				break;
			case 14:
				// Each nested case assigns whatever ReadObject returns for the given type,
				// replacing the reference held before.
				this.karts = ((UserKartDataTO)_input.ReadObject(typeof(UserKartDataTO)));
				break;
			case 15:
				this.characters = ((UserCharacterDataTO)_input.ReadObject(typeof(UserCharacterDataTO)));
				break;
			case 16:
				this.inventory = ((UserInventoryTO)_input.ReadObject(typeof(UserInventoryTO)));
				break;
			case 17:
				this.sessionGoals = ((UserSessionGoalDataTO)_input.ReadObject(typeof(UserSessionGoalDataTO)));
				break;
			case 18:
				this.modelVersion = _input.ReadUint();
				break;
			case 19:
				this.power = _input.ReadInt();
				break;
			case 20:
				this.shopItemTracker = ((ShopItemTrackerTO)_input.ReadObject(typeof(ShopItemTrackerTO)));
				break;
			case 21:
				this.records = ((UserRecordsTO)_input.ReadObject(typeof(UserRecordsTO)));
				break;
			case 22:
				this.dailyChallenge = ((DailyChallengeTO)_input.ReadObject(typeof(DailyChallengeTO)));
				break;
			case 23:
				this.mapNodes = ((UserMapNodesTO)_input.ReadObject(typeof(UserMapNodesTO)));
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// clide and username are always written, empty or not, unlike selectedTrackID below.
			_output.Write(1u, this.clide);
			_output.Write(3u, this.username);
			if(this.resources != null)
				_output.WritePacked(4u, this.resources);
			if(!string.IsNullOrEmpty(this.selectedTrackID))
				_output.Write(5u, this.selectedTrackID);
			_output.Write(6u, this.playerLevel);
			if(this.debug != false)
				_output.Write(7u, this.debug);
			// Every nested single object in these classes is written with true as the third
			// argument, while arrays use the two-argument form.
			if(this.karts != null)
				_output.Write(14u, this.karts, true);
			if(this.characters != null)
				_output.Write(15u, this.characters, true);
			if(this.inventory != null)
				_output.Write(16u, this.inventory, true);
			if(this.sessionGoals != null)
				_output.Write(17u, this.sessionGoals, true);
			// modelVersion and power are written even when zero.
			_output.Write(18u, this.modelVersion);
			_output.Write(19u, this.power);
			if(this.shopItemTracker != null)
				_output.Write(20u, this.shopItemTracker, true);
			if(this.records != null)
				_output.Write(21u, this.records, true);
			if(this.dailyChallenge != null)
				_output.Write(22u, this.dailyChallenge, true);
			if(this.mapNodes != null)
				_output.Write(23u, this.mapNodes, true);
		}

		#endregion ProtoItem Implementation
	}
}
