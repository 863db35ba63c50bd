/*
 * Holds an array of inspected UI elements and a separate element for the current dialog.
 */
namespace jallanor.messages {
    public class TalmeniaUIInspection {
        public TalmeniaUIElement[] uiElements;
        public TalmeniaUIElement currentDialog;
    }
}
