/*
 * Lets a developer choose A/B test variants by hand. Start fetches the tests in a coroutine and
 * keeps only the running ones. If none remain, the dialog closes and OnComplete fires at once.
 * Otherwise it builds one ABTestItem per test and hides the loading indicator. Update enables the
 * override button only while every item has a variant selected. Both PickAny and
 * OverrideAllocation close the dialog and invoke OnComplete, and OverrideAllocation first queues
 * an allocation command.
 */
using System;
using System.Collections;
using System.Linq;
using com.torvinex.unityui;
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.cms.model;
using UnityEngine.UI;

public class PickABsDialog : SABaseDialog
{
    [SerializeField] private GameObject loading;
    [SerializeField] private GameObject abTestsPanel;
    [SerializeField] private ABTestItem abTestItemPrefab;
    [SerializeField] private Button overrideButton;

    private ABTest[] abTests = new ABTest[0];
    private List<ABTestItem> items = new List<ABTestItem>();

    private Action OnComplete;
    
    public static PickABsDialog Show(Action OnComplete)
    {
        var prefab = Resources.Load("ui/login/PickABsDialog") as GameObject;
        var dialog = prefab.GetComponent<PickABsDialog>();
        var screen = RootUI.Instance.AddDialogPrefab(dialog);

        // Start runs on a later frame, so the callback set here is in place before the fetch can
        // finish.
        screen.OnComplete = OnComplete;
        return screen;
    }
    
    public void Start()
    {
        StartCoroutine(FetchABTests());
    }

    private IEnumerator FetchABTests()
    {
        loading.SetActive(true);
        
        GetAbTestsCommand cmd = new GetAbTestsCommand();
        // Waits until the command's call is no longer pending or sent.
        yield return Session.Instance.Comms.CmsService.ExecuteCoroutine(cmd);
        abTests = cmd.response.abTests.Where(test => test.state == ABTestState.ABTestRunning).ToArray();

        if (abTests.Length == 0)
        {
            Logger.DebugCh("cms", "No ab tests running - nothing that can be overriden");

            Close();
            OnComplete();
        }
        else
        {
            PopulateABTests();
            
            loading.SetActive(false);
        }
    }

    /// <summary>
    /// Recomputes the button state every frame and writes enabled only when it changes. An empty
    /// item list keeps the button disabled.
    /// </summary>
    private void Update()
    {
        var enableOverrideButton = true;
        if (items.Count == 0)
        {
            enableOverrideButton = false;
        }
        else
        {
            foreach (ABTestItem item in items)
            {
                if (string.IsNullOrEmpty(item.SelectedVariant()))
                {
                    enableOverrideButton = false;
                    break;
                }
            }
        }

        if (overrideButton.enabled != enableOverrideButton)
        {
            overrideButton.enabled = enableOverrideButton;
        }
    }

    public void PickAny()
    {
        Close();
        OnComplete.Invoke();
    }

    public void OverrideAllocation()
    {
        var overriden = items.Select(item => item.ToAllocation()).ToArray();
        
        // The command is queued rather than awaited, so the dialog closes without waiting for the
        // allocation.
        Session.Instance.Comms.CmsService.Queue(new AllocateAbTestsCommand(overriden));

        Close();
        this.OnComplete.Invoke();
    }

    private void PopulateABTests()
    {
        // Clears the list and destroys the old rows so that items matches the rows built below.
        items.Clear();
        ABTestItem[] existingItems = abTestsPanel.gameObject.GetComponentsInChildren<ABTestItem>();
        foreach (ABTestItem existingItem in existingItems)
        {
            Destroy(existingItem.gameObject);
        }

        foreach (ABTest test in abTests)
        {
            ABTestItem item = Instantiate(abTestItemPrefab);
            item.transform.SetParent(abTestsPanel.transform, false);

            item.Setup(test);
            items.Add(item);
        }
    }
}
