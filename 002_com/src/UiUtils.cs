/*
 * UI helpers that turn config assets and rewards into images and text. Icon assets load
 * synchronously through AssetLoader. A Texture2D is wrapped in a new full-size, centre-pivot
 * Sprite, while a Sprite is used as is. SetIconReward and SetTextReward choose what to show using
 * the same order: gacha box, premium, soft, xp, honor, kart, character. Kart and character rewards
 * replace the Image with a RawImage drawn by a KartCharacterUIRenderer, set up later through a
 * coroutine on the Session.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using com.torvinex.orca.config;
using com.torvinex.assets;

public static class UiUtils
{
    public static readonly Color LightYellow = new Color(1f, 0.4f, .9f);
    public static readonly Color LightBlue = new Color(0.4f, 0.6f, 1f);
    public static readonly Color LightGreen = new Color(0.4f, 1f, 0.6f);

    /// <summary>
    /// Returns null for a null asset or one that loads as neither Texture2D nor Sprite. Every
    /// texture load creates a new Sprite object.
    /// </summary>
    public static Sprite GetSprite(UnityAsset iconAsset)
    {
        if (iconAsset != null)
        {
            UnityEngine.Object obj = AssetLoader.GetInstance().Load(iconAsset);
            Texture2D spriteTex = obj as Texture2D;
            if (spriteTex != null)
            {
                return Sprite.Create(spriteTex, new Rect(0, 0, spriteTex.width, spriteTex.height), new Vector2(0.5f, 0.5f));
            }
            else
            {
                Sprite sprite = obj as Sprite;
                if (sprite != null)
                {
                    return sprite;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Leaves the current sprite unchanged when the asset is null or loads as neither type.
    /// </summary>
    public static void SetIconAsset(this Image icon, UnityAsset iconAsset)
    {
        if (icon != null && iconAsset != null)
        {
            UnityEngine.Object obj = AssetLoader.GetInstance().Load(iconAsset);
            Texture2D spriteTex = obj as Texture2D;
            if (spriteTex != null)
            {
                icon.sprite = Sprite.Create(spriteTex, new Rect(0, 0, spriteTex.width, spriteTex.height), new Vector2(0.5f, 0.5f));
            }
            else
            {
                Sprite sprite = obj as Sprite;
                if (sprite != null)
                {
                    icon.sprite = sprite;
                }
            }
        }
    }

    public static void SetIconAsset(RawImage icon, UnityAsset iconAsset)
    {
        if (icon != null && iconAsset != null)
        {
            UnityEngine.Object obj = AssetLoader.GetInstance().Load(iconAsset);
            Texture2D spriteTex = obj as Texture2D;
            if (spriteTex != null)
            {
                // A whole texture uses the full 0–1 UV range.
                icon.uvRect = new Rect(0f, 0f, 1f, 1f);
                icon.texture = spriteTex;
            }
            else
            {
                Sprite sprite = obj as Sprite;
                if (sprite != null)
                {
                    icon.texture = sprite.texture;
                    Rect r = sprite.textureRect;
                    var height = sprite.texture.height;
                    var width = sprite.texture.width;
                    // A sprite from a larger texture shows only its own region, because
                    // textureRect is divided by the texture size. For example, a 128×64 rect at
                    // (128, 0) in a 512×256 texture gives uvRect (0.25, 0, 0.25, 0.25).
                    icon.uvRect = new Rect(r.x / width, r.y / height, r.width / width, r.height / height);
                }
            }
        }
    }

    /// <summary>
    /// A position counts as facing when it lies in front of the camera, that is, when the dot
    /// product of the camera's forward vector and the direction to the position is positive. With
    /// no Camera.current it reports true.
    /// </summary>
    public static bool FacingCamera(Vector3 position)
    {
        bool isFacing = true;

        if (Camera.current != null)
        {
            var dp = Vector3.Dot(Camera.current.transform.forward, (position - Camera.current.transform.position).normalized);
            isFacing = (dp > 0);
        }

        return isFacing;
    }

    /// <summary>
    /// Only the first matching branch is used, so a reward that carries both currency and a kart
    /// shows the currency icon.
    /// </summary>
    public static void SetIconReward(Image image, GenericRewardTemplate reward)
    {
        if (reward != null && image != null)
        {
            if (reward.gachaBox != null && reward.gachaBox.Length > 0)
            {
                SetIconAsset(image, reward.gachaBox[0].icon);
            }
            else if (reward.premium > 0)
            {
                SetIconAsset(image, Config.Shared.Settings.Currencies.premium.image);
            }
            else if (reward.soft > 0)
            {
                SetIconAsset(image, Config.Shared.Settings.Currencies.soft.image);
            }
            else if (reward.xp > 0)
            {
                SetIconAsset(image, Config.Shared.Settings.Currencies.xp.image);
            }
            else if (reward.honor > 0)
            {
                SetIconAsset(image, Config.Shared.Settings.Currencies.honor.image);
            }
            else if (reward.kart != null)
            {
                var go = image.gameObject;

                // Destroy only takes effect later in the frame, so SetKart waits for the end of
                // frame before adding a RawImage to the same GameObject. If no Session exists, the
                // Image is removed and nothing replaces it.
                MonoBehaviour.Destroy(image);

                if (Session.Exists)
                {
                    Session.Instance.StartCoroutine(SetKart(go, reward.kart, reward.character));
                }
            }
            else if (reward.character != null)
            {
                var go = image.gameObject;

                MonoBehaviour.Destroy(image);

                if (Session.Exists)
                {
                    Session.Instance.StartCoroutine(SetKart(go, reward.kart, reward.character));
                }
            }
        }
    }

    /// <summary>
    /// Does nothing if the GameObject was destroyed while waiting.
    /// </summary>
    static IEnumerator SetKart(GameObject obj, KartTemplate kart, CharacterTemplate character)
    {
        yield return new WaitForEndOfFrame();

        if (obj != null)
        {
            RawImage rawImage = obj.AddComponent<RawImage>();
            KartCharacterUIRenderer rend = obj.AddComponent<KartCharacterUIRenderer>();
            rend.LoadAsync = false;
            rend.IsAnimated = false;
            rend.SetDestination(rawImage);
            // The three trailing values depend on the reward: kart only gives 0, 0 and 1;
            // character only gives -60, 0.8 and 0.7; kart with character gives -60, 0 and 1.
            // Loading is synchronous and animation is off.
            rend.SetKart(kart, character, null, null, null, character == null ? 0 : -60, character == null || kart != null ? 0f : 0.8f, character == null || kart != null ? 1f : 0.7f);
        }
    }

    /// <summary>
    /// Uses the same branch order as SetIconReward. shortText only changes soft currency, which
    /// then uses the short key and the "x[amount]" pattern. Each currency call passes Lang.Tran a
    /// dictionary whose keys match the placeholders in its pattern string.
    /// </summary>
    public static void SetTextReward(OrcaTextSymbol text, GenericRewardTemplate reward, bool shortText = false)
    {
        if (reward != null && text != null)
        {
            if (reward.gachaBox != null && reward.gachaBox.Length > 0)
            {
                text.text = Lang.Tran(reward.gachaBox[0].name);
            }
            else if (reward.premium > 0)
            {
                text.text = Lang.Tran("generic-reward-currency", new System.Collections.Generic.Dictionary<string, string>
                        {
                            {"currency", Lang.Tran(Config.Shared.Settings.Currencies.premium.name)},
                            {"amount", StringUtils.AddCommasToInt(reward.premium)},
                        }, "[currency] x[amount]");
            }
            else if (reward.soft > 0)
            {
                if (shortText)
                {
                    text.text = Lang.Tran("generic-reward-currency-short", new System.Collections.Generic.Dictionary<string, string>
                            {
                                {"currency", Lang.Tran(Config.Shared.Settings.Currencies.soft.name)},
                                {"amount", StringUtils.AddCommasToInt(reward.soft)},
                            }, "x[amount]");
                }
                else
                {
                    text.text = Lang.Tran("generic-reward-currency", new System.Collections.Generic.Dictionary<string, string>
                            {
                                {"currency", Lang.Tran(Config.Shared.Settings.Currencies.soft.name)},
                                {"amount", StringUtils.AddCommasToInt(reward.soft)},
                            }, "[currency] x[amount]");
                }
            }
            else if (reward.xp > 0)
            {
                text.text = Lang.Tran("generic-reward-currency", new System.Collections.Generic.Dictionary<string, string>
                        {
                            {"currency", Lang.Tran(Config.Shared.Settings.Currencies.xp.name)},
                            {"amount", StringUtils.AddCommasToInt(reward.xp)},
                        }, "[currency] x[amount]");
            }
            else if (reward.honor > 0)
            {
                text.text = Lang.Tran("generic-reward-currency", new System.Collections.Generic.Dictionary<string, string>
                        {
                            {"currency", Lang.Tran(Config.Shared.Settings.Currencies.honor.name)},
                            {"amount", StringUtils.AddCommasToInt(reward.honor)},
                        }, "[currency] x[amount]");
            }
            else if (reward.kart != null)
            {
                text.text = Lang.Tran(reward.kart.name);
            }
            else if (reward.character != null)
            {
                text.text = Lang.Tran(reward.character.name);
            }
        }
    }
}
