/*
 * Runs the main settings menu: each navigation button hides this panel and opens one sub-panel,
 * whose back button reopens this one. Each frame, OnPanelUpdate decides whether the promo code and
 * buy silvers buttons are visible. The version label is filled once, at start.
 */
using Brarator.Unity;
using ThePit.Logic.Client;
using ThePit.Logic.Players;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class SettingsPanel : DirePanelBase
{
	public GameObject PromoCodeButton;

	public GameObject BuySilversButton;

	public TextMeshProUGUI VersionText;

	protected override void OnPanelAwake()
	{
		// The button stays hidden until the first OnPanelUpdate decides whether to show it.
		SbBehaviour.Disable(PromoCodeButton);
	}

	protected override void OnPanelStart()
	{
		VersionText.text = SbConfigManager.ClientVersionIdentity;
	}

	protected override void OnPanelDestroy()
	{
	}

	protected override void OnPanelShow()
	{
	}

	protected override void OnPanelHide()
	{
	}

	protected override void OnPanelUpdate()
	{
		PitPlayer myPlayer = ClientManager.MyPlayer;
		// Promo codes are offered only to a logged-in player whose reward tier is NULL or lower,
		// and never on iOS.
		bool hidePromoCode = myPlayer == null || myPlayer.ModStatus.RewardTier > DireRewardTier.NULL || SbConfigManager.IS_iOS;
		SbBehaviour.SetEnabled(PromoCodeButton, !hidePromoCode);
		SbBehaviour.SetEnabled(BuySilversButton, ClientManager.ShowBuySilvers);
	}

	public void OnClick_Graphics()
	{
		Hide();
		PanelManager.ShowPanel<SettingsGraphicsPanel>();
	}

	public void OnClick_Gameplay()
	{
		Hide();
		PanelManager.ShowPanel<SettingsGameplayPanel>();
	}

	public void OnClick_Sound()
	{
		Hide();
		PanelManager.ShowPanel<SettingsSoundPanel>();
	}

	public void OnClick_Keybind()
	{
		Hide();
		PanelManager.ShowPanel<SettingsKeyBindPanel>();
	}

	public void OnClick_Credits()
	{
		SbConfigManager.ShowUrl(SbConfigManager.Instance.GameCreditsUrl);
	}

	public void OnClick_KeyBindings()
	{
	}

	public void OnClick_Debug()
	{
		Hide();
		PanelManager.ShowPanel<SettingsDebugPanel>();
	}

	public void OnClick_EnterPromoCode()
	{
		PitPlayer myPlayer = ClientManager.MyPlayer;
		if (myPlayer != null)
		{
			// The callback sends the entered code through the client. The login is checked only
			// when the entry panel opens, not when the code is sent.
			TextEntryPanel textEntryPanel = PanelManager.ShowPanel<TextEntryPanel>();
			textEntryPanel.SetPromoCode("Enter Promo Code", "Promo Code", delegate(string input)
			{
				ClientManager.Client.DoPromoCode(input);
			});
			// This is applied after SetPromoCode, hiding the status bar on this entry panel.
			textEntryPanel.HideStatusBar = true;
		}
		else
		{
			UiManager.ShowMustLogin();
		}
	}
}
