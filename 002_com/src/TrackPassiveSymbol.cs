/*
 * Shows a track's passive icon, or hides itself when there is no passive, no Icon target or the
 * sprite fails to load.
 */
using com.torvinex.orca.config;
using UnityEngine;
using UnityEngine.UI;

public class TrackPassiveSymbol : MonoBehaviour
{
      [SerializeField]
      private Image Icon;

      public void Populate(TrackTemplate track)
      {
            var trackPassive = track.trackPassive;
            if (trackPassive != null && Icon != null)
            {
                  var sprite = AssetLoader.GetInstance().Load(trackPassive.icon) as Sprite;

                  if(sprite != null)
                  {
                        Icon.sprite = sprite;
                        this.gameObject.SetActive(true);
                        return;
                  }
            }
            
            // Reached on every failure path, so a reused symbol never keeps a stale icon.
            this.gameObject.SetActive(false);

      }
}
