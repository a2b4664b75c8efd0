/*
 * Keeps the list of live floating-text events and maps them each frame onto a pool of
 * FighterFloatingText labels. Show stamps the start time and stacking order on an event, then
 * queues it. Each update drops events that are expired or whose target is gone, sorts the rest by
 * camera distance and fills the labels in order. Pooled labels that go unused are disabled.
 */
using System.Collections.Generic;
using Brarator.Unity;
using UnityEngine;

public class FloatingTextManager : SbManager<FloatingTextManager>
{
    #region Fields
    public FighterFloatingText FloatingTextPrefab;

    private readonly List<FighterFloatingText> _texts = new List<FighterFloatingText>();
    private readonly List<FloatingTextEvent> _activeEvents = new List<FloatingTextEvent>();
    #endregion

    #region Methods
    protected override void OnManagerAwake()
    {
    }

    protected override void OnManagerStart()
    {
    }

    protected override void OnManagerDestroy()
    {
    }

    protected override void OnManagerUpdate()
    {
        // Events are removed when they expire, or when their target was destroyed, since destroyed
        // Unity objects compare equal to null.
        _activeEvents.RemoveAll(o => o.IsExpired || o.Target == null);

        int index = 0;
        if (_activeEvents.Count > 0)
        {
            var cameraPos = Camera.main.transform.position;
            foreach (var e in _activeEvents)
            {
                e.DistToCamera = Vector3.Distance(cameraPos, e.Target.transform.position);
            }

            // Distances are recomputed every frame before sorting because the camera and targets
            // move.
            _activeEvents.Sort();

            foreach (var e in _activeEvents)
            {
                if (index >= _texts.Count)
                {
                    var newText = Instantiate(FloatingTextPrefab);
                    newText.transform.SetParent(transform, false);
                    _texts.Add(newText);
                }

                // index advances only when the label is placed, so a label whose target is off
                // screen is reused for the next event.
                if (_texts[index].TrySet(e))
                {
                    index++;
                }
            }
        }

        for (; index < _texts.Count; index++)
        {
            _texts[index].Disable();
        }
    }

    public static void Show(FloatingTextEvent e)
    {
        if (Instance == null)
        {
            return;
        }

        // Renumbers existing fixed events on the same target as 0, 1, 2 and so on in list order,
        // then gives the new event the next number. For example, with two existing events the new
        // one gets 2 and sits one text height below its target.
        if (e.FixedPosition)
        {
            int otherFixedOnTarget = 0;
            foreach (FloatingTextEvent o in Instance._activeEvents)
            {
                if (o.FixedPosition &&
                    o.Target == e.Target)
                {
                    o.FixedOffsetSortOrder = otherFixedOnTarget;
                    otherFixedOnTarget++;
                }
            }

            e.FixedOffsetSortOrder = otherFixedOnTarget;
        }

        e.StartTime = Time.time;
        // The real distance is computed on the next update, which sorts before any label is drawn.
        e.DistToCamera = 0f;
        Instance._activeEvents.Add(e);
    }
    #endregion
}
