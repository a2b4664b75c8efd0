/*
 * Shows one player entry in a chat panel. Set writes the name in the player's UI colour and shows
 * the staff icon for staff members. An online player gets the online icon and a white foreground,
 * and an offline player gets the toggles-off colour with the icon hidden. OnClick inspects the
 * stored player, which has no button check, and a right-button pointer click starts a private chat
 * with them.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Brarator.Unity;
using ThePit.Logic.Players;

public class ChatPanelPlayerButton : SbBehaviour, IPointerClickHandler
{
    public TextMeshProUGUI PlayerNameText;
    public Image ButtonForeground;
    public GameObject IsOnlineIcon;
    public GameObject StaffIcon;
    private PitPlayer _player;

    private void Awake()
    {
        PlayerNameText.text = string.Empty;
        IsOnlineIcon.Disable();
        StaffIcon.Disable();
    }

    public void Set(PitPlayer player)
    {
        Enable();
        _player = player;
        PlayerNameText.text = player.Name;
        PlayerNameText.color = UiManager.GetColor(player);
        StaffIcon.SetEnabled(player.StaffMember);

        if (player.OnlineStatus.IsOnline)
        {
            IsOnlineIcon.Enable(false);
            ButtonForeground.color = Color.white;
        }
        else
        {
            IsOnlineIcon.Disable();
            ButtonForeground.color = UiManager.Instance.UiForegroundTogglesOff;
        }
    }

    public void OnClick()
    {
        UiManager.Inspect(_player);
    }

    public void OnPointerClick(PointerEventData e)
    {
        if (e.button == PointerEventData.InputButton.Right)
        {
            UiManager.BeginPrivateChat(_player);
        }
    }

}
