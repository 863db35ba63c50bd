/*
 * Outcome of a button click: a success flag and a reason. The shared Success instance has success
 * set to true, while Fail keeps success at its false default and stores the message.
 */
namespace jallanor.messages {
    public class TalmeniaButtonClickResult {
        public bool success = false;
        public string reason;

        public static readonly TalmeniaButtonClickResult Success = new TalmeniaButtonClickResult {
            success = true
        };
        
        public static TalmeniaButtonClickResult Fail(string message) {
            return new TalmeniaButtonClickResult {
                reason = message
            };
        }
    }
}
