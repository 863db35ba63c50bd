/*
 * Builds one configurable step of a UI animation into a DOTween Sequence. A flags field selects
 * any mix of instant actions (activation, transform resets, events, sound, particles, reparenting,
 * triggering other UIAnimSequence components) and tweens (fade, fly, move, scale, rotate, shake,
 * punch, clip sampling, wait). CacheStart must run first: it wraps the target in a TransformHelper
 * and records the start position, rotation, scale and, for fades, per-component alphas, which
 * later calls tween to or from. PrepSequence prepends callbacks that put targets into their
 * pre-animation state, recording progress in a caller-supplied map so steps sharing that map
 * prepare each object property once. DoSequence then inserts timed callbacks and routes every
 * tween through AddTween, and Reset restores the cached values.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

using UnityEngine.UI;
using com.torvinex.unityui;

[Serializable]
public class UIAnimSequenceStep
{
    /// <summary>
    /// Each value is a separate bit, so one step can combine several actions. DoSequence runs them
    /// in its own fixed order, not in the order of the bits.
    /// </summary>
    [Flags]
    public enum SequenceTypes
    {
        Fade = 1,
        Fly = 1 << 1,
        Move = 1 << 2,
        Scale = 1 << 3,
        Rotate = 1 << 4,
        Appear = 1 << 5,
        Disappear = 1 << 6,
        Animation = 1 << 7,
        Sequence = 1 << 8,
        Particle = 1 << 9,
        Wait = 1 << 10,
        Event = 1 << 11,
        Shake = 1 << 12,
        Punch = 1 << 13,
        ResetPosition = 1 << 14,
        ResetRotation = 1 << 15,
        ResetScale = 1 << 16,
        PlaySound = 1 << 17,
        Attach = 1 << 18 //262144
    }

    /// <summary>
    /// InOrFrom tweens from the configured value to the cached start value. OutOrTo tweens from the
    /// cached start value to the configured value.
    /// </summary>
    public enum MotionTypes
    {
        InOrFrom,
        OutOrTo
    }

    /// <summary>
    /// Cast to int and used as an index into TravelDirections, so the member order must match that
    /// array.
    /// </summary>
    public enum FlyDirections
    {
        Left,
        Right,
        Top,
        Bottom
    }

    /// <summary>
    /// Only affects the first tween a step adds. Later tweens of the same step always join it.
    /// </summary>
    public enum FlowTypes
    {
        StartAfterPrevious,
        StartWithPrevious
    }

    public enum ParticleSequenceType
    {
        Play,
        Stop
    }

    public enum ControlTypes
    {
        Position,
        Scale,
        Rotation
    }

    /// <summary>
    /// Null until CacheStart runs. The Prepare*, Reset and tween paths read and write the target
    /// through it.
    /// </summary>
    public TransformHelper TargetTransform { get; private set; }
    /// <summary>
    /// Built from MoveTarget even when that is null. A helper with no transform reads its position
    /// as Vector3.zero.
    /// </summary>
    public TransformHelper MoveTransform { get; private set; }

    [Serializable]
    public class EventData
    {
        public UnityEvent Event;
    }

    [Serializable]
    public class LoopSetting
    {
        public LoopType LoopType;
        /// <summary>
        /// AddTween only sets loops when this is greater than 1, so the default of 1, or -1, leaves
        /// the tween unlooped.
        /// </summary>
        public int LoopCount = 1;
    }

    /// <summary>
    /// Indexed by FlyDirections: Left (-1,0), Right (1,0), Top (0,1), Bottom (0,-1). The Vector2
    /// values convert to Vector3 with z = 0.
    /// </summary>
    public static readonly Vector3[] TravelDirections = { new Vector2(-1, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(0, -1) };

    [ValueContext("SequenceType", typeof(SequenceTypes), new object[] { ~(SequenceTypes.Wait | SequenceTypes.Event) })] public GameObject TargetObject;
    [EnumFlag("Sequence Type")] public SequenceTypes SequenceType;

    [ValueContext("SequenceType", typeof(SequenceTypes), new object[] { SequenceTypes.Sequence })] public string SequenceTag = string.Empty;
    [ValueContext("SequenceType", typeof(SequenceTypes), new object[] { SequenceTypes.Fade | SequenceTypes.Fly | SequenceTypes.Move | SequenceTypes.Scale | SequenceTypes.Rotate })] public MotionTypes MotionType;
    [ValueContext("SequenceType", typeof(SequenceTypes), new object[] { SequenceTypes.Fly })] public FlyDirections FlyTarget;
    [ValueContext("SequenceType", typeof(SequenceTypes), new object[] { SequenceTypes.Particle })] public ParticleSequenceType ParticleSequence;
    [ValueContext("SequenceType", typeof(SequenceTypes), new object[] { SequenceTypes.Move })] public GameObject MoveTarget;
    [ValueContext("SequenceType", typeof(SequenceTypes), new object[] { SequenceTypes.Attach })] public GameObject AttachTarget;
    [ValueContext("SequenceType", typeof(SequenceTypes), new object[] { SequenceTypes.Move })] public bool MoveTargetInWorldSpace = false;
    [ValueContext("SequenceType", typeof(SequenceTypes), new object[] { SequenceTypes.Shake })] public float Strength = 1f;
    [ValueContext("SequenceType", typeof(SequenceTypes), new object[] { SequenceTypes.Shake | SequenceTypes.Punch })] public int Vibrato = 10;
    [ValueContext("SequenceType", typeof(SequenceTypes), new object[] { SequenceTypes.Punch })] public int Elasticity = 1;
    [ValueContext("SequenceType", typeof(SequenceTypes), new object[] { SequenceTypes.Shake })] public float Randomness = 90f;
    [ValueContext("SequenceType", typeof(SequenceTypes), new object[] { SequenceTypes.Fly })] public float TravelDistance = 2000f;
    [ValueContext("SequenceType", typeof(SequenceTypes), new object[] { SequenceTypes.Fade | SequenceTypes.Particle })] public bool IncludeChildren = true;

    [ValueContext("SequenceType", typeof(SequenceTypes), new object[] { SequenceTypes.Fade })] public float Alpha;
    [ValueContext("SequenceType", typeof(SequenceTypes), new object[] { SequenceTypes.Rotate })] public Vector3 Rotation;
    [ValueContext("SequenceType", typeof(SequenceTypes), new object[] { SequenceTypes.Scale })] public Vector3 Scale;    
    [ValueContext("SequenceType", typeof(SequenceTypes), new object[] { SequenceTypes.Shake | SequenceTypes.Punch })] public ControlTypes ControlType;
    [ValueContext("SequenceType", typeof(SequenceTypes), new object[] { SequenceTypes.Punch })] public Vector3 Punch;
    [ValueContext("SequenceType", typeof(SequenceTypes), new object[] { SequenceTypes.PlaySound })] public string SoundName;
    [ValueContext("SequenceType", typeof(SequenceTypes), new object[] { SequenceTypes.Fade | SequenceTypes.Fly | SequenceTypes.Move | SequenceTypes.Scale | 
                                  SequenceTypes.Rotate | SequenceTypes.Animation | SequenceTypes.Wait | 
                                  SequenceTypes.Shake | SequenceTypes.Punch })] public float Duration = 1f;
    /// <summary>
    /// Callbacks use this value directly. Tweens take it through ActiveDelay, so only the first
    /// tween of the step is delayed.
    /// </summary>
    [ValueContext("SequenceType", typeof(SequenceTypes), new object[] { ~SequenceTypes.Wait })] public float Delay;
    [ValueContext("SequenceType", typeof(SequenceTypes), new object[] { SequenceTypes.Event })] public EventData Event;
    [ValueContext("Ease", typeof(Ease), new object[] { Ease.INTERNAL_Custom })] public AnimationCurve EaseCurve;
    [ValueContext("SequenceType", typeof(SequenceTypes), new object[] { SequenceTypes.Fade | SequenceTypes.Fly | SequenceTypes.Move | SequenceTypes.Scale | 
                                  SequenceTypes.Rotate | SequenceTypes.Shake | SequenceTypes.Punch })] public Ease Ease = Ease.InOutQuad;
    [ValueContext("SequenceType", typeof(SequenceTypes), new object[] { ~SequenceTypes.Wait })] public FlowTypes ContinueType;
    [ValueContext("SequenceType", typeof(SequenceTypes), new object[] { SequenceTypes.Fade | SequenceTypes.Fly | SequenceTypes.Move | SequenceTypes.Scale |
                                  SequenceTypes.Rotate | SequenceTypes.Shake | SequenceTypes.Punch })] public bool Loop = false;
    [ValueContext("Loop", true)] public LoopSetting LoopSettings;

    /// <summary>
    /// Number of tweens AddTween has added during the current DoSequence call. Zero means the next
    /// tween is the step's first.
    /// </summary>
    private int TweenSubcount;
    /// <summary>
    /// Delay not yet given to a tween. DoSequence sets it to Delay, and the first AddTween with
    /// setDelay hands it over and zeroes it.
    /// </summary>
    private float ActiveDelay;

    private Vector3 StartPosition;
    private Vector3 StartRotation;
    private Vector3 StartScale;
    /// <summary>
    /// Keyed by the CanvasGroup or by each Graphic that DoFade will tween, with the alpha each had
    /// when CacheStart ran.
    /// </summary>
    private Dictionary<object, float> StartAlphas = new Dictionary<object, float>();

    /// <summary>
    /// currentPosition is the sequence time where callbacks are inserted. Tweens are not placed by
    /// it; they go through Append or Join in AddTween.
    /// </summary>
    public void DoSequence(Sequence sequence, float currentPosition)
    {
        // Any flag other than Wait, Event or PlaySound needs a target. For example, Fade with a
        // null target adds nothing, while Wait|Event with a null target still proceeds.
        if ((SequenceType & ~(SequenceTypes.Wait | SequenceTypes.Event | SequenceTypes.PlaySound)) != 0 && TargetObject == null)
            return;

        // Resetting these per call makes the first tween of this call the one that is appended or
        // joined by ContinueType and the one that carries Delay.
        TweenSubcount = 0;
        ActiveDelay = Delay;

        // Instant actions are added before the tweens. They are placed at currentPosition + Delay,
        // so this order only matters among callbacks that land at the same time.
        if (HasFlag(SequenceTypes.Appear))
            DoAppear(sequence, currentPosition);

        if (HasFlag(SequenceTypes.Disappear))
            DoDisappear(sequence, currentPosition);

        if (HasFlag(SequenceTypes.ResetPosition))
            DoReset(sequence, currentPosition, ControlTypes.Position);

        if (HasFlag(SequenceTypes.ResetRotation))
            DoReset(sequence, currentPosition, ControlTypes.Rotation);

        if (HasFlag(SequenceTypes.ResetScale))
            DoReset(sequence, currentPosition, ControlTypes.Scale);

        if (HasFlag(SequenceTypes.Sequence))
            DoTriggerSequence(sequence, currentPosition);

        if (HasFlag(SequenceTypes.Event))
            DoEvent(sequence, currentPosition);

        if (HasFlag(SequenceTypes.Animation))
            DoAnimation(sequence, currentPosition);

        if (HasFlag(SequenceTypes.PlaySound))
            DoAudio(sequence, currentPosition);

        if (HasFlag(SequenceTypes.Particle))
            DoParticle(sequence, currentPosition);

        if (HasFlag(SequenceTypes.Fade))
            DoFade(sequence);

        if (HasFlag(SequenceTypes.Fly))
            DoFly(sequence);

        if (HasFlag(SequenceTypes.Move))
            DoMove(sequence);

        if (HasFlag(SequenceTypes.Scale))
            DoScale(sequence);

        if (HasFlag(SequenceTypes.Rotate))
            DoRotate(sequence);

        if (HasFlag(SequenceTypes.Shake))
            DoShake(sequence);

        if (HasFlag(SequenceTypes.Punch))
            DoPunch(sequence);

        // Wait comes after the tweens. If the step already added a tween, the wait tween joins it
        // rather than following it.
        if (HasFlag(SequenceTypes.Wait))
            DoWait(sequence, currentPosition);

        if (HasFlag(SequenceTypes.Attach))
            DoAttach(sequence, currentPosition);
    }

    private void DoAudio(Sequence sequence, float currentPosition)
    {
        // Sound.PostEvent receives SoundName when the callback fires, not when the step is built.
        sequence.InsertCallback(currentPosition + Delay, () =>
        {
            Sound.PostEvent(SoundName);
        });
    }

    private bool HasFlag(SequenceTypes type)
    {
        // A combined mask argument would need all of its bits. Callers pass single flags, so this
        // tests whether one bit is set.
        return (SequenceType & type) == type;
    }

    private void DoEvent(Sequence sequence, float currentPosition)
    {
        sequence.InsertCallback(currentPosition + Delay, () =>
        {
            Event.Event.Invoke();
        });
    }

    /// <summary>
    /// Restores the values cached by CacheStart at currentPosition + Delay. It needs
    /// TargetTransform, so CacheStart must have run.
    /// </summary>
    private void DoReset(Sequence sequence, float currentPosition, ControlTypes controlType)
    {
        switch (controlType)
        {
            case ControlTypes.Position:
                sequence.InsertCallback(currentPosition + Delay, () =>
                {
                    TargetTransform.LocalPosition = StartPosition;
                });
                break;
            case ControlTypes.Scale:
                sequence.InsertCallback(currentPosition + Delay, () =>
                {
                    TargetTransform.LocalScale = StartScale;
                });
                break;
            case ControlTypes.Rotation:
                sequence.InsertCallback(currentPosition + Delay, () =>
                {
                    TargetTransform.LocalRotation = StartRotation;
                });
                break;
        }
    }

    /// <summary>
    /// Punch and shake tween the raw Transform, not the TransformHelper, so a RectTransform is
    /// moved through localPosition rather than anchoredPosition3D.
    /// </summary>
    private void DoPunch(Sequence sequence)
    {
        switch (ControlType)
        {
            case ControlTypes.Position:
                AddTween(sequence, TargetObject.transform.DOPunchPosition(Punch, Duration, Vibrato, Elasticity));
                break;
            case ControlTypes.Scale:
                AddTween(sequence, TargetObject.transform.DOPunchScale(Punch, Duration, Vibrato, Elasticity));
                break;
            case ControlTypes.Rotation:
                AddTween(sequence, TargetObject.transform.DOPunchRotation(Punch, Duration, Vibrato, Elasticity));
                break;
        }
    }

    private void DoShake(Sequence sequence)
    {
        switch (ControlType)
        {
            case ControlTypes.Position:
                AddTween(sequence, TargetObject.transform.DOShakePosition(Duration, Strength, Vibrato, Randomness));
                break;
            case ControlTypes.Scale:
                AddTween(sequence, TargetObject.transform.DOShakeScale(Duration, Strength, Vibrato, Randomness));
                break;
            case ControlTypes.Rotation:
                AddTween(sequence, TargetObject.transform.DOShakeRotation(Duration, Strength, Vibrato, Randomness));
                break;
        }
    }

    private void DoParticle(Sequence sequence, float currentPosition)
    {
        switch (ParticleSequence)
        {
            case ParticleSequenceType.Play:
                // The components are gathered now, while the sequence is built. A particle system
                // added later is not played.
                var components = IncludeChildren ? TargetObject.GetComponentsInChildren<ParticleSystem>() : TargetObject.GetComponents<ParticleSystem>();
                foreach (var particle in components)
                {
                    // One callback per particle system, all at the same time.
                    sequence.InsertCallback(currentPosition + Delay, particle.Play);
                }
                break;
            case ParticleSequenceType.Stop:
                // Only the system on TargetObject itself is looked up. IncludeChildren is passed
                // to Stop, which then decides whether its children stop as well.
                var particleSystem = TargetObject.GetComponent<ParticleSystem>();
                sequence.InsertCallback(currentPosition + Delay, () =>
                {
                    particleSystem.Stop(IncludeChildren);
                });
                break;
        }
    }

    private void DoScale(Sequence sequence)
    {
        switch (MotionType)
        {
            case MotionTypes.InOrFrom:
                // ChangeStartValue fixes the tween's start value, so the tween doesn't read
                // whatever scale the object has when it starts playing.
                AddTween(sequence, TargetTransform.DoScale(StartScale, Duration).ChangeStartValue(Scale));
                break;
            case MotionTypes.OutOrTo:
                AddTween(sequence, TargetTransform.DoScale(Scale, Duration).ChangeStartValue(StartScale));
                break;
        }
    }

    private void DoRotate(Sequence sequence)
    {
        switch (MotionType)
        {
            case MotionTypes.InOrFrom:
                AddTween(sequence, TargetTransform.DoLocalRotate(StartRotation, Duration).ChangeStartValue(Rotation));                
                break;
            case MotionTypes.OutOrTo:
                AddTween(sequence, TargetTransform.DoLocalRotate(Rotation, Duration).ChangeStartValue(StartRotation));
                break;
        }
    }

    /// <summary>
    /// The end point comes from MoveTarget's position. With MoveTargetInWorldSpace and a
    /// RectTransform target, DoLocalMove replaces the position passed here with the one
    /// CalculateMoveToPosition computes.
    /// </summary>
    private void DoMove(Sequence sequence)
    {
        // Read at build time, so moving MoveTarget afterwards does not change this tween.
        var currentPosition = MoveTransform.LocalPosition;
        switch (MotionType)
        {
            case MotionTypes.InOrFrom:

                AddTween(sequence, TargetTransform.DoLocalMove(StartPosition, Duration, MoveTargetInWorldSpace, MoveTransform).ChangeStartValue(currentPosition));

                break;
            case MotionTypes.OutOrTo:

                AddTween(sequence, TargetTransform.DoLocalMove(currentPosition, Duration, MoveTargetInWorldSpace, MoveTransform).ChangeStartValue(StartPosition));

                break;
        }
    }

    private void DoWait(Sequence sequence, float currentPosition)
    {
        float time = 0;
        // The tween only advances a local float from 0 to 1 over Duration, taking up time in the
        // sequence. Ease is skipped, while delay and loops still apply.
        AddTween(sequence, DOTween.To(() => time, (v) => time = v, 1, Duration), false, true, true);
    }

    private void DoAttach(Sequence sequence, float currentPosition)
    {
        sequence.InsertCallback(currentPosition + Delay, () =>
        {
            // SetParent with no second argument keeps the world position and recomputes the local
            // values under AttachTarget.
            TargetObject.transform.SetParent(AttachTarget.transform);
        });
    }

    private void DoTriggerSequence(Sequence sequence, float currentPosition)
    {
        var targets = TargetObject.GetComponents<UIAnimSequence>();
        for (var i = 0; i < targets.Length; i++)
        {
            // Copied into a variable declared inside the loop body so each closure captures its
            // own component. Capturing targets[i] would read the shared loop variable once it has
            // reached Length.
            var otherSeq = targets[i];
            sequence.InsertCallback(currentPosition + Delay, () =>
            {
                otherSeq.OnTriggerSequence(SequenceTag);
            });
        }
    }

    /// <summary>
    /// Does nothing when there is no Animation component or no default clip. The tween drives time
    /// from 0 to 1 over Duration and scales that value by the clip length to get the sample time.
    /// </summary>
    private void DoAnimation(Sequence sequence, float currentPosition)
    {
        // Because the tweened value passes through AddTween, the step's Ease shapes how sample
        // time advances. For example, with a 2-second clip and Duration 0.5, v = 0.5 samples the
        // clip at 1 second.
        var anim = TargetObject.GetComponent<Animation>();
        if (anim == null)
        {
            return;
        }
        var clip = anim.clip;
        if (clip == null)
        {
            return;
        }

        float time = 0;

        AddTween(sequence, DOTween.To(() => time, (v) =>
        {
            time = v;
            // SampleAnimation poses anim.gameObject at that time directly. The Animation component
            // does not play the clip.
            clip.SampleAnimation(anim.gameObject, time * clip.length);
        }, 1f, Duration));
    }

    private void DoDisappear(Sequence sequence, float currentPosition)
    {
        sequence.InsertCallback(currentPosition + Delay, () =>
        {
            TargetObject.SetActive(false);
        });
    }

    private void DoAppear(Sequence sequence, float currentPosition)
    {
        sequence.InsertCallback(currentPosition + Delay, () =>
        {
            TargetObject.SetActive(true);
        });
    }

    /// <summary>
    /// Reads the start alphas cached by CacheStart. If CacheStart ran without Fade set, or Reset
    /// has cleared the cache since, the dictionary lookups throw.
    /// </summary>
    private void DoFade(Sequence sequence)
    {
        // A CanvasGroup takes priority. When one is present, its alpha alone is tweened and the
        // Graphics are left alone.
        var canvas = TargetObject.GetComponent<CanvasGroup>();
        if (canvas != null)
        {
            var canvasAlpha = StartAlphas[canvas];
            switch (MotionType)
            {
                case MotionTypes.InOrFrom:

                    // InOrFrom fades from Alpha up to the cached alpha. For example, Alpha 0 and a
                    // cached 1 fade in from invisible.
                    AddTween(sequence, ShortcutExtensions46.DOFade(canvas, canvasAlpha, Duration).ChangeStartValue(Alpha));

                    break;
                case MotionTypes.OutOrTo:

                    AddTween(sequence, ShortcutExtensions46.DOFade(canvas, Alpha, Duration).ChangeStartValue(canvasAlpha));

                    break;
            }
            return;
        }

        // The true argument includes inactive children, matching the set that CacheStart recorded.
        var graphics = IncludeChildren ? TargetObject.GetComponentsInChildren<Graphic>(true) : TargetObject.GetComponents<Graphic>();

        foreach (var graphic in graphics)
        {
            var graphicAlpha = StartAlphas[graphic];
            // appearColor ends up as the tween's end color and disappearColor as its start color,
            // whichever direction MotionType chooses.
            var appearColor = graphic.color;
            var disappearColor = appearColor;

            switch (MotionType)
            {
                case MotionTypes.InOrFrom:

                    appearColor.a = graphicAlpha;
                    disappearColor.a = Alpha;

                    break;
                case MotionTypes.OutOrTo:

                    appearColor.a = Alpha;
                    disappearColor.a = graphicAlpha;

                    break;
            }

            // TMP_Text gets its own alpha tween. It reads colorForTween, only its alpha changes,
            // and it starts from the current alpha because no start value is forced.
            if (graphic is TMP_Text)
            {
                var txt = graphic as TMP_Text;
                // The last argument is setEase, so Ease is applied to text only when fading in.
                // Fading out keeps DOTween's default ease.
                AddTween(sequence, DOTween.ToAlpha(() => txt.colorForTween, x => txt.color = x, appearColor.a, Duration).SetTarget(txt), MotionType == MotionTypes.InOrFrom);
            }
            else
            {
                // Tweens the full color but keeps the RGB read at build time, so only alpha
                // actually changes across the tween.
                AddTween(sequence, ShortcutExtensions46.DOColor(graphic, appearColor, Duration).ChangeStartValue(disappearColor));
            }
        }
    }

    private void DoFly(Sequence sequence)
    {
        // For example, Left with TravelDistance 2000 gives StartPosition.x - 2000 with y and z
        // unchanged.
        var moveTo = StartPosition + TravelDirections[(int)FlyTarget] * TravelDistance;

        switch (MotionType)
        {
            case MotionTypes.InOrFrom:

                // Ease is skipped (setEase false), and moveInWorldSpace is false, so the position
                // passes through CalculateMoveToPosition unchanged.
                AddTween(sequence, TargetTransform.DoLocalMove(StartPosition, Duration, false, null).ChangeStartValue(moveTo), false);

                break;
            case MotionTypes.OutOrTo:

                AddTween(sequence, TargetTransform.DoLocalMove(moveTo, Duration, false, null).ChangeStartValue(StartPosition), false);

                break;
        }
    }

    /// <summary>
    /// Every tween a step creates goes through here. Delay goes to the first tween with setDelay,
    /// ease and loops come from the step's fields, and the tween is placed in the sequence.
    /// </summary>
    private void AddTween(Sequence sequence, Tweener tween, bool setEase = true, bool setDelay = true, bool setLoops = true)
    {
        // Zeroing ActiveDelay keeps later tweens of the same step from adding the delay again. For
        // example, with Delay 0.5 and Fade|Scale, only the fade tween gets 0.5.
        if (setDelay)
        {
            tween.SetDelay(ActiveDelay);
            ActiveDelay = 0;
        }

        if (setEase)
        {
            if (Ease == Ease.INTERNAL_Custom)
                tween.SetEase(EaseCurve);
            else
                tween.SetEase(Ease);
        }

        // LoopSettings can be null on an unserialized instance, so it is checked before its count
        // is read.
        if (setLoops && Loop && LoopSettings != null && LoopSettings.LoopCount > 1)
        {
            tween.SetLoops(LoopSettings.LoopCount, LoopSettings.LoopType);
        }

        // Only the first tween honours ContinueType. Append places it after everything already in
        // the sequence; Join places it at the start of the last appended item.
        if (TweenSubcount == 0)
        {
            switch (ContinueType)
            {
                case FlowTypes.StartAfterPrevious:
                    sequence.Append(tween);
                    break;
                case FlowTypes.StartWithPrevious:
                    sequence.Join(tween);
                    break;
            }
        }
        else
        {
            // Later tweens of the same step always join, so a step's tweens start together.
            sequence.Join(tween);
        }

        // Counted even for tweens added with setDelay false, so DoWait after a fly tween still
        // joins.
        TweenSubcount++;
    }

    /// <summary>
    /// Positions and rotations are captured now but applied when the sequence starts, because
    /// PrependCallback runs them before anything else. TargetTransform must already exist, so
    /// CacheStart has to come first.
    /// </summary>
    public void PrepSequence(Sequence sequence, Dictionary<object, UIAnimSequence.PreparedFlags> preparedMap)
    {
        if (TargetObject == null)
            return;

        // Appear prepares the object as inactive and Disappear as active, so each step starts from
        // the opposite of its outcome.
        if (HasFlag(SequenceTypes.Appear))
        {
            PrepareActive(TargetObject, false, sequence, preparedMap);
        }

        if (HasFlag(SequenceTypes.Disappear))
        {
            PrepareActive(TargetObject, true, sequence, preparedMap);
        }

        if (HasFlag(SequenceTypes.Fade))
        {
            PrepareFade(TargetObject, sequence, preparedMap);
        }

        // Fly InOrFrom starts off-screen by the same offset DoFly uses. The offset is taken from
        // the current local position here, while DoFly uses the cached StartPosition.
        if (HasFlag(SequenceTypes.Fly))
        {
            switch (MotionType)
            {
                case MotionTypes.InOrFrom:

                    PreparePosition(TargetObject, TargetTransform.LocalPosition + TravelDirections[(int) FlyTarget] * TravelDistance, sequence, preparedMap);

                    break;
                case MotionTypes.OutOrTo:

                    PreparePosition(TargetObject, TargetTransform.LocalPosition, sequence, preparedMap);

                    break;
            }
        }

        if (HasFlag(SequenceTypes.Move))
        {
            switch (MotionType)
            {
                case MotionTypes.InOrFrom:

                    // Move InOrFrom starts at MoveTarget's position, read when PrepSequence runs.
                    PreparePosition(TargetObject, MoveTransform.LocalPosition, sequence, preparedMap);

                    break;
                case MotionTypes.OutOrTo:

                    PreparePosition(TargetObject, TargetTransform.LocalPosition, sequence, preparedMap);

                    break;
            }
        }

        if (HasFlag(SequenceTypes.Scale))
        {
            switch (MotionType)
            {
                case MotionTypes.InOrFrom:

                    // Scale and Rotate InOrFrom start at the configured value. OutOrTo pins the
                    // current value so a replay starts from it.
                    PrepareScale(TargetObject, Scale, sequence, preparedMap);

                    break;
                case MotionTypes.OutOrTo:

                    PrepareScale(TargetObject, TargetTransform.LocalScale, sequence, preparedMap);

                    break;
            }
        }

        if (HasFlag(SequenceTypes.Rotate))
        {
            switch (MotionType)
            {
                case MotionTypes.InOrFrom:

                    PrepareRotation(TargetObject, Rotation, sequence, preparedMap);

                    break;
                case MotionTypes.OutOrTo:

                    PrepareRotation(TargetObject, TargetTransform.LocalRotation, sequence, preparedMap);

                    break;
            }
        }
    }

    /// <summary>
    /// Returns true when obj already has any of the given flags. A missing key is first added as
    /// None, so the caller's |= can read it without throwing.
    /// </summary>
    private bool CheckFlags(object obj, Dictionary<object, UIAnimSequence.PreparedFlags> preparedMap, UIAnimSequence.PreparedFlags flags)
    {
        if (preparedMap.ContainsKey(obj))
        {
            if ((preparedMap[obj] & flags) != 0)
                return true;
        }
        else 
        {
            preparedMap[obj] = UIAnimSequence.PreparedFlags.None;
        }
    
        return false;
    }

    /// <summary>
    /// Alpha flags are keyed by the CanvasGroup or Graphic, not the GameObject, matching the keys
    /// used by StartAlphas and DoFade.
    /// </summary>
    private void PrepareFade(GameObject obj, Sequence sequence, Dictionary<object, UIAnimSequence.PreparedFlags> preparedMap)
    {
        if (obj == null)
            return;

        var canvas = obj.GetComponent<CanvasGroup>();
        if (canvas != null)
        {
            if (!CheckFlags(canvas, preparedMap, UIAnimSequence.PreparedFlags.Alpha))
            {
                // OutOrTo adds no callback but still marks the alpha as prepared, so a later step
                // sharing the map won't set it either.
                if (MotionType == MotionTypes.InOrFrom)
                {
                    sequence.PrependCallback(() =>
                    {
                        canvas.alpha = Alpha;
                    });
                }
                preparedMap[canvas] |= UIAnimSequence.PreparedFlags.Alpha;
            }
        }
        else
        {
            // Each Graphic is checked and marked separately, so a graphic that another step has
            // already prepared is skipped while its siblings are still set.
            var graphics = IncludeChildren ? obj.GetComponentsInChildren<Graphic>(true) : obj.GetComponents<Graphic>();
            for (var i = 0; i < graphics.Length; i++)
            {
                var graphic = graphics[i];
                if (!CheckFlags(graphic, preparedMap, UIAnimSequence.PreparedFlags.Alpha))
                {
                    if (MotionType == MotionTypes.InOrFrom)
                    {
                        sequence.PrependCallback(() =>
                        {
                            graphic.color = new UnityEngine.Color(graphic.color.r, graphic.color.g, graphic.color.b, Alpha);
                        });
                    }
                    preparedMap[graphic] |= UIAnimSequence.PreparedFlags.Alpha;
                }
            }
        }
    }

    /// <summary>
    /// Callers pass TargetObject, so keying by obj while the callback writes TargetTransform refers
    /// to the same object. The position is captured now, not when the callback runs.
    /// </summary>
    private void PreparePosition(GameObject obj, Vector3 position, Sequence sequence, Dictionary<object, UIAnimSequence.PreparedFlags> preparedMap)
    {
        if (obj == null)
            return;

        if (!CheckFlags(obj, preparedMap, UIAnimSequence.PreparedFlags.Position))
        {
            sequence.PrependCallback(() =>
            {
                TargetTransform.LocalPosition = position;
            });
            preparedMap[obj] |= UIAnimSequence.PreparedFlags.Position;
        }
    }

    /// <summary>
    /// The rotation is applied as Euler angles through TransformHelper, the same form DoRotate
    /// tweens in.
    /// </summary>
    private void PrepareRotation(GameObject obj, Vector3 rotation, Sequence sequence, Dictionary<object, UIAnimSequence.PreparedFlags> preparedMap)
    {
        if (obj == null)
            return;

        if (!CheckFlags(obj, preparedMap, UIAnimSequence.PreparedFlags.Rotation))
        {
            sequence.PrependCallback(() =>
            {
                TargetTransform.LocalRotation = rotation;
            });
            preparedMap[obj] |= UIAnimSequence.PreparedFlags.Rotation;
        }
    }

    private void PrepareScale(GameObject obj, Vector3 scale, Sequence sequence, Dictionary<object, UIAnimSequence.PreparedFlags> preparedMap)
    {
        if (obj == null)
            return;

        if (!CheckFlags(obj, preparedMap, UIAnimSequence.PreparedFlags.Scale))
        {
            sequence.PrependCallback(() =>
            {
                TargetTransform.LocalScale = scale;
            });
            preparedMap[obj] |= UIAnimSequence.PreparedFlags.Scale;
        }
    }

    /// <summary>
    /// obj is captured in the callback, so the object whose active state was recorded is the one
    /// that is toggled.
    /// </summary>
    private void PrepareActive(GameObject obj, bool active, Sequence sequence, Dictionary<object, UIAnimSequence.PreparedFlags> preparedMap)
    {
        if (obj == null)
            return;

        if (!CheckFlags(obj, preparedMap, UIAnimSequence.PreparedFlags.Active))
        {
            sequence.PrependCallback(() =>
            {
                obj.SetActive(active);
            });
            preparedMap[obj] |= UIAnimSequence.PreparedFlags.Active;
        }
    }

    /// <summary>
    /// Puts the target back to the values CacheStart recorded and clears the per-run counters.
    /// </summary>
    public void Reset()
    {
        TweenSubcount = 0;
        ActiveDelay = 0;

        // Skipped when CacheStart never ran or returned early for a null target.
        if (TargetTransform != null)
        {
            TargetTransform.LocalPosition = StartPosition;
            TargetTransform.LocalRotation = StartRotation;
            TargetTransform.LocalScale = StartScale;
        }

        // Keys of any other type are ignored. Only CanvasGroup and Graphic are ever added.
        foreach (var startItem in StartAlphas)
        {
            if (startItem.Key is CanvasGroup)
            {
                var canvas = startItem.Key as CanvasGroup;
                canvas.alpha = startItem.Value;
            }
            else if (startItem.Key is Graphic)
            {
                var graphic = startItem.Key as Graphic;
                var graphicColor = graphic.color;
                graphicColor.a = startItem.Value;
                graphic.color = graphicColor;
            }
        }
        // After this, DoFade cannot run again until CacheStart has rebuilt the cache.
        StartAlphas.Clear();
    }

    /// <summary>
    /// Must run before PrepSequence, DoSequence or any reset step, because those read the helpers
    /// and start values set here.
    /// </summary>
    public void CacheStart()
    {
        if (TargetObject == null)
            return;

        TweenSubcount = 0;
        ActiveDelay = 0;

        TargetTransform = new TransformHelper(TargetObject);
        MoveTransform = new TransformHelper(MoveTarget);

        StartPosition = TargetTransform.LocalPosition;
        StartRotation = TargetTransform.LocalRotation;
        StartScale = TargetTransform.LocalScale;

        // Cleared before refilling, so calling this twice doesn't add duplicate keys, which Add
        // would reject.
        StartAlphas.Clear();

        // Alphas are recorded only for fade steps. The CanvasGroup or Graphic choice matches the
        // one DoFade and PrepareFade make.
        if (HasFlag(SequenceTypes.Fade))
        {
            var canvas = TargetObject.GetComponent<CanvasGroup>();
            if (canvas != null)
            {
                StartAlphas.Add(canvas, canvas.alpha);
            }
            else
            {
                var graphics = IncludeChildren ? TargetObject.GetComponentsInChildren<Graphic>(true) : TargetObject.GetComponents<Graphic>();

                foreach (var graphic in graphics)
                {
                    StartAlphas.Add(graphic, graphic.color.a);
                }
            }
        }
    }

    /// <summary>
    /// Hides the difference between UI and plain transforms. When a RectTransform exists it is
    /// used, so position means anchoredPosition3D. With no transform, reads return defaults, writes
    /// do nothing and tween methods return null.
    /// </summary>
    public class TransformHelper
    {
        public Transform Transform { get; private set; }
        public RectTransform RectTransform { get; private set; }

        /// <summary>
        /// A null argument leaves both properties null instead of throwing.
        /// </summary>
        public TransformHelper(GameObject gameObject)
        {
            if (gameObject == null)
                return;

            Transform = gameObject.transform;
            Init();
        }

        public TransformHelper(Transform transform)
        {
            if (transform == null)
                return;

            Transform = transform;
            Init();
        }

        private void Init()
        {
            // RectTransform derives from Transform, so this finds the transform itself when it is
            // a RectTransform, and null otherwise.
            RectTransform = Transform.GetComponent<RectTransform>();
        }

        public Vector3 LocalPosition
        {
            // Falls back to Vector3.zero when there is no transform. A missing MoveTarget
            // therefore behaves as a target at the origin.
            get { return RectTransform != null ? RectTransform.anchoredPosition3D : Transform != null ? Transform.localPosition : Vector3.zero; }
            set 
            { 
                if (RectTransform != null)
                    RectTransform.anchoredPosition3D = value;
                else if (Transform != null)
                    Transform.localPosition = value;
            }
        }

        public Vector3 LocalRotation
        {
            // eulerAngles normalises angles into 0 to 360. For example, a rotation set to -90 on
            // an axis reads back as 270.
            get { return RectTransform != null ? RectTransform.localRotation.eulerAngles : Transform != null ? Transform.localRotation.eulerAngles : Vector3.zero; }
            set 
            {
                if (RectTransform != null)
                    RectTransform.localRotation = Quaternion.Euler(value);
                else if (Transform != null)
                    Transform.localRotation = Quaternion.Euler(value);
            }
        }

        public Vector3 LocalScale
        {
            // The no-transform default is Vector3.one rather than zero.
            get { return RectTransform != null ? RectTransform.localScale : Transform != null ? Transform.localScale : Vector3.one; }
            set 
            {
                if (RectTransform != null)
                    RectTransform.localScale = value;
                else if (Transform != null)
                    Transform.localScale = value;
            }
        }

        /// <summary>
        /// Only the RectTransform path uses the world-space options. A plain Transform always moves
        /// to the given local position.
        /// </summary>
        public Tweener DoLocalMove(Vector3 position, float duration, bool moveInWorldSpace = false, TransformHelper targetTransform = null)
        {
            if (RectTransform != null)
                return RectTransform.DOAnchorPos3D(CalculateMoveToPosition(position, moveInWorldSpace, targetTransform), duration);
            if (Transform != null)
                return Transform.DOLocalMove(position, duration);
            return null;
        }

        public Tweener DoLocalRotate(Vector3 rotation, float duration)
        {
            if (RectTransform != null)
                return RectTransform.DOLocalRotate(rotation, duration);
            if (Transform != null)
                return Transform.DOLocalRotate(rotation, duration);
            return null;
        }

        public Tweener DoScale(Vector3 scale, float duration)
        {
            if (RectTransform != null)
                return RectTransform.DOScale(scale, duration);
            if (Transform != null)
                return Transform.DOScale(scale, duration);
            return null;
        }

        /// <summary>
        /// In world-space mode with a RectTransform target, computes a 2D anchored position from
        /// the target's on-screen rectangle. In every other case it returns position unchanged.
        /// </summary>
        private Vector3 CalculateMoveToPosition(Vector3 position, bool moveInWorldSpace, TransformHelper targetTransform)
        {
            if (moveInWorldSpace && targetTransform != null)
            {
                if (targetTransform.RectTransform != null)
                {
                    // Uses the RootUI singleton's canvas when one exists, otherwise looks up a
                    // GameObject named RootUI.
                    var canvas = RootUI.Exists ? RootUI.Instance.Canvas : GameObject.Find("RootUI").GetComponent<Canvas>();

                    if (RectTransform.parent is RectTransform)
                    {
                        // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so
                        // index 2 is the parent's top-right corner and index 0 is the bottom-left.
                        var corners = new Vector3[4];
                        (RectTransform.parent as RectTransform).GetWorldCorners(corners);

                        // A zero x or y in the parent's top-right corner would divide by zero
                        // below, so that case falls through to the unchanged position.
                        if (canvas != null && corners[2].x != 0 && corners[2].y != 0)
                        {
                            var parentRect = targetTransform.RectTransform;
                            var childCorners = new Vector3[4];
                            parentRect.GetWorldCorners(childCorners);
                            var screenRect = canvas.pixelRect;
                            var cornerSize = new Vector2(corners[2].x, corners[2].y);
                            // Half the canvas pixel size, converted into canvas units by dividing
                            // by scaleFactor. For example, 1920x1080 at scale 1 gives (960, 540).
                            var screenSize = new Vector2(screenRect.width / canvas.scaleFactor * 0.5f, screenRect.height / canvas.scaleFactor * 0.5f);
                            // The target's bottom-left world corner as a fraction of the parent's
                            // top-right corner, scaled by that half size. For example, a corner at
                            // (480, 270) with a parent corner at (1920, 1080) gives (240, 135).
                            var percent = new Vector2(childCorners[0].x / cornerSize.x * screenSize.x, childCorners[0].y / cornerSize.y * screenSize.y);
                            // Subtracts the target rect's offset from its pivot. For example, a
                            // 100x100 rect with a centred pivot has x and y of -50, turning (240,
                            // 135) into (290, 185).
                            var localSpaceOffset = new Vector2(percent.x - parentRect.rect.x, percent.y - parentRect.rect.y);
                            // z is always 0 in this result, whatever the passed position held.
                            return new Vector3(localSpaceOffset.x, localSpaceOffset.y);
                        }    
                    }
                }
            }
            return position;
        }
    }
}
