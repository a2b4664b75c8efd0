/*
 * Forwards UI drag events, and only left or right clicks, from this object's pointer handlers to
 * the static drag and click handlers on DireCameraManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraDragTarget : MonoBehaviour, IDragHandler, IPointerClickHandler
{
    public void OnDrag(PointerEventData e)
    {
        DireCameraManager.OnUiDrag(e);
    }

    public void OnPointerClick(PointerEventData e)
    {
        if (e.button == PointerEventData.InputButton.Left || e.button == PointerEventData.InputButton.Right)
        {
            DireCameraManager.OnUiClick(e);
        }
    }
}
