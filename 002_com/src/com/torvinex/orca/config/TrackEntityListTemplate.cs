/*
 * Groups the entities placed on one track into five arrays: weapon boxes, speed boosts, surfaces,
 * obstacles and small jumps, each holding its own placement template type. ReadKey fills each
 * array with a single ReadObjects call given the element type. Write passes each array back to the
 * output under the same key. The arrays start empty rather than null, so code can loop over them
 * before any read.
 */
namespace com.torvinex.orca.config
{
    using JsonFx.Json;
    using raksha;

    public class TrackEntityListTemplate : RakshaItem
    {
        public string id = string.Empty;
        /// <summary>
        /// Every array is created empty, not null, so a list with nothing read is still safe to
        /// loop over.
        /// </summary>
        public TrackEntityWeaponBoxTemplate[] weaponBoxes = new TrackEntityWeaponBoxTemplate[0];
        public TrackEntitySpeedBoostTemplate[] speedBoosts = new TrackEntitySpeedBoostTemplate[0];
        public TrackEntitySurfaceTemplate[] surfaces = new TrackEntitySurfaceTemplate[0];
        public TrackEntityObstacleTemplate[] obstacles = new TrackEntityObstacleTemplate[0];
        public TrackEntitySmallJumpTemplate[] smallJumps = new TrackEntitySmallJumpTemplate[0];

        public TrackEntityListTemplate()
        {
        }

        public TrackEntityListTemplate(RakshaRoot root) : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.id = _input.ReadString();
                    return;

                case 2:
                    // ReadObjects gets the element type and its result is cast to the matching
                    // array type. A result of another array type would throw InvalidCastException
                    // at this cast.
                    this.weaponBoxes = (TrackEntityWeaponBoxTemplate[]) _input.ReadObjects(typeof(TrackEntityWeaponBoxTemplate));
                    return;

                case 3:
                    this.speedBoosts = (TrackEntitySpeedBoostTemplate[]) _input.ReadObjects(typeof(TrackEntitySpeedBoostTemplate));
                    return;

                case 4:
                    this.surfaces = (TrackEntitySurfaceTemplate[]) _input.ReadObjects(typeof(TrackEntitySurfaceTemplate));
                    return;

                case 5:
                    this.obstacles = (TrackEntityObstacleTemplate[]) _input.ReadObjects(typeof(TrackEntityObstacleTemplate));
                    return;

                case 6:
                    this.smallJumps = (TrackEntitySmallJumpTemplate[]) _input.ReadObjects(typeof(TrackEntitySmallJumpTemplate));
                    return;
            }
            _input.Skip();
        }

        public override void Write(ProtoOutput _output)
        {
            // id is always written, even when empty.
            _output.Write(1, this.id);
            // The check is for null only, so an empty array is still handed to Write; only a field
            // set to null is left out.
            if (this.weaponBoxes != null)
            {
                _output.Write(2, this.weaponBoxes);
            }
            if (this.speedBoosts != null)
            {
                _output.Write(3, this.speedBoosts);
            }
            if (this.surfaces != null)
            {
                _output.Write(4, this.surfaces);
            }
            if (this.obstacles != null)
            {
                _output.Write(5, this.obstacles);
            }
            if (this.smallJumps != null)
            {
                _output.Write(6, this.smallJumps);
            }
        }
    }
}
