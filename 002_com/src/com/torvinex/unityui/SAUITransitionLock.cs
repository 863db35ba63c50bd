namespace com.torvinex.unityui
{
    /// <summary>
    /// One hold on a running transition: the transition stays up until every lock taken on it has
    /// been released.
    /// </summary>
    public class SAUITransitionLock
    {
        readonly SAUITransition transition;

        internal SAUITransitionLock(SAUITransition transition)
        {
            this.transition = transition;
        }

        public bool IsReleased { get; private set; }

        /// <summary>
        /// True while the transition is still coming up, so a caller can wait before swapping what
        /// lies behind it.
        /// </summary>
        public bool FadingIn
        {
            get { return transition && transition.State == SAUITranstionState.FadingIn; }
        }

        public void Release()
        {
            if (!IsReleased)
            {
                IsReleased = true;
                if (transition)
                {
                    transition.Release (this);
                }
            }
        }

        public void FastForward()
        {
            if (transition)
            {
                transition.FastForward ();
            }
        }
    }
}
