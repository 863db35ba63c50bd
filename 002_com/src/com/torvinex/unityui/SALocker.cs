using System;
using System.Collections.Generic;

namespace com.torvinex.unityui
{
    /// <summary>
    /// A lock held while any of its tokens is retained: each Retain needs a matching release, and
    /// Changed reports when the first token is taken and when the last one is given back.
    /// </summary>
    public class SALocker
    {
        public class LockToken
        {
            readonly SALocker locker;

            internal LockToken(SALocker locker)
            {
                this.locker = locker;
            }

            public void Release()
            {
                locker.Release (this);
            }
        }

        public event Action<bool> Changed;

        public bool IsLocked
        {
            get { return tokens.Count > 0; }
        }

        public LockToken Retain()
        {
            LockToken token = new LockToken (this);
            tokens.Add (token);
            if (tokens.Count == 1 && Changed != null)
            {
                Changed (true);
            }
            return token;
        }

        /// <summary>
        /// A token counts once: releasing it again, or releasing null, changes nothing.
        /// </summary>
        public void Release(LockToken token)
        {
            if (token != null && tokens.Remove (token) && tokens.Count == 0 && Changed != null)
            {
                Changed (false);
            }
        }

        readonly List<LockToken> tokens = new List<LockToken> ();
    }
}
