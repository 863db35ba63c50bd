/*
 * Holds one reward tier: a numeric id, a required amount, optional soft and premium amounts, a
 * label, and gacha box references. The references are stored as numeric ids and resolved through
 * GameConfig the first time the property is read. ReadKey and Write share keys 1 to 6.
 */
namespace com.torvinex.orca.config
{
    public class HonorRewardTemplate : raksha.RakshaItem
    {
        public uint id; // 1

        /// <summary>
        /// Key 2 is read with ReadIntZ and written with WriteZ. Both sides must keep using the Z
        /// variants.
        /// </summary>
        public int honorRequied; // 2

        [System.ComponentModel.DefaultValue(0)]
        public int softReward; // 3

        [System.ComponentModel.DefaultValue(0)]
        public int premiumReward; // 4

        private GachaBoxTemplate[] _gachaBoxReward; // 5

        public string idLabel = string.Empty; // 6

        /// <summary>
        /// It starts as an empty array and is written under key 5 on every call, even when empty.
        /// </summary>
        public uint[] gachaBoxReward_id = new uint[0]; // 5

        public HonorRewardTemplate() {}
        public HonorRewardTemplate( raksha.RakshaRoot root ) : base(root) {}

        
        [JsonFx.Json.JsonIgnore]
        public GachaBoxTemplate[] gachaBoxReward 
        {
            get
            {
                // Only a null cache triggers the lookup. Changing gachaBoxReward_id later, for
                // example through ReadKey, does not refresh an array that has already been
                // resolved.
                if( _gachaBoxReward == null )
                    _gachaBoxReward = GetDb<GameConfig>().GetGachaBoxList( gachaBoxReward_id );
                return _gachaBoxReward;
            }
        
            set
            {
                // The setter derives the ids from each element's id and keeps the assigned array
                // as the cache.
                gachaBoxReward_id = _GetListIds( value, o => o.id );
                _gachaBoxReward = value;
            }
        }

        protected override void ReadKey( int _key, raksha.ProtoInput _input )
        {
            switch( _key )
            {
                case 1: id = _input.ReadUint(); break;
                case 2: honorRequied = _input.ReadIntZ(); break;
                case 3: softReward = _input.ReadInt(); break;
                case 4: premiumReward = _input.ReadInt(); break;
                case 5: gachaBoxReward_id = _input.ReadUints(); break;
                case 6: idLabel = _input.ReadString(); break;
                default: _input.Skip(); break;
            }
        }

        public override void Write( raksha.ProtoOutput _output )
        {
            _output.Write( 1, id );
            // Key 2 is always written, as are keys 1, 5 and 6. Only softReward and premiumReward
            // are dropped, and only when they are 0.
            _output.WriteZ( 2, honorRequied );
            if( softReward != 0 ) _output.Write( 3, softReward );
            if( premiumReward != 0 ) _output.Write( 4, premiumReward );
            _output.Write( 5, gachaBoxReward_id );
            _output.Write( 6, idLabel );
        }
    }
} // namespace com.torvinex.orca.config
