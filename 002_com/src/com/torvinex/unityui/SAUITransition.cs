/*
 * Covers the UI for one pass through SAUITranstionState: Start begins the fade-in, OnFadedIn moves
 * to FadedIn, the fade-out starts only when the locks list is empty, and OnFadedOut destroys the
 * GameObject. The state advances only inside OnFadedIn and OnFadedOut, so subclasses must call
 * them when their animations end. Any interaction token from LockInteraction is given back at the
 * end of the fade-out or when the object is destroyed, whichever comes first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.torvinex.unityui
{
    /// <summary>
    /// A screen shown over the UI while something loads. It fades in once it starts, stays while
    /// any lock on it is held, then fades out, hands interaction back and removes itself. Subclasses
    /// animate the fades and report their ends through OnFadedIn and OnFadedOut.
    /// </summary>
    public abstract class SAUITransition : MonoBehaviour
    {
        public SAUITranstionState State
        {
            get { return state; }
        }

        public bool FadedOut
        {
            get { return state == SAUITranstionState.FadedOut; }
        }

        public bool Transitioning
        {
            get { return state == SAUITranstionState.FadingIn || state == SAUITranstionState.FadingOut; }
        }

        public float Progress
        {
            get { return progress; }
            set
            {
                // Out-of-range values are clamped before the subclass redraws; for example, 1.4 is
                // stored as 1.
                progress = Mathf.Clamp01 (value);
                UpdateVisualProgress ();
            }
        }

        public SAUITransitionLock Retain()
        {
            SAUITransitionLock transitionLock = new SAUITransitionLock (this);
            locks.Add (transitionLock);
            return transitionLock;
        }

        internal void Release(SAUITransitionLock transitionLock)
        {
            // Removing a lock that is not in the list changes nothing.
            locks.Remove (transitionLock);
            // While the transition is still fading in, this does nothing, but OnFadedIn checks the
            // count again, so a lock released early still leads to a fade-out.
            FadeOutIfFree ();
        }

        public void ReleaseAll()
        {
            // Loops over a copy, so the loop still works if the list changes while locks are
            // released.
            foreach (SAUITransitionLock transitionLock in locks.ToArray ())
            {
                transitionLock.Release ();
            }
        }

        /// <summary>
        /// Ends a running fade at once.
        /// </summary>
        public void FastForward()
        {
            // Nothing happens in FadedIn or FadedOut, and the state only moves on when the
            // subclass then calls OnFadedIn or OnFadedOut.
            if (state == SAUITranstionState.FadingIn)
            {
                DoFadeIn (true);
            }
            else if (state == SAUITranstionState.FadingOut)
            {
                DoFadeOut (true);
            }
        }

        /// <summary>
        /// Holds the root's interaction lock until this transition has faded out.
        /// </summary>
        public void LockInteraction(SARootUI root)
        {
            // A second call keeps the first token, so at most one is held.
            if (interactionLock == null)
            {
                interactionLock = root.InteractionLocker.Retain ();
            }
        }

        public virtual void SetText(string text, int index)
        {
        }

        protected virtual void Start()
        {
            DoFadeIn (false);
        }

        protected virtual void OnDestroy()
        {
            ReleaseInteraction ();
        }

        protected abstract void DoFadeIn(bool instantly);

        protected abstract void DoFadeOut(bool instantly);

        protected virtual void UpdateVisualProgress()
        {
        }

        protected void OnFadedIn()
        {
            // This check makes a repeated or late callback do nothing.
            if (state == SAUITranstionState.FadingIn)
            {
                state = SAUITranstionState.FadedIn;
                FadeOutIfFree ();
            }
        }

        protected void OnFadedOut()
        {
            if (state == SAUITranstionState.FadingOut)
            {
                state = SAUITranstionState.FadedOut;
                // Destroy later runs OnDestroy, whose ReleaseInteraction then finds null and does
                // nothing.
                ReleaseInteraction ();
                Destroy (gameObject);
            }
        }

        void FadeOutIfFree()
        {
            if (state == SAUITranstionState.FadedIn && locks.Count == 0)
            {
                // This is set before DoFadeOut, so a subclass that finishes instantly and calls
                // OnFadedOut from inside it still passes that method's FadingOut check.
                state = SAUITranstionState.FadingOut;
                DoFadeOut (false);
            }
        }

        void ReleaseInteraction()
        {
            if (interactionLock != null)
            {
                interactionLock.Release ();
                interactionLock = null;
            }
        }

        /// <summary>
        /// Because the state starts as FadingIn, a Release before Start cannot begin a fade-out.
        /// </summary>
        SAUITranstionState state = SAUITranstionState.FadingIn;
        float progress;
        SALocker.LockToken interactionLock;
        readonly List<SAUITransitionLock> locks = new List<SAUITransitionLock> ();
    }
}
