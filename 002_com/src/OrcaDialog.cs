using com.torvinex.unityui;

/// <summary>
/// Base of the game's dialogs. Closing runs OnCloseStart, plays the Outro when there is one, then
/// runs OnCloseComplete and closes the dialog.
/// </summary>
public abstract class OrcaDialog : SABaseDialog
{
    public UIAnimSequence Outro;

    private bool closing;

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    public virtual void OnCloseStart()
    {
    }

    public virtual void OnCloseComplete()
    {
    }

    /// <summary>
    /// The close button's handler.
    /// </summary>
    protected virtual void CloseClicked()
    {
        Close();
    }

    /// <summary>
    /// A tap on the dim background behind the dialog.
    /// </summary>
    public virtual void CloseFromBackground()
    {
        Close();
    }

    public override void Close()
    {
        if (closing)
        {
            return;
        }
        closing = true;
        OnCloseStart();
        if (Outro != null && Outro.OnTriggerSequence() != null)
        {
            Outro.Events.OnSequenceComplete.AddListener(CloseImmediate);
        }
        else
        {
            CloseImmediate();
        }
    }

    public override void CloseImmediate()
    {
        if (IsClosed)
        {
            return;
        }
        if (!closing)
        {
            closing = true;
            OnCloseStart();
        }
        OnCloseComplete();
        base.CloseImmediate();
    }
}
