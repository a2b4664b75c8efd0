/*
 * Holds one line of the chat log: an event, its remaining display time and a TextMeshPro text.
 * ChatEventLog calls Set to fill or shift the line. Update counts the time down each frame, fades
 * the text over the final second and clears it at zero. A click on a link in the text resolves to
 * the event's linked object and opens an inspection, a private chat or a chat link; other clicks
 * can be passed on to the world camera.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using ThePit.Logic.Players;

public class ChatEventLogLine : Brarator.Unity.SbBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    //
    // Private
    //
    private TMPro.TextMeshProUGUI _text;
    /// <summary>
    /// A null event means the line is empty; IsEmpty, Update and click handling all test this.
    /// </summary>
    private DireChatEventArgs _event;
    private float _duration;
    private bool _passClicksThroughToWorld;

    #region Properties

    public bool IsEmpty => _event == null;

    public DireChatEventArgs Event => _event;

    public float Duration => _duration;

    #endregion

    #region MonoBehaviour

    private void Awake()
    {
        _text = GetComponent<TMPro.TextMeshProUGUI>();
        Clear();
    }

    #endregion

    /// <summary>
    /// The pass-through flag and font size are applied even when the line ends up cleared. A null
    /// event or a non-positive duration clears the line instead of showing it.
    /// </summary>
    public void Set(DireChatEventArgs e, float duration, float fontSize, bool passClicksThroughToWorld)
    {
        _passClicksThroughToWorld = passClicksThroughToWorld;
        _text.fontSize = fontSize;
        if (e == null || duration <= 0)
        {
            Clear();
        }
        else
        {
            _event = e;
            _duration = duration;
            _text.text = _event.Text;

            // The starting alpha matches the fade that Update applies: a duration of 0.4 gives
            // alpha 0.4, and anything of 1 or more gives full opacity.
            _text.alpha = _duration < 1f ? _duration : 1f;
        }
    }

    public void Clear()
    {
        // _text stays null until this line's Awake has run, and Clear can be reached from outside
        // before that.
        if (_text != null)
        {
            _text.text = string.Empty;
            _text.alpha = 1f;
        }
        _event = null;
        _duration = 0;
    }

    #region Update

    public void Update()
    {
        if (_event == null)
        {
            return;
        }

        // Example: with 0.5 seconds left and a 0.1 second frame, duration becomes 0.4 and alpha
        // 0.4; the first step that reaches zero or below clears the line.
        _duration -= Time.deltaTime;
        if (_duration <= 0)
        {
            Clear();
        }
        else if (_duration < 1)
        {
            _text.alpha = _duration;
        }
    }

    #endregion

    #region Pointers

    /// <summary>
    /// Only left and right buttons are handled. An empty line, a press that hits no link, or a link
    /// index the event maps to no object all fall back to forwarding the click to
    /// DireCameraManager, and only when pass-through is on.
    /// </summary>
    public void OnPointerClick(PointerEventData e)
    {
        switch (e.button)
        {
            case PointerEventData.InputButton.Left:
            case PointerEventData.InputButton.Right:
                {
                    if (_event == null)
                    {
                        if (_passClicksThroughToWorld)
                        {
                            DireCameraManager.OnUiClick(e);
                        }
                    }
                    else
                    {
                        var position = e.pressPosition;
                        var camera = e.pressEventCamera;
                        // FindIntersectingLink returns -1 when the point hits no link; the press
                        // position and camera are taken from where the press began, not from the
                        // release.
                        var linkIndex = TMPro.TMP_TextUtilities.FindIntersectingLink(_text, position, camera);
                        Debug.Log("LINK INDEX = " + linkIndex);
                        if (linkIndex < 0)
                        {
                            if (_passClicksThroughToWorld)
                            {
                                DireCameraManager.OnUiClick(e);
                            }
                        }
                        else
                        {
                            var linkObject = _event.GetLinkObject(linkIndex);
                            if (linkObject == null)
                            {
                                if (_passClicksThroughToWorld)
                                {
                                    DireCameraManager.OnUiClick(e);
                                }
                            }
                            else
                            {
                                Debug.Log("ChatEventLogLine.OnPointerClick -- Link Object: " + linkObject);
                                // A left click inspects the linked object; a right click opens a
                                // private chat when the object is a player and otherwise links the
                                // object into chat.
                                if (e.button == PointerEventData.InputButton.Left)
                                {
                                    UiManager.Inspect(linkObject);
                                }
                                else if (linkObject is PitPlayer player)
                                {
                                    UiManager.BeginPrivateChat(player);
                                }
                                else
                                {
                                    UiManager.LinkInChat(linkObject);
                                }
                            }
                        }
                    }
                    break;
                }
        }
    }

    public void OnPointerDown(PointerEventData e)
    {
    }

    public void OnPointerUp(PointerEventData e)
    {
    }

    #endregion
}
