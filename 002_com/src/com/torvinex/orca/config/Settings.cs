/*
 * Groups the game's configuration sections: fifteen nested items, from initial setup to meta
 * settings, each under its own key from 1 to 15. ReadKey builds a section with ReadObject for the
 * type tied to that key. Write sends a section only when it is not null, and passes true as a
 * third argument each time. A section that never arrives stays null, so callers must check before
 * using any of them.
 */
using raksha;
using System.ComponentModel;
namespace com.torvinex.orca.config
{
    public class Settings : RakshaItem
    {
        /// <summary>
        /// Every section defaults to null rather than to an empty instance. A section that was
        /// absent when read and a section that was null when written end up the same.
        /// </summary>
        [DefaultValue(null)]
        public InitialSetup InitialSetup;

        [DefaultValue(null)]
        public MultiplayerConfig Multiplayer;

        [DefaultValue(null)]
        public ControlsConfig Controls;

        [DefaultValue(null)]
        public UiConfig UI;

        [DefaultValue(null)]
        public PhotoFinishConfig PhotoFinish;

        [DefaultValue(null)]
        public GameplayConfig Gameplay;

        [DefaultValue(null)]
        public CurrencyConfig Currencies;

        [DefaultValue(null)]
        public AppSettings App;

        [DefaultValue(null)]
        public EconomyConfig Economy;

        [DefaultValue(null)]
        public AiSettings AI;

        [DefaultValue(null)]
        public FeedbackSettings Feedback;

        [DefaultValue(null)]
        public CollisionSettings Collision;

        [DefaultValue(null)]
        public TutorialSettings Tutorial;

        [DefaultValue(null)]
        public WheelSteeringSettings SteeringWheel;

        [DefaultValue(null)]
        public MetaSettings Meta;

        public Settings()
        {
        }

        public Settings(RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            // Each case passes the type its field expects and casts the result back, so a key
            // number and its typeof must change together.
            switch (_key)
            {
                case 1:
                    InitialSetup = (InitialSetup)_input.ReadObject(typeof(InitialSetup));
                    break;
                case 2:
                    Multiplayer = (MultiplayerConfig)_input.ReadObject(typeof(MultiplayerConfig));
                    break;
                case 3:
                    Controls = (ControlsConfig)_input.ReadObject(typeof(ControlsConfig));
                    break;
                case 4:
                    UI = (UiConfig)_input.ReadObject(typeof(UiConfig));
                    break;
                case 5:
                    // This is the same PhotoFinishConfig defined in this namespace, nested here
                    // under key 5.
                    PhotoFinish = (PhotoFinishConfig)_input.ReadObject(typeof(PhotoFinishConfig));
                    break;
                case 6:
                    Gameplay = (GameplayConfig)_input.ReadObject(typeof(GameplayConfig));
                    break;
                case 7:
                    Currencies = (CurrencyConfig)_input.ReadObject(typeof(CurrencyConfig));
                    break;
                case 8:
                    App = (AppSettings)_input.ReadObject(typeof(AppSettings));
                    break;
                case 9:
                    Economy = (EconomyConfig)_input.ReadObject(typeof(EconomyConfig));
                    break;
                case 10:
                    AI = (AiSettings)_input.ReadObject(typeof(AiSettings));
                    break;
                case 11:
                    Feedback = (FeedbackSettings)_input.ReadObject(typeof(FeedbackSettings));
                    break;
                case 12:
                    Collision = (CollisionSettings)_input.ReadObject(typeof(CollisionSettings));
                    break;
                case 13:
                    Tutorial = (TutorialSettings)_input.ReadObject(typeof(TutorialSettings));
                    break;
                case 14:
                    SteeringWheel = (WheelSteeringSettings)_input.ReadObject(typeof(WheelSteeringSettings));
                    break;
                case 15:
                    Meta = (MetaSettings)_input.ReadObject(typeof(MetaSettings));
                    break;
                // Unknown keys are skipped, so sections stored under keys this reader does not
                // know are ignored.
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // The cast to ProtoItem selects the single-item Write overload for each section. The
            // same pattern repeats for all fifteen keys.
            if (InitialSetup != null)
            {
                _output.Write(1u, (ProtoItem)InitialSetup, true);
            }
            if (Multiplayer != null)
            {
                _output.Write(2u, (ProtoItem)Multiplayer, true);
            }
            if (Controls != null)
            {
                _output.Write(3u, (ProtoItem)Controls, true);
            }
            if (UI != null)
            {
                _output.Write(4u, (ProtoItem)UI, true);
            }
            if (PhotoFinish != null)
            {
                _output.Write(5u, (ProtoItem)PhotoFinish, true);
            }
            if (Gameplay != null)
            {
                _output.Write(6u, (ProtoItem)Gameplay, true);
            }
            if (Currencies != null)
            {
                _output.Write(7u, (ProtoItem)Currencies, true);
            }
            if (App != null)
            {
                _output.Write(8u, (ProtoItem)App, true);
            }
            if (Economy != null)
            {
                _output.Write(9u, (ProtoItem)Economy, true);
            }
            if (AI != null)
            {
                _output.Write(10u, (ProtoItem)AI, true);
            }
            if (Feedback != null)
            {
                _output.Write(11u, (ProtoItem)Feedback, true);
            }
            if (Collision != null)
            {
                _output.Write(12u, (ProtoItem)Collision, true);
            }
            if (Tutorial != null)
            {
                _output.Write(13u, (ProtoItem)Tutorial, true);
            }
            if (SteeringWheel != null)
            {
                _output.Write(14u, (ProtoItem)SteeringWheel, true);
            }
            // Meta is the last section. A new section would need a new key both here and in
            // ReadKey.
            if (Meta != null)
            {
                _output.Write(15u, (ProtoItem)Meta, true);
            }
        }
    }
}
