/*
 * Renders one chat message into a TextMeshPro text and turns clicks on its embedded links into
 * actions. Set stores the message event and shows its text. A left or right click finds the link
 * under the press point and asks the stored event for the object behind that link index. A left
 * click inspects that object; a right click starts a private chat with a player, or otherwise
 * links the object in chat. OnDisable clears the text and the stored event.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Brarator.Unity;
using ThePit.Logic.Players;

public class ChatPanelLine : SbBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{

    private TextMeshProUGUI _text;
    private DireChatEventArgs _event;

    private void Awake()
    {
        _text = GetComponent<TextMeshProUGUI>();
        _text.text = string.Empty;
    }

    private void OnDisable()
    {
        _text.text = string.Empty;
        _event = null;
    }

    public void SetWordWrapping(bool value)
    {
        _text.enableWordWrapping = value;
    }

    public void Set(DireChatEventArgs e, float fontSize)
    {
        Enable();
        _event = e;
        _text.fontSize = fontSize;
        _text.text = e.Text;
    }

    public void OnPointerClick(PointerEventData e)
    {
        switch (e.button)
        {
            case PointerEventData.InputButton.Left:
            case PointerEventData.InputButton.Right:
                Debug.Log("ChatPanelLine.OnPointerClick ENTER");
                // A line that was disabled or never Set has no event, so the click does nothing.
                if (_event == null) { return; }

                Vector3 pos = e.pressPosition;
                Camera cam = e.pressEventCamera;
                // The press position is hit-tested, not the release position. FindIntersectingLink
                // returns -1 when no link lies under the point, and the null check below covers
                // indices that have no linked object.
                int index = TMP_TextUtilities.FindIntersectingLink(_text, pos, cam);
                Debug.Log("ChatPanelLine.OnPointerClick -- LINK INDEX = " + index);

                object reference = _event.GetLinkObject(index);
                if (reference == null) { return; }

                Debug.Log("ChatPanelLine.OnPointerClick -- Link Object: " + reference);
                if (e.button == PointerEventData.InputButton.Left)
                {
                    UiManager.Inspect(reference);
                }
                else if (reference is PitPlayer)
                {
                    UiManager.BeginPrivateChat(reference as PitPlayer);
                }
                else
                {
                    UiManager.LinkInChat(reference);
                }
                break;
        }
    }

    public void OnPointerDown(PointerEventData e)
    {
    }

    public void OnPointerUp(PointerEventData e)
    {
    }

}
