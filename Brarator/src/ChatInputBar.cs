/*
 * Drives the chat input strip: it keeps the current channel, highlights the matching channel
 * button every frame and sends submitted text through the client. SetChannel is the single path
 * for channel changes. It updates Filters, the placeholder, the label and the icon, then notifies
 * OnChannelChanged. Text sent while an event channel is active goes to World. The Reply button
 * cycles through recent private-chat partners.
 */
using System;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Players;
using UnityEngine;
using UnityEngine.UI;

public class ChatInputBar : SbBehaviour
{
    /// <summary>
    /// Static, so every ChatInputBar shares one channel. Each instance's Start resets it to World.
    /// </summary>
    private static ChatFilterType _channel;

    public SbTextInput InputControl;

    public TMPro.TextMeshProUGUI ChannelButtonText;
    public Image ChannelButtonIcon;
    /// <summary>
    /// Receives the new channel and the updated Filters after every change.
    /// </summary>
    public Action<ChatFilterType, ChatFilters> OnChannelChanged;
    public readonly ChatFilters Filters = new ChatFilters();
        
    // Per event buttons
    public TMPro.TextMeshProUGUI WorldFilterButtonText;
    public Image WorldFilterButtonForeground;
    public Image WorldFilterButtonIcon;
    
    public TMPro.TextMeshProUGUI DungeonFilterButtonText;
    public Image DungeonFilterButtonForeground;
    public Image DungeonFilterButtonIcon;
    
    public TMPro.TextMeshProUGUI BattleFilterButtonText;
    public Image BattleFilterButtonForeground;
    public Image BattleFilterButtonIcon;
    
    public TMPro.TextMeshProUGUI TeamFilterButtonText;
    public Image TeamFilterButtonForeground;
    public Image TeamFilterButtonIcon;
        
    public TMPro.TextMeshProUGUI GuildFilterButtonText;
    public Image GuildFilterButtonForeground;
    public Image GuildFilterButtonIcon;
    
    public TMPro.TextMeshProUGUI MarketFilterButtonText;
    public Image MarketFilterButtonForeground;
    public Image MarketFilterButtonIcon;
    
    public TMPro.TextMeshProUGUI EventsFilterButtonText;
    public Image EventsFilterButtonForeground;
    public Image EventsFilterButtonIcon;

    // Replies
    private int _lastReplyIndex;
    /// <summary>
    /// Deadline that decides whether the next Reply press advances through the list or starts over.
    /// </summary>
    private float _nextReplyResetTime;

    public string Title
    {
        get
        {
            // Chat-type channels read "<name> Chat", for example Market gives "Market Chat". All
            // four event types collapse to "Events".
            switch (_channel)
            {
                case ChatFilterType.World:
                case ChatFilterType.Map:
                case ChatFilterType.Guild:
                case ChatFilterType.Team:
                case ChatFilterType.Battle:
                case ChatFilterType.Market:
                    return _channel + " Chat";

                case ChatFilterType.MinorEvent:
                case ChatFilterType.MajorEvent:
                case ChatFilterType.BattleEvent:
                case ChatFilterType.DungeonEvent:
                    return "Events";
                
                default:
                    return _channel + " Chat";
            }
        }
    }

    public ChatFilterType Channel
    {
        get => _channel;
        set => SetChannel(value);
    }

    private Color32 IconOffColor
    {
        // Falls back to gray or white when no UiManager instance exists.
        get => SbManager<UiManager>.Instance == null ? Color.gray : SbManager<UiManager>.Instance.UiTextTogglesOff;
    }
    
    private Color32 IconOnColor
    {
        get => SbManager<UiManager>.Instance == null ? Color.white : SbManager<UiManager>.Instance.UiTextTogglesOn;
    }

    private void Start()
    {
        // Goes through the property setter, so SetChannel runs and listeners hear the initial
        // channel.
        Channel = ChatFilterType.World;
        InputControl.OnSubmit = OnSend;
    }

