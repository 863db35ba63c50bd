/*
 * Runs the developer login dialog. Show loads it from Resources and adds it to the root UI, and
 * Setup must run before anything else because every handler uses the stored LoginManager and
 * callback. Setup fills the environment dropdown, which also fills the host, port and SSL fields.
 * It rebuilds the quick-login list and the language dropdown, then shows either the offline panel
 * or the quick-login panel. The login buttons apply any new language choice, then pass the
 * callback, wrapped by the root UI transitions' ShowUntil, to one LoginManager entry point. The
 * CMS and A/B toggles flip DeviceSettings flags and rewrite their labels.
 */
using System;
using System.Collections.Generic;
using com.torvinex.unityui;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class DevLoginDialog : SABaseDialog
{
    [SerializeField] private GameObject NewLogin;
    [SerializeField] private GameObject OptionsPanel;
    [SerializeField] private InputField username;
    [SerializeField] private InputField hostname;
    [SerializeField] private InputField port;
    [SerializeField] private Toggle useSSL;
    [SerializeField] private Text status;
    [SerializeField] private Dropdown envDropdown;
    [SerializeField] private GameObject QuickLogin;
    [SerializeField] private QuickLoginPanel quickLoginPrefab;
    [SerializeField] private GameObject quickLoginsListPanel;
    [SerializeField] private ScrollRect quickLoginScroll;
    [SerializeField] private GameObject noQuickLogins;
    [SerializeField] private Text version;
    [SerializeField] private Text cms;
    [SerializeField] private Text ip;
    [SerializeField] private GameObject ABTestPicker;
    [SerializeField] private Text abLabel;
    [SerializeField] private Text abDescription;
    [SerializeField] private Text cmsDescription;
    [SerializeField] private Dropdown languageDropdown;
    [SerializeField] private GameObject PlayingOffline;
    /// <summary>
    /// Runs parallel to languageDropdown's options: entry i is the language id for option i. It
    /// stays null when there is no language dropdown, and CheckLanguage then does nothing.
    /// </summary>
    private List<string> languageOptions;

    private LoginManager loginManager;
    private Action<LoginResult> loginCallback;

    /// <summary>
    /// Returns null when the root UI adds no dialog, and Setup only runs on a dialog that was
    /// created.
    /// </summary>
    public static DevLoginDialog Show(LoginManager loginManager, Action<LoginResult> loginCallback)
    {
        var prefab = Resources.Load("ui/login/DevLoginDialog") as GameObject;

        var prefabComponent = prefab.GetComponent<DevLoginDialog>();

        var dialog = RootUI.Instance.AddDialogPrefab(prefabComponent);

        if (dialog != null)
        {
            dialog.Setup(loginManager, loginCallback);
            return dialog;
        }
        
        return null;
    }

    public void Setup(LoginManager loginManager, Action<LoginResult> loginCallback)
    {
        this.loginManager = loginManager;
        this.loginCallback = loginCallback;

        // The environment dropdown goes first because it fills the host, port and SSL fields and
        // picks a random username. The quick-login panels need loginCallback, which is already set
        // above.
        PopulateEnvironmentDropdown();

        PopulateQuickLogins();

        PopulateLanguageDropDown();

        // The offline-play flag decides which of the three panels opens first.
        if (DeviceSettings.OfflinePlay)
        {
            ShowOffline();
        }
        else
        {
            ShowQuickLogin();
        }

        RefreshCmsText();
        RefreshABsText();

        if (version != null)
        {
            version.text = "Version: 0.4.0.911";
        }

        if (ip != null)
        {
            // Shows the device IP from Network.player with a fixed port.
            ip.text = string.Format("Apelink: {0}:{1}", Network.player.ipAddress, 8080);
        }
    }

    public void Refresh()
    {
        PopulateQuickLogins();
    }

    public void ShowOptions()
    {
        OptionsPanel.SetActive(true);
    }

    public void HideOptions()
    {
        OptionsPanel.SetActive(false);
    }

    /// <summary>
    /// The A/B override wins over KeepMyCms: while it is on, the label reads SERVER CMS in red
    /// whatever KeepMyCms holds.
    /// </summary>
    public void RefreshCmsText()
    {
        if (cms != null)
        {
            if (DeviceSettings.OverrideABTests)
            {
                cms.text = "SERVER CMS";
                cms.color = Color.red;
                cmsDescription.text = "! Disabled: Override AB tests is enabled !";
            }
            else
            {
                cms.color = Color.black;
                if (DeviceSettings.KeepMyCms)
                {
                    cms.text = "MY CMS";
                    cmsDescription.text = "Use local CMS copy";
                }
                else
                {
                    cms.text = "SERVER CMS";
                    cmsDescription.text = "Download server CMS";
                }
            }
        }
    }
    
    public void RefreshABsText()
    {
        if (DeviceSettings.OverrideABTests)
        {
            abLabel.text = "OVERRIDE ABs";
            abDescription.text = "On login you manually select variant";
        }
        else
        {
            abLabel.text = "SERVER ABs";
            abDescription.text = "On login server selects variant";
        }
    }

    public void ToggleCms()
    {
        DeviceSettings.KeepMyCms = !DeviceSettings.KeepMyCms;
        RefreshCmsText();
    }

    /// <summary>
    /// The CMS label is refreshed too, since its text depends on the override flag.
    /// </summary>
    public void ToggleABs()
    {
        DeviceSettings.OverrideABTests = !DeviceSettings.OverrideABTests;
        RefreshABsText();
        RefreshCmsText();
    }

    /// <summary>
    /// QuickLogin, NewLogin and PlayingOffline are switched as a set by these three methods, so
    /// only one panel is active at a time.
    /// </summary>
    public void ShowQuickLogin()
    {
        QuickLogin.SetActive(true);
        NewLogin.SetActive(false);
        PlayingOffline.SetActive(false);
    }

    public void ShowNewLogin()
    {
        QuickLogin.SetActive(false);
        NewLogin.SetActive(true);
        PlayingOffline.SetActive(false);
    }

    public void ShowOffline()
    {
        QuickLogin.SetActive(false);
        NewLogin.SetActive(false);
        PlayingOffline.SetActive(true);
    }

    public void CancelNewLogin()
    {
        ShowQuickLogin();
    }

    /// <summary>
    /// Builds a QuickLogin from the selected environment and the typed username. It stores a custom
    /// LoginConfig only when the fields differ from that environment's defaults.
    /// </summary>
    public void AddNewLogin()
    {
        QuickLogin login = new QuickLogin();
        login.environment = SelectedEnvironment().environment;
        login.username = username.text;
        
        LoginConfig envConfig = loginManager.EnvironmentLogins[login.environment];

        // && binds tighter than ||, so any one of three tests makes it custom. Example: the
        // default is port 443 with SSL on, and the user types 8443. The login is then saved with
        // the typed host, port 8443 and SSL on.
        if (!string.IsNullOrEmpty(hostname.text) && hostname.text != envConfig.host ||
            !string.IsNullOrEmpty(port.text) && int.Parse(port.text) != envConfig.port ||
            useSSL.isOn != envConfig.useSsl)
        {
            login.customLogin = new LoginConfig();
            login.customLogin.port = int.Parse(port.text);
            login.customLogin.host = hostname.text;
            login.customLogin.useSsl = useSSL.isOn;
        }

        loginManager.AddLogin(login);
        PopulateQuickLogins();
        ShowQuickLogin();
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the old panels and their rebuilt
    /// replacements share the hierarchy for that frame.
    /// </summary>
    private void PopulateQuickLogins()
    {
        QuickLoginPanel[] existingLogins = quickLoginsListPanel.gameObject.GetComponentsInChildren<QuickLoginPanel>();
        foreach (QuickLoginPanel existingLogin in existingLogins)
        {
            Destroy(existingLogin.gameObject);
        }

        foreach (QuickLogin login in loginManager.QuickLogins)
        {
            QuickLoginPanel panel = Instantiate(quickLoginPrefab);
            // Passing false keeps the prefab's local layout values instead of its world position.
            panel.transform.SetParent(quickLoginsListPanel.transform, false);

            panel.Populate(loginManager, login, loginCallback);
        }

        // The empty-list message shows only when the manager holds no quick logins.
        noQuickLogins.SetActive(loginManager.QuickLogins.Length == 0);
    }

    /// <summary>
    /// count tracks each option's index. When a key equals the saved environment, that option is
    /// selected and the fields are filled. With no match, the dropdown value and the fields stay as
    /// they were.
    /// </summary>
    private void PopulateEnvironmentDropdown()
    {
        envDropdown.options = new List<Dropdown.OptionData>();

        var count = 0;
        foreach (var environmentLogin in loginManager.EnvironmentLogins)
        {
            envDropdown.options.Add(new Dropdown.OptionData
            {
                image = null,
                text = environmentLogin.Key,
            });
            
            if (environmentLogin.Key == EnvironmentPrefs.environment)
            {
                envDropdown.value = count;
                OnEnvChanged();
            }

            count++;
        }

        RandomName();
    }

    public void OnEnvChanged()
    {
        var selectedEnvironment = SelectedEnvironment();
        hostname.text = selectedEnvironment.host;
        port.text = selectedEnvironment.port.ToString();
        useSSL.isOn = selectedEnvironment.useSsl;
        envDropdown.RefreshShownValue();
    }

    /// <summary>
    /// Looks the config up by option text, so each option text must be a key of EnvironmentLogins,
    /// as PopulateEnvironmentDropdown makes it.
    /// </summary>
    public LoginConfig SelectedEnvironment()
    {
        return loginManager.EnvironmentLogins[envDropdown.options[envDropdown.value].text];
    }
    
    public void Wipe()
    {
        CheckLanguage();
        loginManager.NewInstall(RootUI.Instance.Transitions.ShowUntil(loginCallback));
    }

    /// <summary>
    /// Writes DeviceSettings.Language only when the chosen id differs from the current language.
    /// </summary>
    private void CheckLanguage()
    {
        if (languageDropdown != null && languageOptions != null)
        {
            if (!languageOptions[languageDropdown.value].Equals(Lang.CurrentLanguage))
            {
                DeviceSettings.Language = languageOptions[languageDropdown.value];
            }
        }
    }

    /// <summary>
    /// Auto, Offline, Mock, CleanMock and Wipe share one pattern: apply the language, then start a
    /// LoginManager flow with the wrapped callback.
    /// </summary>
    public void Auto()
    {
        CheckLanguage();
        loginManager.AutoLogin(RootUI.Instance.Transitions.ShowUntil(loginCallback));
    }

    public void Offline()
    {
        CheckLanguage();
        loginManager.OfflineMode(RootUI.Instance.Transitions.ShowUntil(loginCallback));
    }

    public void Mock()
    {
        CheckLanguage();
        loginManager.Mock(RootUI.Instance.Transitions.ShowUntil(loginCallback));
    }
    
    public void CleanMock()
    {
        CheckLanguage();
        // Clears the stored user profile before the mock login, so the mock starts from an empty
        // profile.
        UserProfile.Clean();
        loginManager.Mock(RootUI.Instance.Transitions.ShowUntil(loginCallback));
    }

    public void RandomName()
    {
        // Random.Range with ints excludes the upper bound, so the generator gets a value from 0 to
        // 99.
        username.text = NameGen.MakeName(Random.Range(0, 100));
    }

    private void PopulateLanguageDropDown()
    {
        if (languageDropdown == null)
        {
            return;
        }

        languageOptions = new List<string>();
        languageDropdown.options = new List<Dropdown.OptionData>();

        var count = 0;
        foreach (var dev_language in Config.LangConfig.languages)
        {
            languageOptions.Add(dev_language.id);

            languageDropdown.options.Add(new Dropdown.OptionData
            {
                image = null,
                text = dev_language.nativeName,
            });

            // Marks the option that matches the current language, and RefreshShownValue then
            // updates the visible caption.
            if (Lang.CurrentLanguage.Equals(dev_language.id))
            {
                languageDropdown.value = count;
            }

            count++;
        }
        
        languageDropdown.RefreshShownValue();
    }
    
    /// <summary>
    /// Unlike the other login buttons, the offline buttons skip CheckLanguage.
    /// </summary>
    public void OfflineContinue()
    {
        loginManager.AutoLogin(RootUI.Instance.Transitions.ShowUntil(loginCallback));
    }
    
    public void OfflineReconcile()
    {
        // Sets the last-connected time to Unix time 0 before the same auto login runs.
        DeviceSettings.LastConnected = DateUtils.UnixMsToDateTime(0);
        
        OfflineContinue();
    }

    /// <summary>
    /// Turns offline play off and clears the profile, then returns to the quick-login panel without
    /// logging in.
    /// </summary>
    public void OfflineWipe()
    {
        DeviceSettings.OfflinePlay = false;

        UserProfile.Clean();

        ShowQuickLogin();
    }
}
