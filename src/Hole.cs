/*
 * Inverts Mask's raycast filter: while it is active, points inside its rectangle miss and points
 * outside it hit.
 */
using UnityEngine;
using UnityEngine.UI;

public class Hole : Mask
{
    public override bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        if (!base.isActiveAndEnabled)
            return true;

        bool inside = RectTransformUtility.RectangleContainsScreenPoint(base.rectTransform, sp, eventCamera);
        return !inside;
    }
}
