/*
 * Debug settings menu with toggles for test-server login and the FPS counter, a log viewer, and a
 * forced map and weather. Forcing a map chains two SelectTextListPanel lists, map type then
 * weather, and writes both choices to DireSceneManager overrides. Escape and the back button both
 * return to the main settings panel.
 */
using System.Linq;
using NUtility.Shared.Network;
using Brarator.Unity;
using ThePit.Logic.Battles;
using TMPro;
using UnityEngine.UI;

public class SettingsDebugPanel : DirePanelBase {
    public Image TestServerButtonForeground;
    public TextMeshProUGUI TestServerButtonText;
    public Image FpsCounterButtonForeground;
    public TextMeshProUGUI FpsCounterButtonText;

    internal override void OnEscapePressed() {
        OnClick_GoBackToSettings();
    }

    protected override void OnPanelAwake() {}

    protected override void OnPanelStart() {}

    protected override void OnPanelDestroy() {}

    protected override void OnPanelShow() {}

    protected override void OnPanelHide() {}

    /// <summary>
    /// Toggle states are redrawn on every update, and a missing config shows the FPS counter as
    /// off.
    /// </summary>
    protected override void OnPanelUpdate() {
        ClientConfig clientConfig = Brarator.Unity.SbConfigManager.GetConfig();
        UiManager.SetUiToggleButton(TestServerButtonForeground, TestServerButtonText,
            ClientManager.NextLoginTestServer, false);
        UiManager.SetUiToggleButton(FpsCounterButtonForeground, FpsCounterButtonText,
            clientConfig != null && clientConfig.ShowDebugInfo, false);
        // These labels are set after SetUiToggleButton, so the three-line labels are what the
        // buttons show.
        TestServerButtonText.text = ClientManager.NextLoginTestServer ? "Use Test\nServer\nON" : "Use Test\nServer\nOFF";
        FpsCounterButtonText.text = clientConfig != null && clientConfig.ShowDebugInfo ? "FPS\nCounter\nON" : "FPS\nCounter\nOFF";
    }

    #region Click Methods
    public void OnClick_GoBackToSettings() {
        Hide();
        PanelManager.ShowPanel<SettingsPanel>();
    }

    public void OnClick_DebugLog() {
        Hide();
        PanelManager.ShowPanel<SettingsDebugLogPanel>();
    }

    public void OnClick_DebugForceMap() {
        // Every MapType value becomes an option whose State holds that value for
        // OnSelectedMapCallback.
        ISelectTextOption[] options = (from map in NUtility.Shared.EnumUtil.GetValues<MapType>()
            select new SelectTextOption(map.GetName(), null, map, false)).ToArray<ISelectTextOption>();
        SelectTextListPanel listPanel = PanelManager.ShowPanel<SelectTextListPanel>();
        listPanel.Set("Select Map Type", options, OnSelectedMapCallback);
    }

    public void OnClick_DebugFpsCounter() {
        // Flips the FPS counter flag on the config and saves the config.
        ClientConfig clientConfig = Brarator.Unity.SbConfigManager.GetConfig();
        clientConfig.ShowDebugInfo = !clientConfig.ShowDebugInfo;
        Brarator.Unity.SbConfigManager.Save();
    }

    public void OnClick_DebugTestServer() {
        ClientManager.NextLoginTestServer = !ClientManager.NextLoginTestServer;

        // Only switching the test server on disconnects, with reason Logout, so the next login
        // uses it; switching it off leaves the current session alone.
        if (ClientManager.NextLoginTestServer) {
            SbManager<ClientManager>.Instance.Disconnect(SbNetDisconnectReason.Logout);
        }
    }
    #endregion

    #region Private Methods
    private static void OnSelectedMapCallback(ISelectTextOption option) {
        // State is the MapType stored in OnClick_DebugForceMap. The override is written before the
        // NULL check, so a NULL choice is stored as well.
        MapType map = (MapType) option.State;
        SbManager<DireSceneManager>.Instance.OverrideMapType = map;
        // MapType.NULL clears the map override, so no weather is asked for.
        if (map == MapType.NULL) {
            // Ignore weather for this case.
            return;
        }

        ISelectTextOption[] options = (from weather in NUtility.Shared.EnumUtil.GetValues<MapWeather>()
            select new SelectTextOption(weather.ToString(), null, weather, false)).ToArray<ISelectTextOption>();
        // The list panel has already hidden itself before invoking this callback, so it can be
        // shown again here and refilled by Set for the weather choice.
        SelectTextListPanel listPanel = PanelManager.ShowPanel<SelectTextListPanel>();
        listPanel.Set("Select Map Weather", options, OnSelectedWeatherCallback);
    }

    private static void OnSelectedWeatherCallback(ISelectTextOption option) {
        // State holds the MapWeather value placed in the options built above.
        MapWeather weather = (MapWeather) option.State;
        SbManager<DireSceneManager>.Instance.OverrideMapWeather = weather;
    }
    #endregion
}
