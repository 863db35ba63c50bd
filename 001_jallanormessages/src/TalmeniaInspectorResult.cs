/*
 * Bundles the captured Unity log entries with UI and state snapshots into one inspection result.
 */
using System.Collections.Generic;

namespace jallanor.messages {
    public class TalmeniaInspectorResult {

        public List<TalmeniaUnityLog> errors;
        public TalmeniaUIInspection uiInspection;
        public TalmeniaStateInspection stateInspection;
    }
}
