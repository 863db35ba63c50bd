namespace com.torvinex.unityui
{
    /// <summary>
    /// The transition made when none is registered: it shows nothing and each fade takes FadeTime.
    /// </summary>
    public class SAUIDefaultTransition : SAUITransition
    {
        public float FadeTime = 0.25f;

        protected override void DoFadeIn(bool instantly)
        {
            CancelInvoke ();
            if (instantly)
            {
                OnFadedIn ();
            }
            else
            {
                Invoke ("OnFadedIn", FadeTime);
            }
        }

        protected override void DoFadeOut(bool instantly)
        {
            CancelInvoke ();
            if (instantly)
            {
                OnFadedOut ();
            }
            else
            {
                Invoke ("OnFadedOut", FadeTime);
            }
        }
    }
}
