/*
 * Shows a floating name tag and character icon over one kart, following that kart's view transform
 * on screen. Each frame it chooses which of two child objects, Near or Far, is visible from how
 * far this kart's total travelled distance is ahead of the player's. Init must run before
 * LateUpdate can do any work, since kart and playerKart stay null until then. On the player's own
 * tag, Far is hidden and Near shows only during the photo finish state.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompetitorNameIndicator : WorldTrackingUI
{
    public OrcaTextSymbol NameLabel;
    public Image[] Icons;
    public GameObject Near;
    public GameObject Far;

    /// <summary>
    /// Thresholds on the distance difference, tested in ascending order in LateUpdate: below
    /// CloseCull both objects hide, below ShowNear Near shows, below ShowFar Far shows, and past
    /// ShowFar neither shows. For example, with 0, 20 and 80, a kart 50 ahead shows Far.
    /// </summary>
    public float CloseCull;
    public float ShowNear;
    public float ShowFar;

    private KartEntity kart;
    private KartEntity playerKart;

    public override void Track(Transform worldTransform, Vector2 screenOffset, bool trackRotation = false)
    {
        base.Track(worldTransform, screenOffset, trackRotation);
    }

    public void Init(KartView kartView, KartEntity playerKart)
    {
        Track(kartView.transform, Vector2.zero);
        kart = kartView.Kart;
        this.playerKart = playerKart;

        if (NameLabel != null && kart.Owner != null)
        {
            NameLabel.text = kart.Owner.Name;
        }

        if (Icons != null && Icons.Length > 0)
        {
            if (kart.Owner != null && kart.Owner.Character != null)
            {
                // One sprite load is shared by every icon image, and null entries in Icons are
                // skipped.
                var sprite = AssetLoader.GetInstance().Load<Sprite>(kart.Owner.Character.icon);
                foreach (var i in Icons)
                {
                    if (i)
                    {
                        i.sprite = sprite;
                    }
                }
            }
        }
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();

        // NameLabel only gates this block; the visibility work acts on Near and Far.
        if (NameLabel && kart != null && playerKart != null)
        {
            if (kart == playerKart)
            {
                Far.SetActive(false);
                Near.SetActive(kart.World.State == KartWorldState.PhotoFinish);
            }
            else
            {
                // The difference is negative when this kart is behind the player, so with a
                // CloseCull of zero or more, any kart behind lands in the first branch and is
                // hidden.
                var diff = kart.GetTotalTravelled() - playerKart.GetTotalTravelled();

                if (diff < CloseCull)
                {
                    Far.SetActive(false);
                    Near.SetActive(false);
                }
                else if (diff < ShowNear)
                {
                    Near.SetActive(true);
                    Far.SetActive(false);
                }
                else if (diff < ShowFar)
                {
                    Near.SetActive(false);
                    Far.SetActive(true);
                }
                else
                {
                    Near.SetActive(false);
                    Far.SetActive(false);
                }
            }
        }
    }
}
