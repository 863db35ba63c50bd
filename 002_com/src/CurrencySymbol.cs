using UnityEngine;
using UnityEngine.UI;
using com.torvinex.orca.config;

/// <summary>
/// An amount of one currency: its icon and its figure. SetValue shows a figure at once,
/// ChangeValue counts the figure over to a new one; a symbol that can't be afforded shows its
/// figure in CantAffordColor.
/// </summary>
public class CurrencySymbol : MonoBehaviour
{
	public ResourceUtils.UiResourceType ResourceType = ResourceUtils.UiResourceType.soft;

	public OrcaTextSymbol Amount;
	public Image Icon;

	public Color CantAffordColor = Color.red;
	public float CountDuration = 0.5f;

	private bool canAfford = true;
	private Color? affordColor;

	private float shown;
	private int target;
	private float countSpeed;

	public bool CanAfford
	{
		get { return canAfford; }
		set
		{
			canAfford = value;
			if (Amount != null)
			{
				if (affordColor == null)
				{
					affordColor = Amount.color;
				}
				Amount.color = canAfford ? affordColor.Value : CantAffordColor;
			}
		}
	}

	/// <summary>
	/// Shows the icon of ResourceType and the quantity.
	/// </summary>
	public void Populate(int quantity)
	{
		SetIcon(ResourceUtils.GetResourceTemplate(ResourceType));
		SetValue(quantity);
	}

	public void SetValue(int quantity)
	{
		target = quantity;
		shown = quantity;
		ShowAmount(quantity);
	}

	/// <summary>
	/// Shows a resource of any currency: its icon and its amount.
	/// </summary>
	public void SetValue(Resource resource)
	{
		if (resource == null)
		{
			return;
		}
		ResourceType = ResourceUtils.FromTemplateId(resource.type);
		SetIcon(ResourceUtils.GetResourceTemplate(resource.type));
		SetValue(resource.amount);
	}

	/// <summary>
	/// Counts the figure from the one shown to quantity over CountDuration seconds.
	/// </summary>
	public void ChangeValue(int quantity)
	{
		if (quantity == target)
		{
			return;
		}
		target = quantity;
		countSpeed = CountDuration > 0f ? Mathf.Abs(target - shown) / CountDuration : float.MaxValue;
	}

	private void Update()
	{
		if (shown != target)
		{
			shown = Mathf.MoveTowards(shown, target, countSpeed * Time.deltaTime);
			ShowAmount(Mathf.RoundToInt(shown));
		}
	}

	private void SetIcon(ResourceTemplate template)
	{
		if (Icon != null && template != null)
		{
			Icon.SetIconAsset(template.icon);
		}
	}

	private void ShowAmount(int quantity)
	{
		if (Amount != null)
		{
			Amount.text = StringUtils.AddCommasToInt(quantity);
		}
	}
}
