/*
 * Hides every object in toToggle while any dialog is open and shows them again when the last one
 * closes, driven by dialog events plus a state check on start and on each enable.
 */
using com.torvinex.unityui;
using UnityEngine;

public class DialogToggler : MonoBehaviour
{
    [SerializeField] private GameObject[] toToggle;

    void Start()
    {
        RootUI.Instance.Dialogs.DialogOpened += OnDialogOpened;
        RootUI.Instance.Dialogs.LastDialogClosed += OnLastDialogClosed;
        Check();
    }

    void OnEnable()
    {
        // Resyncs with the current dialog state whenever the object is re-enabled.
        Check();
    }
    
    void Check()
    {
        Show(!RootUI.Instance.Dialogs.HasDialog);
    }

    void OnDestroy()
    {
        RootUI.Instance.Dialogs.DialogOpened -= OnDialogOpened;
        RootUI.Instance.Dialogs.LastDialogClosed -= OnLastDialogClosed;
    }

    private void OnDialogOpened(SABaseDialog dlg)
    {
        Show(false);
    }

    private void OnLastDialogClosed()
    {
        Show(true);
    }

    private void Show(bool show)
    {
        foreach (GameObject go in toToggle)
        {
            go.SetActive(show);
        }
    }
}
