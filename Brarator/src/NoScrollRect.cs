/*
 * ScrollRect whose empty OnScroll override ignores mouse-wheel input; dragging still scrolls.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NoScrollRect : ScrollRect
{
    public override void OnScroll(PointerEventData data)
    {
    }
}
