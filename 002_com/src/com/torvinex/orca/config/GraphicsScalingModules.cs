/*
 * Holds one set of graphics scaling settings: a string id and nine module objects, each of which
 * may be absent. ReadKey fills one field for each numbered key found in the input, and Write emits
 * each field under the same number. A module whose key never arrives stays null. The number after
 * each field is its key, and ReadKey and Write must keep those numbers and the concrete module
 * types in step.
 */
namespace com.torvinex.orca.config
{
    public class GraphicsScalingModules : raksha.RakshaItem
    {
        /// <summary>
        /// Key 1 is written on every call to Write, even when the id is empty, so it is the one
        /// field that is always present in the output.
        /// </summary>
        public string id = string.Empty; // 1

        [System.ComponentModel.DefaultValue(null)]
        public TextureGraphicsScalingModule textures; // 2

        [System.ComponentModel.DefaultValue(null)]
        public GeometryGraphicsScalingModule geometry; // 3

        [System.ComponentModel.DefaultValue(null)]
        public RefreshRateGraphicsScalingModule refreshRate; // 4

        [System.ComponentModel.DefaultValue(null)]
        public ParticleGraphicsScalingModule particles; // 5

        [System.ComponentModel.DefaultValue(null)]
        public AntiAliasingGraphicsScalingModule antiAliasing; // 6

        [System.ComponentModel.DefaultValue(null)]
        public ShaderGraphicsScalingModule shaderLOD; // 7

        [System.ComponentModel.DefaultValue(null)]
        public ResolutionGraphicsScalingModule resolution; // 8

        [System.ComponentModel.DefaultValue(null)]
        public CameraClipScalingModule cameraClipping; // 9

        [System.ComponentModel.DefaultValue(null)]
        public VFXScalingModule vfx; // 10

        public GraphicsScalingModules() {}
        public GraphicsScalingModules( raksha.RakshaRoot root ) : base(root) {}

        /// <summary>
        /// This runs once for each key found in the input. Fields whose keys are missing keep their
        /// initial values: the empty string for id and null for every module.
        /// </summary>
        protected override void ReadKey( int _key, raksha.ProtoInput _input )
        {
            switch( _key )
            {
                case 1: id = _input.ReadString(); break;
                // Each module case passes its concrete type to ReadObject and casts the result
                // back. The type passed and the cast must agree, or the cast throws
                // InvalidCastException.
                case 2: textures = (TextureGraphicsScalingModule)_input.ReadObject( typeof(TextureGraphicsScalingModule) ); break;
                case 3: geometry = (GeometryGraphicsScalingModule)_input.ReadObject( typeof(GeometryGraphicsScalingModule) ); break;
                case 4: refreshRate = (RefreshRateGraphicsScalingModule)_input.ReadObject( typeof(RefreshRateGraphicsScalingModule) ); break;
                case 5: particles = (ParticleGraphicsScalingModule)_input.ReadObject( typeof(ParticleGraphicsScalingModule) ); break;
                case 6: antiAliasing = (AntiAliasingGraphicsScalingModule)_input.ReadObject( typeof(AntiAliasingGraphicsScalingModule) ); break;
                case 7: shaderLOD = (ShaderGraphicsScalingModule)_input.ReadObject( typeof(ShaderGraphicsScalingModule) ); break;
                case 8: resolution = (ResolutionGraphicsScalingModule)_input.ReadObject( typeof(ResolutionGraphicsScalingModule) ); break;
                case 9: cameraClipping = (CameraClipScalingModule)_input.ReadObject( typeof(CameraClipScalingModule) ); break;
                case 10: vfx = (VFXScalingModule)_input.ReadObject( typeof(VFXScalingModule) ); break;
                // Any key outside 1 to 10 is skipped without touching a field.
                default: _input.Skip(); break;
            }
        }

        public override void Write( raksha.ProtoOutput _output )
        {
            _output.Write( 1, id );
            // A null module is left out of the output entirely. Because null is also the field's
            // starting value, an omitted module reads back as null, which matches its
            // DefaultValue(null) attribute.
            if ( textures != null ) _output.Write( 2, textures, true );
            if ( geometry != null ) _output.Write( 3, geometry, true );
            if ( refreshRate != null ) _output.Write( 4, refreshRate, true );
            if ( particles != null ) _output.Write( 5, particles, true );
            if ( antiAliasing != null ) _output.Write( 6, antiAliasing, true );
            if ( shaderLOD != null ) _output.Write( 7, shaderLOD, true );
            if ( resolution != null ) _output.Write( 8, resolution, true );
            if ( cameraClipping != null ) _output.Write( 9, cameraClipping, true );
            // Modules are written in ascending key order, the same order ReadKey lists them in.
            if ( vfx != null ) _output.Write( 10, vfx, true );
        }
    }
} // namespace com.torvinex.orca.config
