/*
 * Captured Unity log entry holding the message text, the stack trace and Unity's log type.
 */
using UnityEngine;

namespace jallanor.messages {
    public class TalmeniaUnityLog {
        public string message;
        public string trace;
        public LogType logType;
    }
}
