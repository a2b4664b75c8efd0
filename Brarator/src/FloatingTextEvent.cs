/*
 * Carries one floating-text request: a target object, the text, its colour, an optional action
 * time and display flags. It also holds the timing, distance and stacking values that
 * FloatingTextManager sets when showing and sorting the event.
 */
using System;
using UnityEngine;

public class FloatingTextEvent : IComparable<FloatingTextEvent>
{
    #region Properties
    public readonly GameObject Target;
    public readonly string Text;
    public readonly Color TextColor;
    public readonly int ActionTime;
    public readonly bool FixedPosition;
    public readonly bool BigText;

    public float StartTime;
    public float DistToCamera;
    /// <summary>
    /// For fixed-position texts, this is the number of earlier fixed texts on the same target.
    /// FighterFloatingText uses it to shift the label down.
    /// </summary>
    public int FixedOffsetSortOrder;
    #endregion

    #region Methods
    public FloatingTextEvent(GameObject target, string text, Color textColor, int actionTime, bool fixedPosition,
        bool bigText)
    {
        Target = target;
        Text = text;
        TextColor = textColor;
        ActionTime = actionTime;
        FixedPosition = fixedPosition;
        BigText = bigText;
    }

    /// <summary>
    /// Each event lives for three seconds from StartTime, which is why the fade in
    /// FighterFloatingText ends at three seconds.
    /// </summary>
    public bool IsExpired => StartTime + 3 <= Time.time;

    public float ElapsedTime => Time.time - StartTime;

    /// <summary>
    /// Sorts farther events first, so nearer texts go into later pooled labels.
    /// </summary>
    public int CompareTo(FloatingTextEvent other)
    {
        return DistToCamera > other.DistToCamera ? -1 : 1;
    }
    #endregion
}
