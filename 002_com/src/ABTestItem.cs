/*
 * Shows one A/B test's id and a dropdown of its variant ids, and turns the chosen variant into a
 * user allocation; Setup must run before ToAllocation or SelectedVariant.
 */
using System.Collections.Generic;
using com.torvinex.cms.model;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class ABTestItem : MonoBehaviour
{
    [SerializeField] private Text testName;
    [SerializeField] private Dropdown variantDropdown;

    private ABTest abTest;

    public void Setup(ABTest abTest)
    {
        this.abTest = abTest;
        testName.text = abTest.id;

        PopulateVariantDropdowns();
    }

    private void PopulateVariantDropdowns()
    {
        // A fresh list drops the options left by any earlier Setup call.
        variantDropdown.options = new List<Dropdown.OptionData>();

        foreach (var variant in abTest.variants)
        {
            variantDropdown.options.Add(new Dropdown.OptionData{image = null, text = variant.id});
        }   

        variantDropdown.value = 0;
    }

    public ABTestUserAllocation ToAllocation()
    {
        var allocation = new ABTestUserAllocation();
        allocation.abTestId = abTest.id;
        allocation.variantId = SelectedVariant();

        return allocation;
    }

    public string SelectedVariant()
    {
        // The option text is the variant id; with zero variants the list is empty and this index
        // throws.
        return variantDropdown.options[variantDropdown.value].text;
    }
}
