/*
 * Enums for caret side, distance-transform progress, masking offset units and mask kinds, and a
 * text element that exposes its material and rebuilds on a canvas update.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum CaretPosition
    {
        None,
        Left,
        Right,
    }

    public enum Compute_DistanceTransform_EventTypes
    {
        Processing,
        Completed,
    }

    public interface ITextElement
    {
        Material sharedMaterial { get; }
        void Rebuild(CanvasUpdate update);
        int GetInstanceID();
    }

    public enum MaskingOffsetMode
    {
        Percentage,
        Pixel,
    }

    public enum MaskingTypes
    {
        MaskOff,
        MaskHard,
        MaskSoft,
    }
}
