/*
 * In-battle settings menu that links to general settings, gives up, leaves the battle, or toggles
 * AI control of the local player. Each update checks that the client is in a battle with a loaded
 * player and hides the panel otherwise.
 */
using Brarator.Unity;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Players;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SettingsBattlePanel : DirePanelBase {
    public GameObject GiveUpButton;
    public TextMeshProUGUI ExitBattleSubtitle;
    public TextMeshProUGUI AiControlButtonText;
    public Image AiControlButtonForeground;

    /// <summary>
    /// The give-up button starts hidden until the first update decides from the team id.
    /// </summary>
    protected override void OnPanelAwake() {
        Brarator.Unity.SbBehaviour.Disable(GiveUpButton);
    }

    protected override void OnPanelStart() {}

    protected override void OnPanelDestroy() {}

    protected override void OnPanelShow() {}

    protected override void OnPanelHide() {}

    protected override void OnPanelUpdate() {
        IPitClient client = ClientManager.Client;
        PitBattle myBattle = client?.MyBattle;
        PitPlayer player = client?.MyPlayer;
        if (client == null || myBattle == null || player == null || !player.IsLoaded) {
            Hide();
            return;
        }

        // A team id of int.MinValue is treated as having no team in this battle, so give up is
        // hidden and the exit option reads "Stop Watching".
        Brarator.Unity.SbBehaviour.SetEnabled(GiveUpButton, myBattle.MyTeamId != int.MinValue);
        ExitBattleSubtitle.text = myBattle.MyTeamId != int.MinValue ? "Give AI Control" : "Stop Watching";
        UiManager.SetUiToggleButton(AiControlButtonForeground, AiControlButtonText,
            myBattle.ToggledAiPlayers.Contains(player), false);
    }

    public void OnClick_Settings() {
        PanelManager.ShowPanel<SettingsPanel>();
        Hide();
    }

    /// <summary>
    /// Passing true to DoBattleExit gives up, while OnClick_BattleExit passes false.
    /// </summary>
    public void OnClick_BattleGiveUp() {
        ClientManager.Client.DoBattleExit(true);
        Hide();
    }

    public void OnClick_BattleExit() {
        ClientManager.Client.DoBattleExit(false);
        Hide();
    }

    /// <summary>
    /// The panel stays open here; the next update redraws the toggle from ToggledAiPlayers.
    /// </summary>
    public void OnClick_AiControl() {
        ClientManager.Client.DoToggleBattleAiControl();
    }
}