    private void Update()
    {
        // Normal Event Buttons
        SetChannelButton(_channel == ChatFilterType.World, WorldFilterButtonText, WorldFilterButtonForeground, WorldFilterButtonIcon);
        SetChannelButton(_channel == ChatFilterType.Map, DungeonFilterButtonText, DungeonFilterButtonForeground, DungeonFilterButtonIcon);
        SetChannelButton(_channel == ChatFilterType.Battle, BattleFilterButtonText, BattleFilterButtonForeground, BattleFilterButtonIcon);
        SetChannelButton(_channel == ChatFilterType.Team, TeamFilterButtonText, TeamFilterButtonForeground, TeamFilterButtonIcon);
        SetChannelButton(_channel == ChatFilterType.Guild, GuildFilterButtonText, GuildFilterButtonForeground, GuildFilterButtonIcon);
        SetChannelButton(_channel == ChatFilterType.Market, MarketFilterButtonText, MarketFilterButtonForeground, MarketFilterButtonIcon);
        // Any event type lights the single Events button.
        SetChannelButton(_channel.IsEventType(), EventsFilterButtonText, EventsFilterButtonForeground, EventsFilterButtonIcon);
    }

    private void SetChannelButton(bool isActive, TMPro.TextMeshProUGUI text, Image foreground, Image icon)
    {
        UiManager.SetUiToggleButton(foreground, text, isActive);
        if (icon != null) icon.color = isActive ? IconOnColor : IconOffColor;
    }

    private void OnSend(string text)
    {
        // Any send, even an empty one, makes the next Reply restart from the first partner.
        _nextReplyResetTime = 0;
        if (string.IsNullOrEmpty(text)) return;
        // Channels that are not chat channels, such as event types, send to World instead.
        ClientManager.Client.DoChat(_channel.IsChatChannel() ? _channel : ChatFilterType.World, text);
    }

    public void OnClick_World()
    {
        SetChannel(ChatFilterType.World);
    }

    public void OnClick_Dungeon()
    {
        SetChannel(ChatFilterType.Map);
    }

    public void OnClick_Battle()
    {
        SetChannel(ChatFilterType.Battle);
    }

    public void OnClick_Team()
    {
        SetChannel(ChatFilterType.Team);
    }

    public void OnClick_Guild()
    {
        SetChannel(ChatFilterType.Guild);
    }
    
    public void OnClick_Market()
    {
        SetChannel(ChatFilterType.Market);
    }
    
    public void OnClick_Events()
    {
        // The Events button selects MinorEvent as the representative event channel.
        SetChannel(ChatFilterType.MinorEvent);
    }
    
    private void SetChannel(ChatFilterType value)
    {
        _channel = value;
        Filters.Set(value);
        // Input is deactivated before the placeholder changes.
        InputControl.DeactivateInput();
        InputControl.PlaceholderText = Title;
        if (ChannelButtonText != null) ChannelButtonText.text = Title;
        if (ChannelButtonIcon != null) ChannelButtonIcon.sprite = DireSpriteManager.Get(_channel);
        OnChannelChanged?.Invoke(_channel, Filters);
    }

    public void PreparePrivate(string playerName)
    {
        // Pre-fills "/name " in the private-message form described by the reply failure popup.
        InputControl.ActivateInput("/" + playerName + " ");
    }
    
    public void PreparePrivate(PitPlayer player)
    {
        PreparePrivate(player.Name);
    }

    public void OnClick_Reply()
    {
        var replyList = DireChatManager.GetChatReplyList();
        if (replyList == null || replyList.Length <= 0)
        {
            // Failure
            PopupManager.Show("Chat Reply Failed", "You haven't had any private chat messages!\n\nUse /[PLAYER_NAME] [MESSAGE]\nExample: /Ozymandias Hello!");
            return;
        }

        // A press within 5 seconds of the previous one advances the index, and the index wraps at
        // the end. With three partners, presses at t=0, 2, 4 and 6 pick 0, 1, 2 and then 0 again.
        // A press at t=20 restarts at 0.
        if (Time.time >= _nextReplyResetTime) _lastReplyIndex = 0;
        else _lastReplyIndex++;

        _nextReplyResetTime = Time.time + 5f;

        if (_lastReplyIndex >= replyList.Length) _lastReplyIndex = 0;
        PreparePrivate(replyList[_lastReplyIndex]);
    }
    
    public void OnClick_SelectChannel()
    {
        SelectChatChannelPanel panel = PanelManager.ShowPanel<SelectChatChannelPanel>();
        // The channel panel reports its choice straight to SetChannel.
        panel.Set(SetChannel);
    }
}
