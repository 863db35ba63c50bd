using System;
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.orca.config
{
	/// <summary>
	/// Placement of one weapon box on a track: where along and across the spline it sits, which
	/// weapon box template it uses, and how it sways sideways.
	/// </summary>
	public class TrackEntityWeaponBoxTemplate : RakshaItem
	{
		public string			    id = String.Empty;									// template id. if we have more than one box on track. this has to be unqiue
		[DefaultValue(0f)]	public float splinePos;									    // distance of the weapon box from the spline marker
		[DefaultValue(0f)]	public float splineLatPercentage;							// the lateral position of the box on track
		[DefaultValue("")]	public string	weaponBox_id					= String.Empty;
		private WeaponBoxTemplate		_weaponBox;
        
        [DefaultValue(0)]       public int      splineNodeId = 0;                           // the id of the spline sign that this weapon box belongs
        [DefaultValue(false)]   public bool     useAlternativeNextNode = false;             // boolean to check if this weapon box should spawn on the alternative track


        [DefaultValue(0f)]      public float    splineVertical;					            // vertical offset of the box on track
        [DefaultValue(0f)]      public float    latMoveDist;						        // lateral movement distance for box
        [DefaultValue(0f)]      public float    latMoveTime;						        // time to complete lateral movement
        [DefaultValue(false)]   public bool     latMoveBounce;					            // True if lateral move should bounce

        #region ctor
        public TrackEntityWeaponBoxTemplate() {}

		public TrackEntityWeaponBoxTemplate(RakshaRoot root) : base(root) {}
		#endregion
		#region properties
		[JsonIgnore]
		public WeaponBoxTemplate weaponBox {
			get {
				// The cached template is looked up again whenever the cache no longer matches
				// weaponBox_id, so editing the id directly also takes effect here.
				if(_IsPropertyDirty(_weaponBox, weaponBox_id)) {
					_weaponBox = GetDb<GameConfig>().GetWeaponBoxDatabaseById(weaponBox_id);
				}
				return _weaponBox;
			}

			set {
				// Assigning null clears the id to empty, so Write leaves out key 4.
				weaponBox_id	= value == null ? String.Empty : value.id;
				_weaponBox	    = value;
			}
		}
		#endregion
		#region Item implementation
		/// <summary>
		/// Keys must stay in step with Write. Unknown keys are skipped, so data with newer keys
		/// still loads.
		/// </summary>
		protected override void			ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1:
					id = _input.ReadString();
				break;

				case 2:
					splinePos = _input.ReadFloat();
				break;

				case 3:
					splineLatPercentage = _input.ReadFloat();
				break;

				case 4:
					weaponBox_id = _input.ReadString();
				break;

                case 5:
                    splineNodeId = _input.ReadInt();
                break;

                case 6:
                    useAlternativeNextNode = _input.ReadBool();
                break;

                case 7:
                    splineVertical = _input.ReadFloat(); 
                break;

                case 8:
                    latMoveDist = _input.ReadFloat();
                break;

                case 9:
                    latMoveTime = _input.ReadFloat();
                break;

                case 10:
                    latMoveBounce = _input.ReadBool();
                break;

				default:
					_input.Skip();
				break;
			}
		}

		public override void			Write(ProtoOutput _output) {
			// The id is always written, even when empty, because it names the box on the track.
			_output.Write(1, id);

			// Fields equal to their default are left out. A missing key reads back as the field
			// initializer, so the default here must match the initializer, for example 0f.
			if(this.splinePos != 0f) {
			_output.Write(2, splinePos);
			}

			if(this.splineLatPercentage != 0f) {
			_output.Write(3, splineLatPercentage);
			}

			if(!String.IsNullOrEmpty(weaponBox_id)) {
			_output.Write(4, weaponBox_id);
			}

            if(this.splineNodeId != 0)
            {
                _output.Write(5, splineNodeId);
            }
            if (this.useAlternativeNextNode != false)
            {
                _output.Write(6, useAlternativeNextNode);
            }
            if (this.splineVertical != 0f)
            {
                _output.Write(7, splineVertical);
            }
            if (this.latMoveDist != 0f)
            {
                _output.Write(8, latMoveDist);
            }
            if (this.latMoveTime != 0f)
            {
                _output.Write(9, latMoveTime);
            }
            if (this.latMoveBounce != false)
            {
                _output.Write(10, latMoveBounce);
            }
        }
		#endregion
	}
}
