/*
 * Shows one shop item: title and description from its gacha box, if any, and a marker object while
 * the item is time-locked yet available. The marker is refreshed every frame, on click and after
 * the item's dialog closes.
 */
using com.torvinex.orca.config;
using System;

using UnityEngine;

using UnityEngine.UI;

public class ShopItemSymbol : MonoBehaviour
{
      private ShopItem shopItem;

      public OrcaTextSymbol Title;
      
      public OrcaTextSymbol Description;

      public GameObject Rooster;

      public void Populate(ShopItem item)
      {
            // Populate must run before Update, since Refresh reads shopItem.id every frame.
            this.shopItem = item;
            var box = item.gachaBox;

            if(box != null)
            {
                  PopulateGachaBox(box);
            }
            Refresh();
      }

      private void PopulateGachaBox(GachaBoxTemplate box)
      {
            if (Title != null)
                  Title.text = Lang.Tran(box.name).ToUpper();

            if (Description != null)
                  Description.text = Lang.Tran(box.desc).ToUpper();
      }

      private void Update()
      {
            Refresh();
      }

      private void Refresh()
      {
            // Shown only when both tracker checks hold, with availability tested at server time in
            // milliseconds.
            GameObjectUtils.SetActiveIfExists(Rooster, Session.Instance.Profile.ShopItemTracker.IsItemTimeLocked(shopItem.id) && Session.Instance.Profile.ShopItemTracker.IsItemAvailable(shopItem.id, ServerTime.NowMs));
      }

      public void ClickShopItem()
      {
            Refresh();
            if(this.shopItem.uiDialogPrefab != null)
            {
                  var dialog = RootUI.Instance.AddDialogAsset<ShopItemDialog>(shopItem.uiDialogPrefab);
                  if(dialog != null)
                  {
                        // Refreshes again when the dialog closes, since buying may change the
                        // item's lock or availability.
                        dialog.Closed += d => Refresh();
                        dialog.Init(this.shopItem);
                  }
            }
      }

}
