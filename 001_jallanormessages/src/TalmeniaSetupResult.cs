/*
 * Setup outcome: success stays false until set, and reason is an optional string.
 */
namespace jallanor.messages {
    public class TalmeniaSetupResult {
        public bool success = false;
        public string reason;
    }
}
