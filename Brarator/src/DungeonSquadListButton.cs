/*
 * Renders one squad row in the dungeon HUD lists from a squad, the viewing player and the selected
 * squad. Set is called again on every refresh: it enables the row, stores the squad and click
 * callback, then recomputes colour, protection, follow mark, combat icon, faction, subtitle,
 * status, progress bar and rank icon from current state. OnDisable drops the stored squad and
 * callback, so a hidden pooled row's OnClick does nothing. Several fields are null-checked, so
 * prefab variants may leave them unassigned.
 */
using NUtility.Shared;
using Brarator.Unity;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Players;
using UnityEngine;
using UnityEngine.UI;

public class DungeonSquadListButton : SbBehaviour
{
    public GameObject SelectedGraphic;
    public GameObject FollowedGraphic;
    public GameObject PvPIcon;
    public GameObject InvasionIcon;
    public Image ButtonForeground;
    public Image ActionIcon;
    public Image RankIcon;
    public GameObject ActionIconContainer;
    public GameObject InCombatIcon;
    public GameObject ProtectedIcon;
    public TextMeshProUGUI ProtectedTimeText;
    public TextMeshProUGUI TextTitle;
    public TextMeshProUGUI TextFaction;
    public TextMeshProUGUI TextSubtitle;
    public TextMeshProUGUI TextStatus;
    public UiBar ActionTimeBar;

    /// <summary>
    /// Set by Set and cleared in OnDisable; OnClick passes this squad to the callback.
    /// </summary>
    private PitSquad _squad;
    private System.Action<PitSquad> _onSelectedCallback;


    /// <summary>
    /// Blanks the texts and hides the icons before the first Set, checking the optional fields for
    /// null first.
    /// </summary>
    private void Awake()
    {
        TextTitle.text = string.Empty;

        if (TextFaction != null)
            TextFaction.text = string.Empty;

        if (TextSubtitle != null)
            TextSubtitle.text = string.Empty;

        if (ProtectedTimeText != null)
            ProtectedTimeText.text = string.Empty;

        TextStatus.text = string.Empty;

        if (RankIcon != null)
            RankIcon.gameObject.Disable();

        PvPIcon.Disable();
        FollowedGraphic.Disable();
        SelectedGraphic.Disable();
        InvasionIcon.Disable();
    }

    private void OnDisable()
    {
        _squad = null;
        _onSelectedCallback = null;
    }

