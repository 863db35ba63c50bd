/*
 * Serializable race-finish input that carries a single integer finishing position.
 */
using System;

namespace jallanor.messages {

    [Serializable]
    public class TalmeniaFinishRaceInput {
        public int position;
    }
    
}
