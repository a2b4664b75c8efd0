/*
 * Each frame, this manager drives the overhead UI through pools that grow on demand and are never
 * shrunk. In battle mode it sorts visible fighters by camera distance and fills health bars in
 * that order. In dungeon mode it updates squad labels every frame and node labels for portals,
 * relics and resources every tenth frame. After each pass, pooled objects beyond the ones used are
 * disabled. A static hide request suppresses all of this UI until a deadline passes.
 */
using System;
using System.Collections.Generic;
using Brarator.Unity;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using UnityEngine;

public class FighterHealthBarManager : SbManager<FighterHealthBarManager>
{
    #region Fields
    public FighterHealthBar FighterHealthBarPrefab;
    public DungeonFloatingText DungeonFloatingTextPrefab;

    /// <summary>
    /// Health bars are reused by index: the bar at index i shows the i-th fighter drawn this frame.
    /// </summary>
    private readonly List<FighterHealthBar> _healthBarsBattle = new List<FighterHealthBar>();
    private readonly List<BattleDistanceSortObj> _sortObjsBattle = new List<BattleDistanceSortObj>();
    /// <summary>
    /// The sort objects persist between frames, so the sorting step allocates only when more
    /// fighters appear than ever before.
    /// </summary>
    private readonly List<BattleDistanceSortObj> _sortObjPoolBattle = new List<BattleDistanceSortObj>();

    private readonly List<DungeonFloatingText> _squadTexts = new List<DungeonFloatingText>();
    private readonly List<DungeonFloatingText> _nodeTexts = new List<DungeonFloatingText>();

    /// <summary>
    /// The UI stays hidden while Time.time is below this deadline. float.MinValue means there is no
    /// hide request.
    /// </summary>
    private float _hideBarsTime = float.MinValue;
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

    /// <summary>
    /// During a pending load or mode change the method returns early, so every bar and label keeps
    /// its last state.
    /// </summary>
    protected override void OnManagerUpdate()
    {
        if (UiManager.IsLoadPending ||
            UiManager.IsModeChangePending)
        {
            return;
        }

        if (Time.time < _hideBarsTime ||
            WorldMapManager.WorldMapIsVisible)
        {
            // Passing 0 disables every pooled object of each kind.
            HideBattleBars(0);
            HideSquadText(0);
            HideNodeText(0);
            return;
        }

        switch (UiManager.Mode)
        {
            case ClientGameMode.Battle:
                HideSquadText(0);
                HideNodeText(0);
                UpdateForBattle();
                break;
            case ClientGameMode.Dungeon:
                HideBattleBars(0);
                UpdateForDungeon();
                break;
            default:
                HideBattleBars(0);
                HideSquadText(0);
                HideNodeText(0);
                break;
        }
    }

    /// <summary>
    /// Disables every bar from index onward. Callers pass the count of bars they filled, so only
    /// the leftovers are hidden.
    /// </summary>
    private void HideBattleBars(int index)
    {
        for (; index < _healthBarsBattle.Count; index++)
        {
            _healthBarsBattle[index].Disable();
        }
    }

    private void HideSquadText(int index)
    {
        HideDungeonTexts(index, _squadTexts);
    }

    private void HideNodeText(int index)
    {
        HideDungeonTexts(index, _nodeTexts);
    }

    private void UpdateForBattle()
    {
        // Sort by distance so the closest are in front.
        int poolCount = 0;
        var cameraPos = Camera.main.transform.position;
        IEnumerable<FighterController> controllers = DireBattleManager.GetAllFighterControllers();
        if (controllers != null)
        {
            foreach (FighterController controller in controllers)
            {
                if (controller == null ||
                    !controller.ShowHealthBar)
                {
                    continue;
                }

                BattleDistanceSortObj o;
                // poolCount restarts at 0 each frame, so the pool is reused from the start and
                // extended only when there are more fighters than entries.
                if (poolCount >= _sortObjPoolBattle.Count)
                {
                    o = new BattleDistanceSortObj();
                    _sortObjPoolBattle.Add(o);
                }
                else
                {
                    o = _sortObjPoolBattle[poolCount];
                }

                poolCount++;

                o.Controller = controller;
                o.DistToCamera = Vector3.Distance(cameraPos, controller.transform.position);

                _sortObjsBattle.Add(o);
            }
        }

        // Populate.
        int index = 0;
        if (_sortObjsBattle.Count > 0)
        {
            // CompareTo puts the larger distance first, so the farthest fighter takes the lowest
            // bar index and the nearest takes the highest.
            _sortObjsBattle.Sort();

            bool showHealthText = SbConfigManager.GetConfig().ShowHealthBarText;
            FighterController focusedFighter = DireBattleManager.FocusedFighter;
            foreach (var o in _sortObjsBattle)
            {
                var f = o.Controller;
                var instance = f.MyInstance;
                if (instance == null)
                {
                    // A fighter without an instance is skipped before any bar is claimed, so the
                    // current index stays free for the next fighter.
                    continue;
                }

                if (index >= _healthBarsBattle.Count)
                {
                    var newBar = Instantiate(FighterHealthBarPrefab);
                    newBar.transform.SetParent(transform, false);
                    FighterHealthBar script = newBar.GetComponent<FighterHealthBar>();
                    _healthBarsBattle.Add(script);
                }

                var bar = _healthBarsBattle[index];

                bool isFocus = focusedFighter == f;
                bool showActions = isFocus && instance.Type.HasSpecialCombatAction();
                int dotCount = showActions ? instance.SpecialActionsRemaining : 0;

                // The focused fighter always shows health numbers. index advances only on success,
                // so a bar that failed is retried with the next fighter.
                if (bar.TrySet(f, showHealthText || isFocus, dotCount))
                {
                    index++;
                }
            }

            // References are cleared so that pooled sort objects do not keep fighters alive until
            // the next frame. Clear then empties the working list, while the pool keeps the
            // objects.
            for (int i = 0; i < _sortObjsBattle.Count; i++)
            {
                _sortObjsBattle[i].Controller = null;
            }

            _sortObjsBattle.Clear();
        }

        HideBattleBars(index);
    }