    public void Set(PitPlayer myPlayer, PitSquad squad, PitSquad selectedSquad, System.Action<PitSquad> onSelectedCallback)
    {
        Enable();
        _squad = squad;
        _onSelectedCallback = onSelectedCallback;

        UiManager config = SbManager<UiManager>.Instance;
        PitDungeon squadNode = squad.MyDungeon;
        SquadState squadState = squad.State;
        SquadAction squadAction = squadState.Action;
        PitSquad followTarget = squadState.FollowTarget;
        // Without a selected squad, both values are null. No row is then marked as followed, and
        // any squad in a dungeon counts as being in a different dungeon, so it gets the dimmed
        // colour.
        PitSquad selectedFollowTarget = selectedSquad == null ? null : selectedSquad.State.FollowTarget;
        PitDungeon selectedNode = selectedSquad == null ? null : selectedSquad.MyDungeon;
        PitPlayer squadPlayer = squad.Player;

        // Set button foreground color.
        if (squad == selectedSquad)
        {
            SelectedGraphic.Enable(false);
            ButtonForeground.color = config.UiButtonForegroundGreen;
        }
        else
        {
            SelectedGraphic.Disable();

            if (squadNode != selectedNode)
            {
                ButtonForeground.color = config.UiForegroundTogglesOff;
            }
            else if (myPlayer == squadPlayer)
            {
                ButtonForeground.color = Color.white;
            }
            else if (squad.IsFriend(myPlayer))
            {
                ButtonForeground.color = config.UiButtonForegroundBlue;
            }
            else if (squad.IsAI || squadPlayer.PvP)
            {
                ButtonForeground.color = config.UiButtonForegroundRed;
            }
            else
            {
                ButtonForeground.color = config.UiButtonForegroundYellow;
            }
        }

        // Button icon enabling.
        if (squadState.IsProtected)
        {
            if (ProtectedTimeText != null)
            {
                ProtectedTimeText.gameObject.Enable(false);
                // Remaining protection is shown in whole seconds; the "0" format rounds, so 12.6
                // shows "13".
                ProtectedTimeText.text = squadState.ProtectionTime.RemainingSeconds.ToString("0");
            }

            ProtectedIcon.Enable(false);
        }
        else
        {
            if (ProtectedTimeText != null)
            {
                ProtectedTimeText.gameObject.Disable();
            }

            ProtectedIcon.Disable();
        }

        // Marks the row of the squad that the selected squad is following.
        FollowedGraphic.SetEnabled(selectedFollowTarget == squad);

        TextTitle.text = squad.GetDisplayName(myPlayer);
        InCombatIcon.SetEnabled(squadAction.IsFighting());
        InvasionIcon.SetEnabled(squad.InvasionNpc);

        if (TextFaction != null)
        {
            // With no faction, the owner's guild name is shown in angle brackets, or nothing if
            // there is no guild; otherwise the faction name is shown the same way.
            if (squad.Faction == DireFaction.NULL)
            {
                TextFaction.text = squadPlayer.Guild == null ? string.Empty : "<" + squadPlayer.Guild.Name + ">";
            }
            else
            {
                TextFaction.text = "<" + squad.Faction.GetName() + ">";
            }
        }

        if (TextSubtitle != null)
        {
            // A squad on a node shows the node's full name; otherwise it shows the dungeon name,
            // or nothing when the squad has no dungeon. The subtitle is lit only when the squad
            // shares the selected squad's dungeon.
            TextSubtitle.text = squad.Node == null
                ? squadNode == null ? string.Empty : squadNode.Name
                : squad.Node.FullName;

            TextSubtitle.color = squadNode == selectedNode ? config.UiStatLabelOn : config.UiStatLabelOff;
        }

        // A NULL action hides the status even if a follow target is set, because it is tested
        // first. Otherwise a follow target overrides the action's own text and icon.
        if (squadAction == SquadAction.NULL)
        {
            TextStatus.text = string.Empty;
            ActionIconContainer.Disable();
        }
        else if (followTarget != null)
        {
            TextStatus.text = "--> " + followTarget.Name;
            ActionIconContainer.Enable(false);
            ActionIcon.sprite = SbManager<DireSpriteManager>.Instance.Follow;
        }
        else
        {
            Sprite actionIcon = DireSpriteManager.Get(squadAction);
            TextStatus.text = squadState.StatusText;

            if (actionIcon != null)
            {
                ActionIconContainer.Enable(false);
                ActionIcon.sprite = actionIcon;
            }
            else
            {
                ActionIconContainer.Disable();
            }
        }

        if (squadAction.UseStatusTime())
        {
            float actionTimeProgress = squadState.ActionTime.PercentComplete;

            // A timed action with near-zero progress hides the bar rather than showing an empty
            // one; otherwise progress is scaled by 100.
            if (!actionTimeProgress.IsNearZero())
            {
                ActionTimeBar.gameObject.Enable(false);
                ActionTimeBar.Percent = actionTimeProgress * 100f;
            }
            else
            {
                ActionTimeBar.gameObject.Disable();
            }
        }
        else
        {
            ActionTimeBar.gameObject.Disable();
        }

        if (RankIcon != null)
        {
            // The rank icon comes from the squad's AI type and is hidden when no sprite is found.
            Sprite rankIcon = DireSpriteManager.GetAiIcon(squad.AiType);

            if (rankIcon != null)
            {
                RankIcon.gameObject.Enable(false);
                RankIcon.sprite = rankIcon;
            }
            else
            {
                RankIcon.gameObject.Disable();
            }
        }

        PvPIcon.SetEnabled(squad.IsSkullReady);
    }

    public void OnClick()
    {
        // Does nothing once the row has been disabled, since OnDisable clears the callback.
        if (_onSelectedCallback != null)
            _onSelectedCallback(_squad);
    }
}
