using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A symbol containing resource info.
/// </summary>
public class ResourceSymbol : MonoBehaviour 
{
      #region Public Members
      
      /// <summary>
      /// The image symbol.
      /// </summary>

      public Image icon;

      /// <summary>
      /// The description text.
      /// </summary>
      public Text description;

      /// <summary>
      /// Quantity text.
      /// </summary>
      public Text quantity;

      /// <summary>
      /// Increase amount.
      /// </summary>
      public Text increase;
      #endregion

      #region Public Methods

      /// <summary>
      /// Populate the symbol.
      /// </summary>
      public void Populate(Sprite icon, string description, int quantity, int increaseAmount)
      {
            this.icon.sprite = icon;
            this.description.text = description;
            this.quantity.text = StringUtils.AddCommasToInt(quantity);
            // Zero counts as non-negative and shows as "+0"; negative amounts keep their own minus
            // sign from the formatter.
            if(increaseAmount >= 0)
            {
                  this.increase.text = "+" + StringUtils.AddCommasToInt(increaseAmount);
            }
            else
            {
                  this.increase.text = string.Empty + StringUtils.AddCommasToInt(increaseAmount);
            }
      }

      /// <summary>
      /// Add increases from starting quantity to finish.
      /// </summary>
      public void AddAnimationIncreaseData(int startingQuantity, int finishQuantity)
      {
            // Reuses an existing increase-animation component on the quantity text, so calling
            // this repeatedly never stacks duplicates.
            OrcaAnimTextIncreaseData incData = this.quantity.gameObject.GetComponent<OrcaAnimTextIncreaseData>();
            if(incData == null)
                  incData = this.quantity.gameObject.AddComponent<OrcaAnimTextIncreaseData>();
            incData.StartingAmount = startingQuantity;
            incData.FinishAmount = finishQuantity;
            // The animated count is formatted with commas, matching the static text set in
            // Populate.
            incData.AddCommas = true;

      }
      #endregion

}