    /// <summary>
    /// Squad labels are refreshed every frame. Node labels are refreshed and hidden only on every
    /// tenth frame, and between refreshes they keep their previous content.
    /// </summary>
    private void UpdateForDungeon()
    {
        // Destroyed Unity objects compare equal to null, so they are dropped before indices are
        // given out.
        _squadTexts.RemoveAll(o => o == null);

        // Draw squad texts.
        int index = 0;
        var all = DireDungeonManager.GetAllSquadControllers();
        if (all != null)
        {
            var myPlayer = ClientManager.MyPlayer;
            var selectedSquad = ClientManager.SelectedSquad;
            foreach (var controller in all)
            {
                if (controller == null ||
                    !controller.gameObject.activeSelf)
                {
                    continue;
                }

                var floatingText = GetNextSquadText(index);
                if (floatingText.TrySet(myPlayer, selectedSquad, controller))
                {
                    index++;
                }
            }
        }

        HideSquadText(index);

        if (Time.frameCount % 10 == 0)
        {
            // Draw node texts.
            _nodeTexts.RemoveAll(o => o == null);
            index = 0;
            var allNodes = DireDungeonManager.GetAllNodeDisplays(true);
            if (allNodes != null)
            {
                // One node can use up to three labels: one each for its portal, relic and
                // resource. Each needs both the node data and its display object.
                foreach (var nodeDisp in allNodes)
                {
                    if (nodeDisp.Node.IsPortal &&
                        nodeDisp.Portal != null)
                    {
                        var floatingText = GetNextNodeText(index);
                        if (floatingText.TrySetPortal(nodeDisp))
                        {
                            index++;
                        }
                    }

                    if (nodeDisp.IsRelicVisible &&
                        nodeDisp.Node.Relic != null &&
                        nodeDisp.Relic != null)
                    {
                        var floatingText = GetNextNodeText(index);
                        if (floatingText.TrySetRelic(nodeDisp))
                        {
                            index++;
                        }
                    }

                    if (nodeDisp.IsResourceVisible &&
                        nodeDisp.Node.Resource != null &&
                        nodeDisp.Resource != null)
                    {
                        var floatingText = GetNextNodeText(index);
                        if (floatingText.TrySetResource(nodeDisp))
                        {
                            index++;
                        }
                    }
                }
            }

            HideNodeText(index);
        }
    }

    /// <summary>
    /// Grows the pool until index is valid, then returns that entry. New labels are not parented to
    /// this manager, unlike the battle health bars.
    /// </summary>
    private DungeonFloatingText GetNextSquadText(int index)
    {
        while (_squadTexts.Count <= index)
        {
            var newText = Instantiate(DungeonFloatingTextPrefab);
            _squadTexts.Add(newText);
        }

        return _squadTexts[index];
    }

    private DungeonFloatingText GetNextNodeText(int index)
    {
        while (_nodeTexts.Count <= index)
        {
            var newText = Instantiate(DungeonFloatingTextPrefab);
            _nodeTexts.Add(newText);
        }

        return _nodeTexts[index];
    }

    /// <summary>
    /// Purges destroyed entries before disabling, so index counts only live labels.
    /// </summary>
    private static void HideDungeonTexts(int index, List<DungeonFloatingText> list)
    {
        list.RemoveAll(o => o == null);
        for (; index < list.Count; index++)
        {
            list[index].Disable();
        }
    }

    /// <summary>
    /// Hides the UI for duration seconds from now. For example, a call at Time.time 100 with the
    /// default of 5 keeps the UI hidden until 105. Calling again replaces the deadline, and the
    /// call does nothing when no manager exists.
    /// </summary>
    public static void RequestHideBars(float duration = 5f)
    {
        if (Instance != null)
        {
            Instance._hideBarsTime = Time.time + duration;
        }
    }

    /// <summary>
    /// float.MinValue can never exceed Time.time, so the hide check in OnManagerUpdate stops firing
    /// at once.
    /// </summary>
    public static void RequestUnhideBars()
    {
        if (Instance != null)
        {
            Instance._hideBarsTime = float.MinValue;
        }
    }
    #endregion

    private class BattleDistanceSortObj : IComparable<BattleDistanceSortObj>
    {
        public FighterController Controller;
        public float DistToCamera;

        public int CompareTo(BattleDistanceSortObj other)
        {
            // Returns -1 when this object is farther than the other, which gives a descending sort
            // by distance.
            return DistToCamera > other.DistToCamera ? -1 : 1;
        }
    }
}
