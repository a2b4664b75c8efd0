/*
 * Shows a menu of actions for one fighter. Set binds the fighter and refreshes the panel; awake
 * fills in the fixed silver costs; each update shows the name, the AI state and the repair cost,
 * and hides the panel when no fighter is bound. Buttons forward the fighter to client requests or
 * other panels, and several hide this panel afterwards.
 */
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Fighters;
using TMPro;
using UnityEngine.UI;
using UnityEngine;

public class FighterActionsPanel : DirePanelBase
{
    public Image ToggleAiButtonForeground;
    public TextMeshProUGUI ToggleAiButtonText;
    public TextMeshProUGUI TitleText;
    public GameObject SuperUserButton;
    public TextMeshProUGUI RepairAllGearTitle;
    public TextMeshProUGUI RepairAllGearCost;
    public TextMeshProUGUI ReRollCost;
    public TextMeshProUGUI ReNameCost;
    public TextMeshProUGUI ChangeNameCost;
    private PitFighter _fighter;

    public void Set(PitFighter fighter)
    {
        _fighter = fighter;
        OnPanelUpdate();
    }

    protected override void OnPanelAwake()
    {
        TitleText.text = string.Empty;

        // The costs are constants, so they are written once. The "#,0" format adds thousands
        // separators, so 12500 shows as "12,500 Silvers".
        const int costReRoll = SilverCost.FIGHTER_REROLL_STATS;
        ReRollCost.text = costReRoll.ToString("#,0") + " Silvers";
        ReRollCost.color = UiManager.Instance.UiButtonTextMoney;

        const int costReName = SilverCost.FIGHTER_NAME_RANDOM;
        ReNameCost.text = costReName.ToString("#,0") + " Silvers";
        ReNameCost.color = UiManager.Instance.UiButtonTextMoney;

        const int costChangeName = SilverCost.FIGHTER_NAME_CHANGE;
        ChangeNameCost.text = costChangeName.ToString("#,0") + " Silvers";
        ChangeNameCost.color = UiManager.Instance.UiButtonTextMoney;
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
        // Hiding drops the fighter, so a later update without a new Set hides the panel again.
        _fighter = null;
    }

    protected override void OnPanelUpdate()
    {
        if (_fighter == null)
        {
            Hide();
            return;
        }

        TitleText.text = _fighter.Name;

        SbBehaviour.SetEnabled(SuperUserButton, ClientManager.MyPlayer.SuperUser);

        // A fighter with an AI type always shows the toggle on, labelled with that type. Any other
        // fighter shows its AiControl flag instead.
        if (_fighter.AiType != FighterAiType.NULL)
        {
            UiManager.SetUiToggleButton(ToggleAiButtonForeground, ToggleAiButtonText, true);
            ToggleAiButtonText.text = _fighter.AiType + " AI Fighter";
        }
        else
        {
            UiManager.SetUiToggleButton(ToggleAiButtonForeground, ToggleAiButtonText, _fighter.AiControl);
            ToggleAiButtonText.text = _fighter.AiControl ? "AI Control On" : "AI Control Off";
        }

        _fighter.GetRepairAllCost(out int cost, out int count);
        RepairAllGearTitle.text = "Repair Gear (" + count + ")";
        // With nothing damaged, the early return leaves the off-text colour instead of the money
        // colour.
        if (count <= 0 || cost <= 0)
        {
            RepairAllGearCost.text = "No Items Damaged";
            RepairAllGearCost.color = UiManager.Instance.UiTextTogglesOff;
            return;
        }
        RepairAllGearCost.text = cost.ToString("#,0") + " Silvers";
        RepairAllGearCost.color = UiManager.Instance.UiButtonTextMoney;

    }

    public void OnClick_ChangeName()
    {
        PitFighter fighter = _fighter;
        TextEntryPanel textEntry = PanelManager.ShowPanel<TextEntryPanel>();
        // The name is sent only after the player confirms; the callback uses the fighter held
        // when the entry was opened.
        textEntry.SetFighterName("Rename " + fighter.Name, "Enter Fighter Name", value =>
        {
            ClientManager.Client.DoFighterSetName(fighter, value);
        });
    }

    public void OnClick_SuperUser()
    {
        FighterSuperUserPanel panel = PanelManager.ShowPanel<FighterSuperUserPanel>();
        panel.Set(_fighter);
    }

    public void OnClick_RandomRename()
    {
        // Hide runs after the request, and hiding clears _fighter.
        ClientManager.Client.DoFighterRename(_fighter);
        Hide();
    }

    public void OnClick_Dismiss()
    {
        ClientManager.Client.DoFighterDismiss(_fighter);
        Hide();
    }

    public void OnClick_ToggleAiControl()
    {
        ClientManager.Client.DoFighterToggleAi(_fighter);
    }

    public void OnClick_Inspect()
    {
        UiManager.TryEditFighter(_fighter);
    }

    public void OnClick_LinkInChat()
    {
        UiManager.LinkInChat(_fighter);
        Hide();
    }

    public void OnClick_Armory()
    {
        UiManager.ShowArmory(_fighter);
    }

    public void OnClick_RepairAll()
    {
        ClientManager.Client.DoFighterRepairAll(_fighter);
    }

    public void OnClick_Ascend()
    {
        ClientManager.Client.DoFighterAscend(_fighter);
        Hide();
    }

    /// <summary>
    /// The fighter is held in a local first because Hide clears _fighter, yet it is still needed
    /// afterwards to open the inspect panel showing the base stats.
    /// </summary>
    public void OnClick_ReRollStats()
    {
        PitFighter fighter = _fighter;
        if (fighter == null) return;
        ClientManager.Client.DoFighterReRollStats(fighter);
        Hide();
        FighterInspectPanel inspectPanel = PanelManager.ShowPanel<FighterInspectPanel>();
        inspectPanel.Set(fighter);
        inspectPanel.StatsContainer.DisplayMode = FighterStatsDisplayMode.Base;
    }
}
