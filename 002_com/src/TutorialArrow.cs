/*
 * A tutorial arrow with an optional lightbox behind it. Enabling the lightbox moves it under the
 * root UI. StartDestroy fades the arrow out before destroying it.
 */
using com.torvinex.unityui;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorialArrow : MonoBehaviour
{

      public GameObject Lightbox;

      public Image Arrow;

      public void SetLightboxEnabled(bool enable)
      {
            if (Lightbox != null)
            {
                  Lightbox.gameObject.SetActive(enable);

                  // Once reparented, the lightbox is no longer a child of this object, so
                  // StartDestroy and OnDestroy destroy it explicitly.
                  if (RootUI.Instance != null)
                        Lightbox.gameObject.transform.SetParent(RootUI.Instance.transform);
            }
      }

      public void StartDestroy()
      {
            if (Lightbox != null)
            {
                  GameObject.Destroy(Lightbox);
            }

            if (Arrow != null)
            {
                  // Fades the arrow's alpha to 0 over half a second and destroys this object when
                  // the tween completes.
                  DG.Tweening.DOTween.ToAlpha(() => Arrow.color, x => Arrow.color = x, 0, .5f).OnComplete(() => { GameObject.Destroy(this.gameObject); });
            }
            else
                  GameObject.Destroy(this.gameObject);
      }

      private void OnDestroy()
      {
            if (Lightbox != null)
            {
                  GameObject.Destroy(Lightbox);
            }
      }
}
