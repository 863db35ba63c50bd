using System.Collections.Generic;
using System.Linq;
using com.torvinex.orca.config;
using UnityEngine;

/// <summary>
/// Shop tab: one entry for each shop item that the player's arena offers, made from the item's
/// own list prefab and ordered by sortOrder; a click on an entry opens the item's dialog.
/// </summary>
public class ShopTab : TabBase
{
	public Transform GridContainer;

	private void Awake()
	{
		Repopulate();
	}

	private void Repopulate()
	{
		GameObjectUtils.DestroyChildren(GridContainer.gameObject, false);
		List<ShopItem> items = ConfigExtensions.GetShopItemsForCurrentArena().ToList();
		items.Sort((a, b) => a.sortOrder - b.sortOrder);
		foreach (ShopItem item in items)
		{
			GameObject prefab = item.uiListPrefab != null ? AssetLoader.GetInstance().Load<GameObject>(item.uiListPrefab) : null;
			if (prefab == null)
			{
				Logger.WarnCh(LogChannels.UI, "No list prefab for shop item " + item.id);
				continue;
			}
			GameObject entry = AssetLoader.Instantiate<GameObject>(prefab);
			entry.transform.SetParentLocal(GridContainer);
			ShopItemSymbol symbol = entry.GetComponent<ShopItemSymbol>();
			if (symbol != null)
			{
				symbol.Populate(item);
			}
		}
	}
}
