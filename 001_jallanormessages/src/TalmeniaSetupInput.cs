/*
 * Serializable player setup parameters whose fluent setters change this instance and return it, so
 * calls can chain after Default. Default builds the name and clide from a player id, and kartsList
 * starts as "1".
 */
using System;

namespace jallanor.messages {
    
    [Serializable]
    public class TalmeniaSetupInput {
        public string playerName;
        public string clide;
        public string kartsList = "1";
        public int level;
        public int honor;

        public TalmeniaSetupInput withKarts(string[] karts) {
            // Replaces the default list, e.g. {"1","4"} gives "1,4" and an empty array gives an
            // empty string.
            kartsList = String.Join(",", karts);
            return this;
        }

        public TalmeniaSetupInput withLevel(int level) {
            this.level = level;
            return this;
        }

        public TalmeniaSetupInput withHonor(int honor) {
            this.honor = honor;
            return this;
        }

        /// <summary>
        /// Example: Default(7) gives playerName "Player-7" and clide "clide-7", with level and
        /// honor at 0.
        /// </summary>
        public static TalmeniaSetupInput Default(int playerId) {
            return new TalmeniaSetupInput {
                playerName = "Player-" + playerId,
                clide = "clide-" + playerId
            };
        }
    }
}
