/*
 * Race-finish outcome: success stays false until set, and reason is optional.
 */
namespace jallanor.messages {
    public class TalmeniaFinishRaceResult {
        public bool success = false;
        public string reason;
    }
}
