/*
 * Presents newly obtained fighters one at a time from a queue. Set only enqueues; the per-frame
 * update pulls the next fighter whenever none is shown and fills the single button created at
 * awake. Dismissing or hiding moves on to the next queued fighter, and the panel hides once the
 * queue is empty.
 */
using System.Collections.Generic;
using NUtility.Shared;
using Brarator.Unity;
using UnityEngine;

public class NewFighterPanel : DirePanelBase
{
    public FighterButton ButtonPrefab;
    public GameObject Container;

    private FighterButton _button;
    private ThePit.Logic.Fighters.PitFighter _fighter;
    private readonly Queue<ThePit.Logic.Fighters.PitFighter> _queue = new Queue<ThePit.Logic.Fighters.PitFighter>();

    

    public void Set(ThePit.Logic.Fighters.PitFighter fighter)
    {
        _queue.Enqueue(fighter);
    }

    protected override void OnPanelAwake()
    {
        _button = UnityEngine.Object.Instantiate(ButtonPrefab);
        _button.transform.SetParent(Container.transform, false);
    }

    protected override void OnPanelStart()
    {
    }

    protected override void OnPanelDestroy()
    {
    }

    protected override void OnPanelShow()
    {
    }

    protected override void OnPanelHide()
    {
        _fighter = null;
        // Passing false keeps an empty queue from calling Hide again from inside the hide handler;
        // if a fighter is waiting, it is shown instead.
        TryNext(false);
    }

    protected override void OnPanelUpdate()
    {
        if (_fighter == null)
        {
            TryNext();
        }
    }

    private void TryNext(bool hideIfNone = true)
    {
        _fighter = _queue.Count == 0 ? null : _queue.Dequeue();

        if (_fighter == null)
        {
            if (hideIfNone)
            {
                Hide();
            }

            return;
        }

        PanelManager.ShowPanel<NewFighterPanel>();
        _button.Set(_fighter);
        _button.ShowStats(FighterStatsDisplayMode.Base);
        DireAudioManager.OnGotSomething();
    }


    /*
     * CALLBACKS
     */

    public void OnClick_Dismiss()
    {
        var client = ClientManager.Client;

        // With no fighter the dismiss call is skipped. Otherwise the next fighter appears only if
        // DoFighterDismiss returns true.
        if (_fighter == null || client.DoFighterDismiss(_fighter))
        {
            TryNext();
        }
    }
}
