namespace com.torvinex.orca.config {
    using System;
    using System.ComponentModel;
    using raksha;

    /// <summary>LocalNotificationConfig Raksha storage model</summary> 
    public class LocalNotificationConfig : RakshaItem {
        public string id = string.Empty;

        /// <summary>
        /// Carried as an unsigned int. Its zero value (SessionGoal) is the default and is omitted
        /// on write.
        /// </summary>
        [DefaultValue(LocalNotificationType.SessionGoal)]
        public LocalNotificationType eventType = LocalNotificationType.SessionGoal;

        /// <summary>
        /// Seconds added to the time the event type works out.
        /// </summary>
        [DefaultValue(0)]
        public Int32 offset = 0;

        /// <summary>
        /// Variants of the notification text; one is picked at random. Stored inline.
        /// </summary>
        public LocalNotificationPayload[] payloads = new LocalNotificationPayload[0];

        /// <summary>
        /// Null means the notification is always scheduled.
        /// </summary>
        [DefaultValue(null)]
        public GenericRequirement requirement = null;

        public LocalNotificationConfig()
            : base() { }

        public LocalNotificationConfig(RakshaRoot root)
            : base(root) { }

        protected override void ReadKey(Int32 _key, ProtoInput _input) {
            switch (_key) {
                case 1:
                    this.id = _input.ReadString();
                    break;
                case 2:
                    this.eventType = (LocalNotificationType)(int)_input.ReadUint();
                    break;
                case 3:
                    this.offset = _input.ReadInt();
                    break;
                case 4:
                    this.payloads = (LocalNotificationPayload[])_input.ReadObjects(typeof(LocalNotificationPayload));
                    break;
                case 5:
                    this.requirement = (GenericRequirement)_input.ReadObject(typeof(GenericRequirement));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output) {
            _output.Write(1, this.id);
            if (this.eventType != 0)
                _output.Write(2, (UInt32)this.eventType);
            if (this.offset != 0)
                _output.Write(3, this.offset);
            if (this.payloads != null)
                _output.Write(4, this.payloads);
            if (this.requirement != null)
                _output.Write(5, this.requirement, true);
        }
    }
}
