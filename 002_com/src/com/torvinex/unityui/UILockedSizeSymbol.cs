/*
 * Optionally locks a placeholder's width or height to the spawned symbol's size. PostSpawnSymbol
 * copies the locked axes from the spawned object's RectTransform. UpdateRectLimits then marks
 * those axes as driven through a DrivenRectTransformTracker so they show as controlled by this
 * component. Driving applies only when a SymbolReference sits on the same GameObject.
 */
using UnityEngine;

namespace com.torvinex.unityui
{
    [RequireComponent (typeof (RectTransform))]
    [ExecuteInEditMode]
    public class UILockedSizeSymbol : MonoBehaviour, SymbolPrePostSpawnable
    {
        public bool LockWidth = false;
        public bool LockHeight = false;

        private void Start ()
        {
            UpdateRectLimits ();
        }

        public object PreSpawnSymbol ()
        {
            return null;
        }

        public void PostSpawnSymbol (object data, GameObject tempSpawnedObject)
        {
            RectTransform tempRT = GetComponent<RectTransform>();
            RectTransform symbolRT = tempSpawnedObject.GetComponent<RectTransform>();

            if( tempRT && symbolRT ){
                // Release earlier driving before writing sizeDelta.
                rectTracker.Clear();

                Vector2 tempSD = tempRT.sizeDelta;
                Vector2 symbolSD = symbolRT.sizeDelta;
                
                if( LockWidth ){
                    // E.g. a 100x50 placeholder and a 200x80 spawn with only LockWidth give
                    // 200x50.
                    tempSD.x = symbolSD.x;
                }
                if( LockHeight ){
                    tempSD.y = symbolSD.y;
                }
                
                tempRT.sizeDelta = tempSD;
            }

            UpdateRectLimits();
        }

        public void OnSymbolSpawned ()
        {
        }

        private void UpdateRectLimits ()
        {
            // Without a SymbolReference, the tracker is left as it was and nothing new is driven.
            if( GetComponent<SymbolReference>() == null ){
                return;
            }

            RectTransform targetRT = GetComponent<RectTransform>();
            rectTracker.Clear();

            DrivenTransformProperties driverProps = DrivenTransformProperties.None;
            if (LockWidth)
            {
                driverProps |= DrivenTransformProperties.SizeDeltaX;
            }
            if (LockHeight)
            {
                driverProps |= DrivenTransformProperties.SizeDeltaY;
            }
            // Add only when at least one axis is locked; with neither, the Clear above leaves
            // nothing driven.
            if ((int)driverProps > 0)
            {
                rectTracker.Add (this, targetRT, driverProps);
            }
        }
        
        /// <summary>
        /// Clear releases every property this tracker drove.
        /// </summary>
        private DrivenRectTransformTracker rectTracker;
    }
}
