/*
 * Shows one fighter's details in a Unity panel and routes its buttons to other panels and client
 * requests. Set stores the fighter and calls OnPanelUpdate, which rebuilds every label, icon, slot
 * button and the XP bar, then calls UpdateButtons for the owner, squad and auction controls.
 * Clicking a gear slot or swap button leads to TryShowEquipItemSwap, which records the slot in
 * _lastShowSwapSlot and opens an ItemListPanel. For the owner, OnSwapItemCallback then sends the
 * swap for that slot. A one-time gear swap tutorial is tracked by _tutorialSwapGearMode and
 * remembered through a tag in the tutorial config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NUtility;
using NUtility.Shared;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FighterInspectPanel : DirePanelBase
{
	/// <summary>
	/// Tag added to the tutorial config once the gear swap hint has been acted on; while it is
	/// present, TryEnableGearSwapTutorial never shows the hint again.
	/// </summary>
	private const string TUTORIAL_TAG_SWAP_GEAR = "SWAP_GEAR";

	public static UiManager Ui => UiManager.Instance;

	public TextMeshProUGUI FighterName;
	public TextMeshProUGUI ClassText;
	public TextMeshProUGUI EnhancedText;
	public TextMeshProUGUI AscendText;
	public TextMeshProUGUI OwnerInfoButtonText;
	public TextMeshProUGUI OwnerInfoLabel;
	public TextMeshProUGUI MaxManaLabel;

	public GameObject BuyButton;
	public GameObject HardcoreLabel;
	public GameObject NoDropLabel;
	public GameObject PvPIcon;
	public GameObject PinnedGraphic;
	public GameObject ForSaleIcon;
	public GameObject InvasionIcon;
	public GameObject WorldMapButton;
	public Image BuyButtonForeground;
	public TextMeshProUGUI BuyButtonCenterText;
	public TextMeshProUGUI BuyButtonCenterLabel;
	public TextMeshProUGUI BuyButtonLeftText;
	public TextMeshProUGUI BuyButtonLeftLabel;
	public TextMeshProUGUI BuyButtonRightText;
	public TextMeshProUGUI BuyButtonRightLabel;
	public TextMeshProUGUI AuctionTimeText;
	public GameObject JoinBattleButton;
	public GameObject SelectSquadButton;

	public ItemButton Weapon1;
	public ItemButton Weapon2;
	public ItemButton Armor;
	public ItemButton Trinket;

	public Image FighterPortrait;
	public Image FighterIcon;
	public FighterStatsContainer StatsContainer;

	public GameObject XpContainer;
	public GameObject[] TutorialGearSwap;
	public UiBar XpBar;
	public TextMeshProUGUI XpBarLeft;
	public TextMeshProUGUI XpBarCenter;
	public TextMeshProUGUI XpBarRight;

	/// <summary>
	/// Fighter being shown; null or unloaded makes OnPanelUpdate hide the panel.
	/// </summary>
	private PitFighter _fighter;
	/// <summary>
	/// OnSwapItemCallback only receives the item and the panel, so it reads the target slot from
	/// here.
	/// </summary>
	private EquipmentSlot _lastShowSwapSlot;
	/// <summary>
	/// True while the tutorial hint is visible; it stops TryEnableGearSwapTutorial from re-checking
	/// and turns slot clicks into a popup.
	/// </summary>
	private bool _tutorialSwapGearMode;

	/// <summary>
	/// Refreshes at once, so a null or unloaded fighter hides the panel right away.
	/// </summary>
	public void Set(PitFighter fighter)
	{
		_fighter = fighter;
		OnPanelUpdate();
	}
	protected override void OnPanelAwake()
	{
		// reset all labels
		FighterName.text = string.Empty;
		ClassText.text = string.Empty;
		EnhancedText.text = string.Empty;
		AscendText.text = string.Empty;
		OwnerInfoButtonText.text = string.Empty;
		OwnerInfoLabel.text = string.Empty;
		XpBarLeft.text = string.Empty;
		XpBarCenter.text = string.Empty;
		XpBarRight.text = string.Empty;
		BuyButtonCenterText.text = string.Empty;
		BuyButtonCenterLabel.text = string.Empty;
		BuyButtonLeftText.text = string.Empty;
		BuyButtonLeftLabel.text = string.Empty;
		BuyButtonRightText.text = string.Empty;
		BuyButtonRightLabel.text = string.Empty;
		AuctionTimeText.text = string.Empty;
		MaxManaLabel.text = string.Empty;

		XpBar.Percent = 0f;

		// disable stuff
		HardcoreLabel.Disable();
		NoDropLabel.Disable();
		TutorialGearSwap.Disable();
		PvPIcon.Disable();
		PinnedGraphic.Disable();
		ForSaleIcon.Disable();
		InvasionIcon.Disable();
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
		// With the reference cleared, any later update without a new Set hides the panel instead
		// of showing stale data.
		_fighter = null;
	}
	protected override void OnPanelUpdate()
	{
		// Each missing prerequisite hides the panel before any label is written, so no partial
		// update happens.
		if (_fighter == null || !_fighter.IsLoaded)
		{
			Hide();
			return;
		}

		var client = ClientManager.Client;
		if (client == null)
		{
			Hide();
			return;
		}

		var myPlayer = client.MyPlayer;
		if (myPlayer == null)
		{
			Hide();
			return;
		}

		FighterName.text = _fighter.LongName;
		MaxManaLabel.text = $"{_fighter.MaxHealMana:#,0} Mana Max";

		var className = _fighter.Race.GetName() + " " + _fighter.Type.GetName(_fighter.Race);

		// An AiType above NULL gets the AI type appended; heroes get no rarity prefix; every other
		// fighter is prefixed with its rarity name.
		if (_fighter.AiType > FighterAiType.NULL)
			ClassText.text = $"Level {_fighter.Level} {className} {_fighter.AiType}";
		else if (_fighter.Type == FighterType.Hero)
			ClassText.text = $"Level {_fighter.Level} {className}";
		else
			ClassText.text = $"{_fighter.Rarity.GetFighterName()} Level {_fighter.Level} {className}";

		FighterPortrait.sprite = DirePortraitManager.Get(_fighter);
		FighterIcon.sprite = DireSpriteManager.Get(_fighter.Type);
		FighterIcon.color = UiManager.GetUiColor(_fighter);

		HardcoreLabel.SetEnabled(_fighter.IsHardcore);
		NoDropLabel.SetEnabled(_fighter.NoDrop);
		PinnedGraphic.SetEnabled(_fighter.PinnedOrder > 0);
		ForSaleIcon.SetEnabled(_fighter.IsForSale);
		InvasionIcon.SetEnabled(_fighter.Squad != null && _fighter.Squad.InvasionNpc);
		// The map button needs a dungeon and either my own fighter or a shared guild; checking
		// myPlayer.Guild for null stops two guildless fighters from matching on null.
		WorldMapButton.SetEnabled((_fighter.MyDungeon != null) && (_fighter.Player == myPlayer || (myPlayer.Guild != null && _fighter.Guild == myPlayer.Guild)));

		var stats = _fighter.Stats;

		if (stats.RelicBonus == null)
			EnhancedText.text = string.Empty;
		else
			EnhancedText.text = "Enhanced with " + stats.RelicBonus.BonusDescription;

		// An AscendCount of 1 shows no numeral, 3 shows "Ascended " plus RomanNumerals.Get(3), and
		// 0 or less clears the text.
		if (_fighter.AscendCount == 1)
			AscendText.text = _fighter.IsHardcore ? "Hardcore Ascended" : "Ascended";
		else if (_fighter.AscendCount > 1)
			AscendText.text = (_fighter.IsHardcore ? "Hardcore Ascended " : "Ascended ") + RomanNumerals.Get(_fighter.AscendCount);
		else
			AscendText.text = string.Empty;

		StatsContainer.Set(_fighter);

		// Each lambda ignores its argument and sends a fixed slot to OnClickEquipmentSlot.
		Weapon1.Set(_fighter.MainHand, false, o => OnClickEquipmentSlot(EquipmentSlot.MainHandWeapon), true);
		Weapon2.Set(_fighter.Offhand, false, o => OnClickEquipmentSlot(EquipmentSlot.OffhandWeapon), true);
		Armor.Set(_fighter.Armor, false, o => OnClickEquipmentSlot(EquipmentSlot.Armor), true);
		Trinket.Set(_fighter.Trinket, false, o => OnClickEquipmentSlot(EquipmentSlot.Trinket), true);

		UpdateButtons(client, myPlayer);
		TryEnableGearSwapTutorial(myPlayer);

		if (!_fighter.IsAI)
		{
			XpContainer.Enable(false);

			// Level 20 and above gets an empty bar with only total XP. Below it, a
			// GetLevelUpPercent of 0.425 gives 42.5 on the bar and "42.5%".
			if (_fighter.Level < 20)
			{
				var levelUpPercent = (float)_fighter.GetLevelUpPercent() * 100;
				var toLevel = _fighter.GetXpToLevel();

				XpBar.Percent = levelUpPercent;
				XpBarRight.text = $"{levelUpPercent:0.0}%";
				XpBarCenter.text = $"{toLevel:#,0} Xp to Level {_fighter.Level + 1}";
			}
			else
			{
				XpBar.Percent = 0f;
				XpBarRight.text = string.Empty;
				XpBarCenter.text = string.Empty;
			}

			XpBarLeft.text = $"{_fighter.Xp:#,0} Total Xp";
		}
		else
		{
			XpContainer.Disable();
		}

		PvPIcon.SetEnabled(_fighter.IsSkullReady);

		var auction = _fighter.Auction;
		var minutes = auction.RemainingMinutes;

		// Up to 0.01 minutes means no running auction. Up to 90 shows minutes; up to 1440 shows
		// hours, so 150 gives "2.5 Hours"; beyond that, days, so 2160 gives "1.5 Days".
		if (minutes <= 0.01)
			AuctionTimeText.text = string.Empty;
		else if (minutes <= 90)
			AuctionTimeText.text = "Auction Ends In " + minutes.ToString("0.0") + " Minutes";
		else if (minutes <= (1440))
			AuctionTimeText.text = "Auction Ends In " + (minutes / 60).ToString("0.0") + " Hours";
		else
			AuctionTimeText.text = "Auction Ends In " + (minutes / 1440).ToString("0.0") + " Days";
	}

	private void TryEnableGearSwapTutorial(PitPlayer myPlayer)
	{
		// Once shown, the hint stays until TryShowEquipItemSwap clears the flag; returning early
		// keeps later updates from hiding it.
		if (_tutorialSwapGearMode)
			return;

		if ((_fighter.Player == myPlayer) &&
		    (_fighter.Type == FighterType.Hero) &&
		    (myPlayer.Items.Count >= 3) &&
		    !SbConfigManager.GetTutorialConfig().Contains(TUTORIAL_TAG_SWAP_GEAR))
		{
			_tutorialSwapGearMode = true;
			TutorialGearSwap.Enable();
		}
		else
		{
			TutorialGearSwap.Disable();
		}
	}
	/// <summary>
	/// While the tutorial runs, the large slot buttons only explain themselves. Otherwise an empty
	/// slot opens the equip list and a filled one is inspected.
	/// </summary>
	private void OnClickEquipmentSlot(EquipmentSlot slot)
	{
		// TUTORIAL
		if (_tutorialSwapGearMode)
		{
			PopupManager.Show("Tutorial",
				"You can COMPARE and SWAP gear!\n\n" +
				"Use the ITEM ICONS instead of the large buttons!");
		}
		else
		{
			var item = _fighter.Equipment.Get(slot);

			if (item == null)
				TryShowEquipItemSwap(slot);
			else
				UiManager.Inspect(item);
		}
	}
	/// <summary>
	/// Order matters here: the buy button test reads activeSelf of the join and select buttons, so
	/// the squad section must set them first.
	/// </summary>
	private void UpdateButtons(IPitClient client, PitPlayer myPlayer)
	{
		// CONTROLS
		var owner = _fighter.Player;
		var isMyFighter = myPlayer == owner;

		// -- OWNER INFO
		var squad = _fighter.Squad;

		if (owner == null)
		{
			OwnerInfoLabel.text = string.Empty;
			OwnerInfoButtonText.text = "No Owner";
			OwnerInfoButtonText.color = Ui.UiTextTogglesOff;
		}
		else
		{
			OwnerInfoLabel.text = "Owned by Player";
			OwnerInfoButtonText.text = owner.Name;
			OwnerInfoButtonText.color = UiManager.GetColor(owner);
		}

		// -- SQUAD STATUS
		var status = _fighter.Status;

		// For a deployed squad, join is offered unless the client is already in that squad's
		// battle.
		if (squad != null && status == FighterStatusType.Deployed)
		{
			var battle = client.MyBattle;

			SelectSquadButton.Disable();
			JoinBattleButton.SetEnabled(battle == null || battle.Id != squad.BattleStatus.BattleId);
		}
		else
		{
			// -- JOIN BATTLE
			JoinBattleButton.Disable();

			// Select is offered only for my own fighter whose squad is not already selected.
			if (isMyFighter && squad != null && client.SelectedSquad != squad)
			{
				// -- SELECT
				SelectSquadButton.Enable(false);
			}
			else
			{
				SelectSquadButton.Disable();
			}
		}

		// -- BUY BUTTON
		if (_fighter.NoDrop || _fighter.IsAI || _fighter.Type == FighterType.Hero || JoinBattleButton.activeSelf || SelectSquadButton.activeSelf)
		{
			BuyButton.Disable();
		}
		else
		{
			BuyButton.Enable(false);

			// -- LOAD
			var auction = _fighter.Auction;

			var currentBid = auction.CurrentBid;
			var buyout = auction.Buyout;
			var hasBidder = auction.Bidder != null;
			var isMyBid = auction.Bidder == myPlayer;

			// Green marks an auction whose leading bid is mine.
			BuyButtonForeground.color = isMyBid ? Ui.UiButtonForegroundGreen : Ui.UiButtonForegroundWhite;

			// With a bid of 500 and a buyout of 2000, the left shows the bid label and 500 and the
			// right shows "Buyout" and 2000. A bid at or above the buyout shows only "For Sale"
			// with the buyout. With no buyout, the center shows the bid.
			if (currentBid > 0)
			{
				BuyButtonCenterText.color = Ui.UiButtonTextMoney;

				if (buyout > 0)
				{
					// current bid / buyout
					if (currentBid >= buyout)
						SetBuyButton(string.Empty, 0, string.Empty, 0, "For Sale", $"{buyout:#,0} Silvers");
					else
						SetBuyButton(isMyBid ? "My Bid" : (hasBidder ? "Current Bid" : "Starting Bid"), currentBid, "Buyout", buyout, string.Empty, string.Empty);
				}
				else
				{
					// current bid
					SetBuyButton(string.Empty, 0, string.Empty, 0, isMyBid ? "My Bid" : (hasBidder ? "Current Bid" : "Starting Bid"), $"{currentBid:#,0} Silvers");
				}
			}
			else
			{
				// no bids
				BuyButtonCenterText.color = isMyFighter ? Ui.UiTextTogglesOn : Ui.UiTextTogglesOff;
				// Without bids, the owner sees a "Start Auction" prompt and anyone else sees "Not
				// For Sale".
				SetBuyButton(string.Empty, 0, string.Empty, 0, isMyFighter ? "Not For Sale" : string.Empty, isMyFighter ? "Start Auction" : "Not For Sale");
			}
		}
	}
	/// <summary>
	/// Values of zero or less print as blank, so unused sides are cleared; 1234 prints as "1,234".
	/// </summary>
	private void SetBuyButton(string leftLabel, int leftValue, string rightLabel, int rightValue, string centerLabel, string centerText)
	{
		BuyButtonLeftLabel.text = leftLabel;
		BuyButtonLeftText.text = leftValue <= 0 ? string.Empty : $"{leftValue:#,0}";
		BuyButtonRightLabel.text = rightLabel;
		BuyButtonRightText.text = rightValue <= 0 ? string.Empty : $"{rightValue:#,0}";
		BuyButtonCenterLabel.text = centerLabel;
		BuyButtonCenterText.text = centerText;
	}

	// BUTTONS
	public void OnClick_Armory()
	{
		UiManager.ShowArmory(_fighter);
	}
	public void OnClick_Inspect()
	{
		UiManager.TryEditFighter(_fighter);
	}
	public void OnClick_Buy()
	{
		// The auction panel opens only for fighters for sale or owned by me; other clicks do
		// nothing.
		if (_fighter.IsForSale || _fighter.Player == ClientManager.MyPlayer)
		{
			var buyPanel = PanelManager.ShowPanel<AuctionPanel>();
			buyPanel.Set(_fighter);
		}
	}
	public void OnClick_JoinBattle()
	{
		var squad = _fighter.Squad;

		// The join request is sent only when the squad is in battle, and non-critical panels are
		// then closed.
		if (squad != null && squad.InBattle)
		{
			ClientManager.Client.DoBattleJoin(squad.BattleStatus.BattleId);
			PanelManager.HideNonCriticalPanels();
		}
	}
	public void OnClick_Pin()
	{
		// A PinnedOrder of zero or less counts as unpinned, so this toggles the pin.
		if (_fighter.PinnedOrder <= 0)
			ClientManager.Client.PinFighter(_fighter);
		else
			ClientManager.Client.UnPinFighter(_fighter);
	}
	public void OnClick_SelectSquad()
	{
		DireDungeonManager.TrySelectSquad(_fighter.Squad, true, true);
	}
	public void OnClick_Owner()
	{
		UiManager.Inspect(_fighter.Player);
	}
	public void OnClick_ShowActions()
	{
		var fighterPanel = PanelManager.ShowPanel<FighterActionsPanel>();
		fighterPanel.Set(_fighter);
	}
	public void OnClick_LinkInChat()
	{
		UiManager.LinkInChat(_fighter);
		Hide();
	}
	public void OnClick_WorldMap()
	{
		WorldMapManager.ShowWorldMap(_fighter.MyDungeon, true);
	}
	public void OnClick_SwapMainHand()
	{
		TryShowEquipItemSwap(EquipmentSlot.MainHandWeapon);
	}
	public void OnClick_SwapOffhand()
	{
		TryShowEquipItemSwap(EquipmentSlot.OffhandWeapon);
	}
	public void OnClick_SwapArmor()
	{
		TryShowEquipItemSwap(EquipmentSlot.Armor);
	}
	public void OnClick_SwapTrinket()
	{
		TryShowEquipItemSwap(EquipmentSlot.Trinket);
	}
	/// <summary>
	/// Does nothing without a fighter. Otherwise it ends the tutorial, records the slot and opens
	/// the item list, either as a read-only preview or with the owner's eligible items and a swap
	/// callback.
	/// </summary>
	public void TryShowEquipItemSwap(EquipmentSlot slot)
	{
		if (_fighter == null)
			return;

		// disable tutorial
		if (_tutorialSwapGearMode)
		{
			_tutorialSwapGearMode = false;
			TutorialGearSwap.Disable();
			// The tag is stored and saved so TryEnableGearSwapTutorial skips the hint from then
			// on.
			var config = SbConfigManager.GetTutorialConfig();
			config.Add(TUTORIAL_TAG_SWAP_GEAR);
			SbConfigManager.Save();
		}

		_lastShowSwapSlot = slot;

		var equipment = _fighter.Equipment.Get(slot);
		var panel = PanelManager.ShowPanel<ItemListPanel>();

		var myPlayer = ClientManager.MyPlayer;

		// Unowned fighters and those of other players show all their current gear, with no action
		// callback.
		if ((_fighter.Player == null) || (myPlayer != _fighter.Player))
		{
			// preview the gear
			var allGear = _fighter.Equipment.GetAll().Cast<PitItem>();
			panel.Set($"{_fighter.Name} Equipment", allGear, equipment, false, false, false, false, true, false, null);
		}
		else
		{
			// show my gear
			var slotEquipment = GetEquipOptions(_fighter, slot);
			var actionName = (equipment == null) ? ("Equip " + slot.GetName()) : ("Swap Current " + slot.GetName());

			panel.Set(actionName, slotEquipment, equipment, false, false, false, false, true, true, OnSwapItemCallback);
		}
	}
	private void OnSwapItemCallback(PitItem item, ItemListPanel panel)
	{
		var client = ClientManager.Client;

		// The list closes only when DoItemEquipSwap reports success; otherwise it stays open for
		// another pick.
		if (client.DoItemEquipSwap(_fighter, item as EquipmentItem, _lastShowSwapSlot))
		{
			panel.Hide();
		}
	}
	/// <summary>
	/// An iterator, so nothing runs until enumeration. With no fighter or owner, it hides any open
	/// item list and yields nothing. Otherwise it yields the owner's equipment of the slot's item
	/// type, at or below the fighter's level and usable by its type, highest level first, then
	/// highest rarity.
	/// </summary>
	private static IEnumerable<PitItem> GetEquipOptions(PitFighter fighter, EquipmentSlot slot)
	{
		if (fighter == null || fighter.Player == null)
		{
			var p = PanelManager.GetPanel<ItemListPanel>();
			if (p != null) p.Hide();

			yield break;
		}

		var itemType = slot.GetItemType();
		var fighterType = fighter.Type;
		var level = fighter.Level;

		var items = fighter.Player.Items.Values.OfType<EquipmentItem>()
			.Where(o => (o.Level <= level) && (o.ItemType == itemType) && o.CanFighterUse(fighterType));

		foreach (var item in items.OrderByDescending(o => o.Level).ThenByDescending(o => o.Rarity))
			yield return item;
	}
}
