using com.torvinex.unityui;
using UnityEngine;

/// <summary>
/// The root UI's dialogs with the dim background shown behind them. A screen that draws its own
/// background retains BackgroundLocker to hide this one.
/// </summary>
public class OrcaUiDialogs : SAUIDialogs
{
    [SerializeField] private GameObject background;

    private readonly SALocker backgroundLocker = new SALocker();

    public SALocker BackgroundLocker
    {
        get { return backgroundLocker; }
    }

    private void Awake()
    {
        backgroundLocker.Changed += locked => OnChanged();
        OnChanged();
    }

    protected override void OnChanged()
    {
        if (background)
        {
            background.SetActive(HasDialog && !backgroundLocker.IsLocked);
        }
    }

    /// <summary>
    /// The background's click target: the top dialog decides whether a tap there closes it.
    /// </summary>
    public void BackgroundClicked()
    {
        OrcaDialog dialog = Top as OrcaDialog;
        if (dialog)
        {
            dialog.CloseFromBackground();
        }
    }
}
