/*
 * Fills one panel of a three-part tutorial from the fields of a TutorialTryptic chosen by index.
 * It sets the background colour, title, image, description, arrow visibility and an optional VFX
 * instance. It then plays the intro animation. Each element is skipped when its target or its data
 * is missing.
 */
using com.torvinex.assets;
using com.torvinex.orca.config;
using com.torvinex.sharedlang;
using UnityEngine;
using UnityEngine.UI;
using com.torvinex.unityui;

public class TutorialTrypticItemSymbol : MonoBehaviour
{

      public UIAnimSequence Intro;
      public Image Background;
      public OrcaTextSymbol Title;
      public Image MainImage;
      public OrcaTextSymbol Description;
      public GameObject Arrow;

      public Transform VFXParent;

      public void Populate(TutorialTryptic tryptic, int index)
      {
            Translation title = null;
            UnityAsset uiImage = null;
            Translation desc = null;
            string bgColour = null;
            UnityAsset vfx = null;
            bool arrowEnabled = true;

            // Indexes 1 to 3 select a panel. Any other index leaves all data null and arrowEnabled
            // true, so only the arrow is shown and the intro plays.
            switch(index)
            {
                  case 1:
                        title = tryptic.title1;
                        uiImage = tryptic.uiImage1;
                        desc = tryptic.description1;
                        bgColour = tryptic.bgColour1;
                        vfx = tryptic.vfx1;
                        arrowEnabled = tryptic.arrowEnabled1;
                        break;

                  case 2:
                        title = tryptic.title2;
                        uiImage = tryptic.uiImage2;
                        desc = tryptic.description2;
                        bgColour = tryptic.bgColour2;
                        vfx = tryptic.vfx2;
                        arrowEnabled = tryptic.arrowEnabled2;
                        break;
                  case 3:
                        title = tryptic.title3;
                        uiImage = tryptic.uiImage3;
                        desc = tryptic.description3;
                        bgColour = tryptic.bgColour3;
                        vfx = tryptic.vfx3;
                        arrowEnabled = tryptic.arrowEnabled3;
                        break;
            }

            if (Background != null && bgColour != null)
                  Background.color = UnityStringUtils.GetColorFromHexString(bgColour);

            if (Title != null && title != null)
                  Title.text = Lang.Tran(title);

            if (MainImage != null && uiImage != null)
                  UiUtils.SetIconAsset(MainImage, uiImage);

            if (Description != null && desc != null)
                  Description.text = Lang.Tran(desc);

            if (Arrow != null) Arrow.SetActive(arrowEnabled);

            if(VFXParent != null)
            {
                  if (vfx != null)
                  {
                        var go = AssetLoader.GetInstance().Load(vfx) as GameObject;

                        if (go != null)
                        {
                              // The VFX is spawned as a child at the parent's origin; each
                              // Populate call adds another instance.
                              var vfxGO = GameObject.Instantiate(go, VFXParent) as GameObject;

                              vfxGO.transform.localPosition = Vector3.zero;
                        }
                  }
            }

            // Runs last, after the content it animates has been set.
            if (Intro != null)
                  Intro.OnTriggerSequence();

      }

      
}
