/*
 * Builds and plays a DOTween sequence from a list of animation steps on a UI object, triggered on
 * start, on enable, on click, by tag or by a direct call. Every trigger path leads to
 * StartSequence, which first caches each step's starting state once. It then either restarts the
 * existing sequence or builds a new one by placing the steps on a shared timeline. The sequence is
 * kept alive after it completes so later triggers reuse it; Reset kills it and clears the cached
 * state so the next trigger rebuilds it from the steps.
 */
using DG.Tweening;
using com.torvinex.unityui;
using UnityEngine;
using System;
using System.Collections.Generic;
using com.torvinex.assets;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace com.torvinex.unityui
{
	[AddComponentMenu("Unity-UI/Animation/Anim Sequence")]
	public class UIAnimSequence : IMonoBehaviour, IPointerClickHandler  {		
		public enum ActivationStyles
		{
			OnStart,
			OnEnable,
			OnClick,
            None
		}

        /// <summary>
        /// Each value is a distinct bit so values combine, and PreparedMap stores one combined
        /// value per key.
        /// </summary>
        [Flags]
        public enum PreparedFlags
        {
            None = 0,
            Position = 0x1,
            Rotation = 0x2,
            Scale = 0x4,
            Active = 0x8,
            Alpha = 0x10
        }

		[Serializable]
		public class SequenceEvents {
			public UnityEvent OnSequenceStart;
			public UnityEvent OnSequenceComplete;	
		}

		public ActivationStyles ActivationStyle = ActivationStyles.OnEnable;

		public Sequence Sequence {
			get;
			private set;
		}
	
		public bool IgnoreTimeScale = true;

		public bool DisableOnComplete = false;

		public string SequenceTag = string.Empty;

		[Space(10)]

		public bool ActivateOnBegin	= true;
        /// <summary>
        /// When false, StartSequence will not restart a sequence that is still playing and returns
        /// null instead.
        /// </summary>
        public bool AllowPlaybackRetrigger = true;
		public LoopType LoopType	= LoopType.Restart;
    	public int Loops			= 1;
        public float Delay          = 0;

		[Space(10)]

		public SequenceEvents Events	= new SequenceEvents();

		[Space(10)]

		public List<UIAnimSequenceStep> Steps = new List<UIAnimSequenceStep>();
		/// <summary>
		/// One map is passed to every step's PrepSequence while the sequence is built; Reset
		/// replaces it with an empty one.
		/// </summary>
		private Dictionary<System.Object, PreparedFlags> PreparedMap = new Dictionary<System.Object, PreparedFlags>();
        /// <summary>
        /// Guards Cache so each step's CacheStart runs once until Reset clears the flag.
        /// </summary>
        private bool IsCached = false;

        /// <summary>
        /// Triggers every sequence on the object whose SequenceTag equals tag and discards the
        /// results; PlaySequence does the same but returns the ones that started.
        /// </summary>
        public static void OnTriggerSequence(GameObject obj, string tag)
        {
            UIAnimSequence[] list = obj.GetComponents<UIAnimSequence>();

            foreach (UIAnimSequence seq in list)
            {
                seq.OnTriggerSequence(tag);
            }
        }

        public void Cache()
        {
            if (!IsCached)
            {
                Steps.ForEach((UIAnimSequenceStep step) =>
                {
                    step.CacheStart();
                });

                IsCached = true;
            }
        }

        protected override void Start()
        {
            base.Start();
            Cache();
            if (ActivationStyle == ActivationStyles.OnStart)
            {
                StartSequence();
            }
        }

		/// <summary>
		/// A sequence is listed only if it started, because a non-matching tag or a blocked
		/// retrigger yields null. The default empty tag matches sequences whose SequenceTag was
		/// left at its empty default.
		/// </summary>
		public static List<UIAnimSequence> PlaySequence(GameObject gameObject, string sequenceTag = "") 
		{
			UIAnimSequence[] sequences = gameObject.GetComponents<UIAnimSequence>();
			List<UIAnimSequence> results = new List<UIAnimSequence>();
			foreach (UIAnimSequence s in sequences)
			{
				if (s.OnTriggerSequence(sequenceTag) != null)
				{
					results.Add(s);
				}
			}

			return results;
		}

		protected override void OnEnable()
		{            
            Cache();
			if(ActivationStyle == ActivationStyles.OnEnable) {
				StartSequence();
			}
		}

		public void OnPointerClick (PointerEventData eventData)
		{
			if (ActivationStyle == ActivationStyles.OnClick) 
			{
				StartSequence();
			}
		}

        /// <summary>
        /// Builds or restarts the sequence and jumps straight to its end without firing callbacks,
        /// leaving the targets in their final state; the object is then hidden or shown as
        /// requested.
        /// </summary>
        public void PreloadSequence(bool deactivateAfter = true)
        {
            StartSequence();
            Sequence.Complete(false);
            if (deactivateAfter)
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
            }
        }

		public Sequence OnTriggerSequence( string tag )
		{
			if (SequenceTag == tag)
				return StartSequence();
			
			return null;
		}
		public Sequence OnTriggerSequence( )
		{
			return StartSequence();
		}

        private Sequence StartSequence()
        {
            Cache();

            if (!AllowPlaybackRetrigger && Sequence != null && Sequence.IsPlaying())
            {
                return null;
            }

            if (ActivateOnBegin && !gameObject.activeSelf)
                gameObject.SetActive(true);

            // Reuse path: a playing sequence is finished first, which fires its completion
            // callbacks including OnSequenceComplete, then it is rewound and replayed with its
            // delay included.
            if (Sequence != null)
            {
                if (Sequence.IsPlaying())
                {
                    Sequence.Complete(true);
                }
                Sequence.Restart(true);
            }
            else
            {
                // Auto-kill is off so the sequence survives completion and can be restarted by
                // later triggers.
                Sequence = DOTween.Sequence().SetAutoKill(false).SetUpdate(IgnoreTimeScale);

                if (DisableOnComplete)
                {
                    Events.OnSequenceComplete.AddListener(() =>
                    {
                        gameObject.SetActive(false);
                    });
                }

                Sequence.OnStart(() =>
                {
                    Events.OnSequenceStart.Invoke();
                });
                Sequence.OnComplete(() =>
                {
                    Events.OnSequenceComplete.Invoke();
                });

                // This is the start time of the current step on the sequence timeline, and the
                // first step always starts at 0. A StartAfterPrevious step begins after the
                // previous step's delay plus its duration times its passes, while any other flow
                // type keeps the previous start time. For example, a previous step with Delay 0.5,
                // Duration 1 and looping with LoopCount 3 moves the start by 0.5 + 1 × 3 = 3.5; a
                // LoopCount of 0 still counts as one pass.
                float cumulativeTime = 0.0f;
                for (int i = 0; i < Steps.Count; ++i)
                {
                    UIAnimSequenceStep step = Steps[i];

                    if (i > 0 && step.ContinueType == UIAnimSequenceStep.FlowTypes.StartAfterPrevious)
                    {
                        UIAnimSequenceStep prevStep = Steps[i - 1];

                        int passes = prevStep.Loop && prevStep.LoopSettings != null ? Mathf.Max(1, prevStep.LoopSettings.LoopCount) : 1;
                        cumulativeTime += prevStep.Delay + (prevStep.Duration * passes); ;
                    }
                    step.PrepSequence(Sequence, PreparedMap);
                    step.DoSequence(Sequence, cumulativeTime);
                }

                // Whole-sequence loops and delay apply on top of the step timeline built above.
                Sequence.SetLoops(Loops, LoopType);
                Sequence.SetDelay(Delay);
                // Outside play mode the sequence is only positioned at its start rather than
                // played.
                if (Application.isPlaying)
                {
                    Sequence.Play();
                }
                else
                {
                    Sequence.fullPosition = 0f;
                }
            }

            return Sequence;
        }	

        public void SetPosition(float position)
        {
            if (Sequence != null)
            {
                Sequence.fullPosition = position;
            }
        }

		public bool IsPlaying()
		{
			return Sequence != null && Sequence.IsPlaying();
		}

		public void Skip()
		{
			if (Sequence != null)
			{
				Sequence.Complete(true);
			}
		}

		/// <summary>
		/// Does nothing if no sequence has been built yet. Otherwise it kills the sequence and
		/// clears the prepared and cached state so the next StartSequence rebuilds from the current
		/// Steps.
		/// </summary>
		public void Reset()
		{
			if (Sequence != null)
			{
				Sequence.Kill();
				Sequence = null;
				PreparedMap = new Dictionary<System.Object, PreparedFlags>();
                Steps.ForEach(s => s.Reset());

                IsCached = false;
			}
		}
	}
}
