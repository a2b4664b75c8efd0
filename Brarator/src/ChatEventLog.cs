/*
 * Shows a fixed-size scrolling log of chat events. Once Awake has subscribed OnChatEvent to
 * DireChatEventArgs messages, each event that passes Filters is appended. Appending shifts every
 * line's event and remaining time up one slot, drops the oldest at index 0 and writes the new
 * event into the last line. Duration and font size depend on the event's filter type, and
 * disabling the component clears every line.
 */
using System;
using UnityEngine;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Fighters;
using ThePit.Logic.Players;

public class ChatEventLog : Brarator.Unity.SbBehaviour
{
    //
    // Inspector
    //
    public ChatEventLogLine[] Lines;
    public float DefaultFontSize;
    public float CombatEventFontSize;
    public float DurationChatEvent = 60f;
    public float DurationCombatEvent = 12f;

    public bool PassClicksThroughToWorld;

    public ChatFilters Filters = new ChatFilters();

    //
    // MonoBehaviour
    //

    private void Awake()
    {
        Brarator.Unity.MessageManager.Subscribe<DireChatEventArgs>(this, OnChatEvent);
    }

    private void OnDisable()
    {
        Clear();
    }

    //
    // Methods
    //

    public void Clear()
    {
        foreach (var m_Line in Lines)
        {
            m_Line.Clear();
        }
    }

    private void OnChatEvent(DireChatEventArgs e)
    {
        if (Filters.IsVisible(e.Filter))
        {
            Append(e);
        }
    }

    /// <summary>
    /// The shift copies next.Duration, which is the remaining time, so a moved line keeps its
    /// countdown. A next line with no event makes Set clear the receiving line. Lines must hold at
    /// least one element, since the last index is written unconditionally.
    /// </summary>
    private void Append(DireChatEventArgs e)
    {
        for (int i = 0; i < Lines.Length - 1; i++)
        {
            var line = Lines[i];
            var next = Lines[i+1];
            var fontSize = GetFontSize(next.Event);
            line.Set(next.Event, next.Duration, fontSize, PassClicksThroughToWorld);
        }
        Lines[Lines.Length-1].Set(e, GetDuration(e), GetFontSize(e), PassClicksThroughToWorld);
    }

    private float GetDuration(DireChatEventArgs e)
    {
        // Battle, dungeon and market events use the shorter combat duration (12 seconds by
        // default); every other type uses the chat duration (60 by default).
        switch (e.Filter)
        {
            case ChatFilterType.BattleEvent:
            case ChatFilterType.DungeonEvent:
            case ChatFilterType.Market:
                return DurationCombatEvent;
            default:
                return DurationChatEvent;
        }
    }

    private float GetFontSize(DireChatEventArgs e)
    {
        // A null event comes from shifting an empty slot; size 1 is only a placeholder, because
        // Set clears that line anyway.
        if (e == null)
        {
            return 1;
        }

        switch (e.Filter)
        {
            case ChatFilterType.BattleEvent:
                return CombatEventFontSize;
            default:
                return DefaultFontSize;
        }
    }
}
