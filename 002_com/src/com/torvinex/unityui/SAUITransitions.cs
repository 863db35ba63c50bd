/*
 * Manages at most one live screen transition on the SARootUI on the same GameObject. The
 * transition comes from a prefab registered by name or, when no prefab is registered, from a
 * default transition object. Show reuses the current transition unless it is fading out or faded
 * out, and it returns the lock that Retain gives back, which callers release. Progress, SetText,
 * FastForward and ReleaseAllLocks forward to the current transition and do nothing when there is
 * none. Awake must run before Show, because setup uses the root UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.torvinex.unityui
{
    [UnityEngine.RequireComponent (typeof (SARootUI))]
    public class SAUITransitions : MonoBehaviour
    {
        /// <summary>
        /// True when there is no current transition, so having none reads as fully faded out.
        /// </summary>
        public bool FadedOut
        {
            get { return !Current || Current.FadedOut; }
        }

        public bool Transitioning
        {
            // False when there is no current transition.
            get { return Current && Current.Transitioning; }
        }

        protected virtual void Awake()
        {
            rootUi = GetComponent<SARootUI> ();
        }

        public SAUITransitionLock Show(string name = null)
        {
            return TryShow(name).Retain ();
        }

        /// <summary>
        /// Shows a transition now and returns a wrapper that runs callback and then releases the
        /// lock, so the transition is held until the result arrives; if callback throws, Release is
        /// skipped.
        /// </summary>
        public Action<T> ShowUntil<T>(Action<T> callback, string name = null)
        {
            SAUITransitionLock transitionLock = Show (name);
            return (result) => {
                callback (result);
                transitionLock.Release ();
            };
        }

        public SAUITranstionState State
        {
            // With no transition this reports FadedOut, which agrees with the FadedOut property.
            get { return !Current ? SAUITranstionState.FadedOut : Current.State; }
        }

        public void ReleaseAllLocks()
        {
            if (Current)
            {
                Current.ReleaseAll ();
            }
        }

        public void RegisterDefaultTransition(SAUITransition prefab)
        {
            // The empty-string key is the default, and TryShow looks it up when name is null.
            typeToPrefabMap[string.Empty] = prefab;
        }

        public void RegisterTransitionType(SAUITransition prefab, string name)
        {
            typeToPrefabMap[name] = prefab;
        }

        protected virtual SAUITransition GetPrefab(string name)
        {
            SAUITransition result;
            // TryGetValue leaves result null for an unknown name, which makes TryShow fall back to
            // the default transition object.
            typeToPrefabMap.TryGetValue (name, out result);
            return result;
        }

        public void SetText(string text, int layer = 0)
        {
            if (Current)
            {
                Current.SetText (text, layer);
            }
        }

        public virtual float Progress
        {
            get { return !Current ? 0 : Current.Progress; }
            set
            {
                if (Current)
                {
                    Current.Progress = value;
                }
            }
        }

        public void AddFakeProgress()
        {
            // Adds at most 0.25 per second and slows near 1: at 0.9 the rate is min(0.25, 0.1) =
            // 0.1, so a 0.02 s frame adds 0.002.
            Progress += Mathf.Min (0.25f, 1 - Progress) * UnityEngine.Time.deltaTime;
        }

        public virtual void FastForward()
        {
            if (Current)
            {
                Current.FastForward ();
            }
        }

        SAUITransition TryShow(string name)
        {
            // Reuse the live transition while it is showing or fading in; a fading-out or
            // faded-out one is replaced by a new instance.
            if (Current
                && State != SAUITranstionState.FadingOut
                && State != SAUITranstionState.FadedOut)
            {
                return Current;
            }

            // Null maps to the default key, since Dictionary lookups reject null keys.
            if (name == null)
            {
                name = string.Empty;
            }

            SAUITransition prefab = GetPrefab (name);
            if (prefab)
            {
                // Instantiate makes a copy, so the registered prefab stays untouched as a
                // template.
                Current = Instantiate (prefab.gameObject).GetComponent<SAUITransition> ();
            }
            else
            {
                // With no prefab, build a bare GameObject and add SAUIDefaultTransition through
                // the constructor's component list.
                GameObject transitionGo = new GameObject ("DefaultTransition", typeof (SAUIDefaultTransition));
                Current = transitionGo.GetComponent<SAUIDefaultTransition> ();
            }

            // Setup runs only for a newly created transition, never for a reused one.
            SetupCurrentTransition ();
            return Current;
        }

        protected virtual void SetupCurrentTransition()
        {
            // Lock interaction on the root UI, then parent under its transition layer keeping
            // local values, since worldPositionStays is false, then activate.
            Current.LockInteraction (rootUi);
            Current.transform.SetParent (rootUi.TransitionLayer, false);
            Current.gameObject.SetActive (true);
        }

        /// <summary>
        /// Every forwarding member checks this with Unity's bool conversion, so a destroyed
        /// transition counts as none.
        /// </summary>
        SAUITransition Current;
        protected SARootUI rootUi;
        /// <summary>
        /// Keyed by transition name; the empty string holds the default.
        /// </summary>
        Dictionary<string, SAUITransition> typeToPrefabMap = new Dictionary<string, SAUITransition> ();
    }
}
