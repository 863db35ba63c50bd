/*
 * Serializable input holding two strings, a path and a tag, for a button click.
 */
using System;

namespace jallanor.messages {

    [Serializable]
    public class TalmeniaButtonClickInput {
        public string path;
        public string tag;
    }
    
}
