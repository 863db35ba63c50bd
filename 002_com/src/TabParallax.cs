/*
 * Moves a background image sideways as the TabScroller scrolls and sets its material's brightness
 * and spread by how far it sits from centre. It also polls the garage level each frame and, when
 * that changes, shows the current arena's image.
 */
using UnityEngine;
using UnityEngine.UI;
using com.torvinex.orca.config;

public class TabParallax : MonoBehaviour
{
    [SerializeField] private RawImage target;
    [SerializeField] private TabScroller tabScroller;

    [SerializeField] private float minX;
    [SerializeField] private float maxX;

    private float xDistance = 0f;
    private Material targetMat; 

    void Awake()
    {
        tabScroller.OnScrollAction += OnScrollAction;
        xDistance = maxX - minX;
    }

    void OnScrollAction(float f)
    {
        // Moves opposite to the scroll: f = 0 puts the image at maxX and f = 1 at minX.
        target.rectTransform.anchoredPosition = new Vector2(minX + (xDistance * (1f - f)), target.rectTransform.anchoredPosition.y);
        UpdateMaterial();
    }

    void UpdateMaterial()
    {
        if (targetMat == null && target != null)
        {
            // Read once and cached, so later material changes on the image are not picked up here.
            targetMat = target.material;
        }
        if (targetMat != null)
        {
            var distance = Mathf.Abs(target.rectTransform.anchoredPosition.x);

            if (distance < 25f)
            {
                // In the middle
                targetMat.SetFloat("Brightness", 1f);
                targetMat.SetFloat("Spread", 0f);
            }
            else
            {
                distance -= 25f;

                // Both values are measured past the 25-unit dead zone, e.g. x = 30 gives distance
                // 5, brightness 0.8 and spread 1, and brightness bottoms out at 0.5 from x = 37.5.
                var bright = 1f - (distance / 25f);
                if (bright < 0.5f)
                {
                    bright = 0.5f;
                }

                var spread = 0f + (distance / 5f);
                if (spread >= 3f)
                {
                    spread = 3f;
                }

                targetMat.SetFloat("Brightness", bright);
                targetMat.SetFloat("Spread", spread);
            }
        }
    }

    private int currentLevel;
    private ArenaTemplate currentArena;

    void Update()
    {
        if (Session.HasProfile)
        {
            int level = Session.Instance.Profile.GarageLevel.GetGarageLevel();
            // currentLevel starts at 0, so any nonzero level triggers a first Refresh.
            if (level != currentLevel)
            {
                Refresh();
                currentLevel = level;
            }
        }
    }

    void Refresh()
    {
        if (Session.HasProfile)
        {
            ArenaTemplate arena = Session.Instance.Profile.Arena.GetCurrentArena();
            // The image is only replaced when the arena differs from the one last shown.
            if (arena != null && arena != currentArena)
            {
                currentArena = arena;

                if (target != null)
                {
                    UiUtils.SetIconAsset(target, arena.uiImage);
                }
            }
        }
    }

}
