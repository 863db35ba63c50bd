/*
 * Carries a set of starting values: kart and character ids, resource entries, power, soft and
 * premium amounts, and name length bounds. The kart and character ids are resolved into template
 * arrays through GameConfig when first read. Write emits every key except 3 unconditionally, and
 * field initializers supply the values for any keys missing from the input.
 */
namespace com.torvinex.orca.config
{
	public class InitialSetup : raksha.RakshaItem
	{
		public uint[] karts_id = new uint[]{}; // 1
		
		public string[] characters_id = new string[]{}; // 2
		
		public Resource[] resources = new Resource[]{}; // 3
		
		/// <summary>
		/// The initializers give 800 here and 2 and 15 for the name lengths. ReadKey overwrites
		/// them only when keys 4, 7 and 8 are present, so input without key 4 leaves power at 800.
		/// </summary>
		public int power = 800; // 4
		
		public uint soft; // 5
		
		public uint premium; // 6
		
		public uint minPlayerNameLength = 2; // 7
		
		public uint maxPlayerNameLength = 15; // 8
		
		/// <summary>
		/// This cache is filled from karts_id on first read and is not refreshed when karts_id
		/// changes afterwards.
		/// </summary>
		private KartTemplate[] _karts; // 1
		
		private CharacterTemplate[] _characters; // 2

		public InitialSetup()
		{
		}
		
		public InitialSetup(raksha.RakshaRoot root) : base(root)
		{
		}

		[JsonFx.Json.JsonIgnore]
		public KartTemplate[] karts
		{
			get
			{
				// The lookup runs only while the cache is null. Once an array has been resolved,
				// it is reused even if karts_id is replaced.
				if (_karts == null)
					_karts = GetDb<GameConfig>().GetKartDatabaseList(karts_id);
				return _karts;
			}
			
			set
			{
				// The ids are rebuilt from each kart's id, and the assigned array becomes the
				// cache, so the two stay aligned.
				karts_id = _GetListIds(value, delegate (KartTemplate o) { return o.id; });
				_karts = value;
			}
		}
		
		[JsonFx.Json.JsonIgnore]
		public CharacterTemplate[] characters
		{
			get
			{
				// This follows the same null-only caching as karts, resolving characters_id
				// through GetCharacterDatabaseList.
				if (_characters == null)
					_characters = GetDb<GameConfig>().GetCharacterDatabaseList(characters_id);
				return _characters;
			}
			
			set
			{
				characters_id = _GetListIds(value, delegate (CharacterTemplate o) { return o.id; });
				_characters = value;
			}
		}
		
		protected override void ReadKey(int _key, raksha.ProtoInput _input)
		{
			switch (_key)
			{
			    case 1: karts_id = _input.ReadUints(); break;
			    case 2: characters_id = _input.ReadStrings(); break;
			    // ReadObjects returns the entries for key 3, which are cast to Resource[]. The
			    // cast must match the type passed.
			    case 3: resources = (Resource[])_input.ReadObjects(typeof (Resource)); break;
			    case 4: power = _input.ReadInt(); break;
			    case 5: soft = _input.ReadUint(); break;
			    case 6: premium = _input.ReadUint(); break;
			    case 7: minPlayerNameLength = _input.ReadUint(); break;
			    case 8: maxPlayerNameLength = _input.ReadUint(); break;
			    default: _input.Skip(); break;
			}
		}

		public override void Write(raksha.ProtoOutput _output)
		{
			_output.Write(1, karts_id);
			_output.Write(2, characters_id);
			// Only a null resources array is skipped. The empty array from the initializer is
			// still passed to Write.
			if (resources != null)
				_output.Write(3, resources);
			_output.Write(4, power);
			_output.Write(5, soft);
			_output.Write(6, premium);
			_output.Write(7, minPlayerNameLength);
			_output.Write(8, maxPlayerNameLength);
		}
	}
} // namespace com.torvinex.orca.config
