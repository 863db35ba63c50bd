using UnityEngine;
using UnityEngine.UI;

namespace com.torvinex.unityui
{
    //////////////////////////////////////////////////////////////////////////////////////////////
    /// @enum SAUITranstionState
    /// @brief the current state of the dialog transition.
    //////////////////////////////////////////////////////////////////////////////////////////////
    public enum SAUITranstionState
    {
        /// <summary>
        /// Ordered through one show and hide cycle: fading in, shown, fading out, hidden.
        /// </summary>
        FadingIn,
        FadedIn,
        FadingOut,
        FadedOut,
    }

}
