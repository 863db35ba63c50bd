/*
 * Opens the settings dialog when the top bar's settings control is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using com.torvinex.orca.config;

public class TopBarSymbol : MonoBehaviour
{
    public void OnClickSettings()
    {
        SettingsDialog.Show();
    }
}
