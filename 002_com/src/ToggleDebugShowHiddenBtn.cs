/*
 * Debug-only button that flips the global DeviceSettings.ShowHiddenContent flag and raises Changed
 * so listeners can react. It colours toggleImg green when the flag is on and gray when off.
 * Outside debug mode it deactivates itself in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ToggleDebugShowHiddenBtn : MonoBehaviour
{
    [SerializeField] private OrcaButton btn;
    [SerializeField] private Image toggleImg;

    public event Action Changed;

    void Awake()
    {
        if (!DeviceSettings.DebugMode)
        {
            gameObject.SetActive(false);
        }
    }

    void Start()
    {
        UpdateText();
    }

    public void ToggleDebug()
    {    
        DeviceSettings.ShowHiddenContent = !DeviceSettings.ShowHiddenContent;
        UpdateText();

        if (Changed != null)
        {
            Changed();
        }
    }

    private void UpdateText()
    {
        if (toggleImg)
        {
            toggleImg.color = DeviceSettings.ShowHiddenContent ? new Color(.3f, .7f, .3f) : Color.gray;
        }
    }
}
