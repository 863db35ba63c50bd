/*
 * xUnit tests that drive the UI through a simulated engine: the constructor resets the engine,
 * each test advances time with RunFrame or RunSeconds, and then checks the outcome. Between them
 * they check that a dialog opens and closes, that a transition locks interaction until released,
 * and that an animation sequence keeps time even when the game runs slowed.
 */
using com.torvinex.unityui;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class UiTests
{
    private class Page : TabBase { }

    public UiTests()
    {
        // xUnit builds a new instance for every test, so each test starts from a fresh engine
        // state.
        Engine.Reset();
    }

    /// <summary>
    /// Runs whole frames while accumulated time is below the target, so the count rounds up: a
    /// half-second target yields ceil(0.5 / FrameStep) frames.
    /// </summary>
    private static void RunSeconds(float seconds)
    {
        for (float t = 0f; t < seconds; t += Engine.FrameStep)
        {
            Engine.RunFrame();
        }
    }

    [Fact]
    public void RootUIOpensADialogFromItsViewAndClosingRemovesIt()
    {
        var dialog = GenericDialog.Show("Title", "Body");

        Assert.Same(RootUI.Instance.Dialogs.Top, dialog);
        Assert.Equal("Body", dialog.Text.text);
        Assert.True(dialog.transform.IsChildOf(RootUI.Instance.transform));

        SABaseDialog closed = null;
        dialog.Closed += d => closed = d;
        // Sends a pointer click straight to the dialog's child named Ok, which has to exist under
        // the dialog.
        ExecuteEvents.Execute(dialog.transform.Find("Ok").gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        Engine.RunFrame();

        Assert.Same(dialog, closed);
        Assert.False(RootUI.Instance.Dialogs.HasDialog);
        // A destroyed Unity object converts to false, so this checks that the dialog object was
        // destroyed, not just hidden.
        Assert.False((bool) dialog);
    }

    [Fact]
    public void TransitionLockShowsFastForwardsAndReleases()
    {
        var transitions = RootUI.Instance.Transitions;

        var held = transitions.Show();
        Assert.True(held.FadingIn);
        Assert.True(RootUI.Instance.InteractionLocked);

        // FastForward is expected to reach FadedIn at once, with no frames run in between.
        held.FastForward();
        Assert.Equal(SAUITranstionState.FadedIn, transitions.State);

        held.Release();
        Engine.RunFrame();
        Assert.True(transitions.FadedOut);
        Assert.False(RootUI.Instance.InteractionLocked);
        Assert.Equal(0, RootUI.Instance.TransitionLayer.childCount);
    }

    [Fact]
    public void AnimationSequenceRunsItsStepsToTheEndAsFramesPass()
    {
        var panel = new GameObject("Panel");
        // Inactive at first so that activating it later starts the sequence.
        panel.SetActive(false);
        var group = panel.AddComponent<CanvasGroup>();
        var sequence = panel.AddComponent<UIAnimSequence>();
        sequence.Steps.Add(new UIAnimSequenceStep { TargetObject = panel, SequenceType = UIAnimSequenceStep.SequenceTypes.Fade, Alpha = 0f, Duration = 0.5f });
        sequence.Steps.Add(new UIAnimSequenceStep { TargetObject = panel, SequenceType = UIAnimSequenceStep.SequenceTypes.Scale, MotionType = UIAnimSequenceStep.MotionTypes.OutOrTo, Scale = new Vector3(2f, 2f, 2f), Duration = 0.5f });
        var completed = false;
        sequence.Events.OnSequenceComplete.AddListener(() => completed = true);

        panel.SetActive(true);
        RunSeconds(0.5f);
        Assert.Equal(1f, group.alpha, 3);
        Assert.True(panel.transform.localScale.x < 2f);
        Assert.False(completed);

        // The extra tenth of a second leaves slack for frame rounding on the second half-second
        // step.
        RunSeconds(0.6f);
        Assert.True(completed);
        Assert.Equal(new Vector3(2f, 2f, 2f), panel.transform.localScale);
    }

    [Fact]
    public void AnimationSequenceRunsAtFullSpeedWhileTheGameIsSlowed()
    {
        var panel = new GameObject("Panel");
        panel.SetActive(false);
        panel.AddComponent<CanvasGroup>();
        var sequence = panel.AddComponent<UIAnimSequence>();
        sequence.Steps.Add(new UIAnimSequenceStep { TargetObject = panel, SequenceType = UIAnimSequenceStep.SequenceTypes.Fade, Alpha = 0f, Duration = 0.5f });
        var completed = false;
        sequence.Events.OnSequenceComplete.AddListener(() => completed = true);

        // The race tutorial slows the game while it shows its hints.
        Time.timeScale = 0.01f;
        try
        {
            panel.SetActive(true);
            RunSeconds(0.6f);
        }
        finally
        {
            Time.timeScale = 1f;
        }

        // Completion after 0.6 s of frames at a timescale of 0.01 means the sequence ran on
        // unscaled time.
        Assert.True(completed);
    }
}
