/*
 * Base class for panels that hold the game's shared menu buttons and the flow for using or
 * equipping an item. Most button handlers optionally hide this panel first and then open or toggle
 * another panel through the UI managers. Using an item takes two steps. BeginUseItem or one of the
 * Begin methods records the item in a field and opens a fighter or item picker. The picker's
 * callback later reads that field to send the consume or equip request, and hides panels only when
 * the request returns true.
 */
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using System;
using Brarator.Unity;
using Brarator.Unity.Purchasing;
using UnityEngine;
using ThePit.Logic.Items;
using NUtility.Shared;
using ThePit.Logic.Client;
using ThePit.Logic.Players;
using NUtility.Shared.Network;

public abstract class DirePanelBase : SbPanel
{
    #region Members
    /// <summary>
    /// Holds the last item we attempted to use after pressing one of the use item buttons.
    /// </summary>
    private ConsumableItem _lastBeginUseConsumable;

    /// <summary>
    /// Holds the last item we attempted to equip after pressing one of the use item buttons.
    /// </summary>
    private EquipmentItem _lastBeginUseEquipment;

    /// <summary>
    /// Set the first time an XP potion is targeted, so the "Select Fighter" prompt appears only
    /// once for this panel instance; nothing in this class resets it.
    /// </summary>
    private bool _showedUseXpPotionPopup;
    #endregion

    #region SbPanel Overrides
    /// <summary>
    /// Tab toggles the main menu without hiding this panel.
    /// </summary>
    internal override void OnTabPressed(SbTextInput activeInput)
    {
        DirePanelBase_MainMenu(false);
    }
    #endregion

    #region UI Functions
    public void DirePanelBase_ToggleQuickChat()
    {
        UiManager.FullScreenChat = !UiManager.FullScreenChat;
        UiManager.ShowChat(false);
    }

    /// <summary>
    /// The handlers below share one shape: when hide is true, this panel is hidden before the
    /// target panel is opened, toggled or prompted.
    /// </summary>
    public void DirePanelBase_ExitGame(bool hide)
    {
        if (hide)
            Hide();

        UiManager.PromptExitGame();
    }

    public void DirePanelBase_LogOut(bool hide)
    {
        if (hide)
            Hide();

        ClientManager.Instance.Disconnect(SbNetDisconnectReason.Logout);
    }

    public void DirePanelBase_BuySilvers(bool hide)
    {
        if (hide)
            Hide();

        MessageManager.Publish(new ShowIapWindowEventArgs());
    }

    public void DirePanelBase_Settings(bool hide)
    {
        if (hide)
            Hide();

        // A battle in progress selects the battle variant of the settings panel; otherwise the
        // general settings panel opens.
        PitBattle battle = ClientManager.Battle;
        if (battle == null)
        {
            PanelManager.ShowPanel<SettingsPanel>();
        }
        else
        {
            PanelManager.ShowPanel<SettingsBattlePanel>();
        }
    }

    public void DirePanelBase_Help(bool hide)
    {
        if (hide)
            Hide();

        UiManager.ToggleHelpPanel();
    }

    /// <summary>
    /// Acts as a toggle. It opens the world map on the selected dungeon and hides this panel only
    /// in that case. If the map is already visible, the map is hidden and this panel stays as it
    /// is, whatever hide says.
    /// </summary>
    public void DirePanelBase_Map(bool hide)
    {
        if (!WorldMapManager.WorldMapIsVisible)
        {
            WorldMapManager.ShowWorldMap(ClientManager.SelectedDungeon, false);
            if (hide)
                Hide();
        }
        else
        {
            WorldMapManager.HideWorldMap();
        }
    }

    public void DirePanelBase_TerritoryLeaderboard(bool hide)
    {
        if (hide)
            Hide();

        UiManager.ToggleTerritoryLeaderboardPanel();
    }

    public void DirePanelBase_Tournament(bool hide)
    {
        if (hide)
            Hide();

        UiManager.ToggleTournamentPanel();
    }

    public void DirePanelBase_MyMailbox(bool hide)
    {
        if (hide)
            Hide();

        PanelManager.ShowPanel<MailListPanel>();
    }

    public void DirePanelBase_MySquads(bool hide)
    {
        if (hide)
            Hide();

        UiManager.ToggleMySquadsPanel();
    }

    public void DirePanelBase_MyCrafting(bool hide)
    {
        if (hide)
            Hide();

        UiManager.ToggleMyCraftingPanel();
    }

    public void DirePanelBase_MyQuests(bool hide)
    {
        if (hide)
            Hide();

        PanelManager.ShowPanel<QuestListPanel>();
    }

    public void DirePanelBase_MyPlayer(bool hide)
    {
        if (hide)
            Hide();

        UiManager.ToggleMyPlayerPanel();
    }

    public void DirePanelBase_Chat(bool hide)
    {
        if (hide)
            Hide();

        UiManager.ShowChat(false);
    }

    public void DirePanelBase_Search(bool hide)
    {
        if (hide)
            Hide();

        PanelManager.ShowPanel<SearchPanel>();
    }

    public void DirePanelBase_Market(bool hide)
    {
        if (hide)
            Hide();

        PanelManager.ShowPanel<AuctionSearchPanel>();
    }

    public void DirePanelBase_CreateSquad(bool hide)
    {
        if (hide)
            Hide();

        PanelManager.ShowPanel<CheckpointListPanel>();
    }

    public void DirePanelBase_HireFighter(bool hide)
    {
        if (hide)
            Hide();

        var panel = PanelManager.ShowPanel<SelectFighterTypePanel>();
        // The callback sends the hire request with the fighter type and hardcore choice picked in
        // the type panel.
        panel.Set(false, false, true, (type, isHardcore) => ClientManager.Client.DoFighterHire(type, isHardcore));
    }

    public void DirePanelBase_Guilds(bool hide)
    {
        if (hide)
            Hide();

        PanelManager.ShowPanel<GuildListPanel>();
    }

    public void DirePanelBase_MyArmory(bool hide)
    {
        if (hide)
            Hide();

        UiManager.ShowArmory(ClientManager.MyPlayer);
    }

    /// <summary>
    /// Calls ShowArmory with no argument, unlike DirePanelBase_MyArmory, which passes the local
    /// player.
    /// </summary>
    public void DirePanelBase_Leaderboards(bool hide)
    {
        if (hide)
            Hide();

        UiManager.ShowArmory();
    }

    public void DirePanelBase_MainMenu(bool hide)
    {
        if (hide)
            Hide();

        UiManager.ToggleMainMenuPanel();
    }

    public void DirePanelBase_MyFighters(bool hide)
    {
        if (hide)
            Hide();

        UiManager.ToggleMyFightersPanel();
    }

    public void DirePanelBase_MyItems(bool hide)
    {
        if (hide)
            Hide();

        UiManager.ToggleMyItemsPanel();
    }
    #endregion

    #region Functions
    /// <summary>
    /// Entry point for a use-item button. It rejects items the local player doesn't hold, then
    /// routes equipment to the equip flow and consumables to the consume flow.
    /// </summary>
    protected void BeginUseItem(PitItem item)
    {
        PitPlayer myPlayer = ClientManager.MyPlayer;
        PitPlayer owner = item.Location.Player;
        PitFighter ownerFighter = item.Location.Fighter;

        // An item fails the check when it belongs to another player directly or sits on another
        // player's fighter. An item with neither a player nor a fighter set passes.
        if ((owner != null && owner != myPlayer) || ownerFighter != null && ownerFighter.Player != myPlayer)
        {
            PopupManager.Show("Action Failed", "You do not own this item!");
            return;
        }

        switch (item.ItemType)
        {
            case PitItemType.Weapon:
            case PitItemType.Trinket:
            case PitItemType.Armor:
                BeginFighterEquip((EquipmentItem)item);
                break;
            case PitItemType.Consumable:
                BeginUseConsumable((ConsumableItem)item);
                break;
            default:
                // Only the weapon, trinket, armor and consumable item types can be used from here;
                // any other type throws.
                throw new EnumValueException();
        }
    }

    /// <summary>
    /// Stores the item for the picker callbacks, then opens the picker that matches the
    /// consumable's target. A consumable with any other target is consumed at once with no target,
    /// and this panel hides only if that call returns true.
    /// </summary>
    protected void BeginUseConsumable(ConsumableItem item)
    {
        if (item == null) throw new ArgumentNullException("item");

        _lastBeginUseConsumable = item;
        switch (item.Target)
        {
            case ConsumableTarget.Fighter:
                var fighterPanel = PanelManager.ShowPanel<FighterListPanel>();
                fighterPanel.SetMyFighters(OnUseItemWithFighter);

                // For XP potions the prompt is shown only the first time. Later uses break out
                // before PopupManager.Show, which leaves just the fighter list open.
                if (item.Type == ConsumableType.XpPotion)
                {
                    if (_showedUseXpPotionPopup) break;
                    _showedUseXpPotionPopup = true;
                }

                PopupManager.Show("Select Fighter",
                    "Pick fighter to target with [" + item.Name + "]");
                break;
            case ConsumableTarget.Item:
                var itemPanel = PanelManager.ShowPanel<ItemListPanel>();
                itemPanel.SetMyItems(item, OnUseItemWithItem);
                PopupManager.Show("Select Item",
                    "Pick item to target with [" + item.Name + "]");
                break;
            default:
                if (ClientManager.Client.DoItemConsume(item, null))
                    Hide();
                break;
        }
    }

    /// <summary>
    /// Works as a toggle: an item already on a fighter is sent straight to unequip from the slot it
    /// occupies, and no picker is shown.
    /// </summary>
    protected void BeginFighterEquip(EquipmentItem item)
    {
        if (item == null) throw new ArgumentNullException("item");

        _lastBeginUseEquipment = item;

        // Item has an owner, so immediately try to unequip it,
        // otherwise bring up the fighter list panel to pick someone who can equip this
        PitFighter owner = item.Location.Fighter;
        if (owner != null)
        {
            var client = ClientManager.Client;
            client.DoItemUnequip(owner, owner.Equipment.GetSlot(item));
        }
        else
        {
            var panel = PanelManager.ShowPanel<FighterListPanel>();
            panel.SetMyFighters(OnEquipFighterCallback);
        }
    }

    /// <summary>
    /// Fighter list callback for equipping. The picker is hidden whatever the outcome, while this
    /// panel hides and the chosen fighter is inspected only when the equip swap call returns true.
    /// </summary>
    private void OnEquipFighterCallback(PitFighter fighter, FighterListPanel panel)
    {
        panel.Hide();

        var client = ClientManager.Client;
        var slot = GetBestEquipToFighterSlot(fighter, _lastBeginUseEquipment);
        if (client.DoItemEquipSwap(fighter, _lastBeginUseEquipment, slot))
        {
            Hide();
            UiManager.Inspect(fighter);
        }
    }

    /// <summary>
    /// Fighter list callback for a consumable. CanUseItem is checked first, and its reason text is
    /// shown on failure. Both panels stay open after a failed check or a false consume call, so
    /// another fighter can be picked.
    /// </summary>
    private void OnUseItemWithFighter(PitFighter fighter, FighterListPanel panel)
    {
        var client = ClientManager.Client;
        var player = client.MyPlayer;

        string info;
        if (player.CanUseItem(_lastBeginUseConsumable, fighter, out info))
        {
            if (client.DoItemConsume(_lastBeginUseConsumable, fighter))
            {
                panel.Hide();
                Hide();
            }
        }
        else
        {
            PopupManager.Show("Use Item Failed", info);
        }
    }

    /// <summary>
    /// Follows the same flow as OnUseItemWithFighter, with an item as the target.
    /// </summary>
    private void OnUseItemWithItem(PitItem target, ItemListPanel panel)
    {
        var client = ClientManager.Client;
        var player = client.MyPlayer;

        string info;
        if (player.CanUseItem(_lastBeginUseConsumable, target, out info))
        {
            if (client.DoItemConsume(_lastBeginUseConsumable, target))
            {
                panel.Hide();
                Hide();
            }
        }
        else
        {
            PopupManager.Show("Use Item Failed", info);
        }
    }
    #endregion

    #region Statics
    /// <summary>
    /// Picks the slot for equipping the item on the fighter. Offhand weapons are checked before
    /// two-handed ones and always get the offhand slot. Two-handed weapons always get the main
    /// hand, and other weapons fill an empty hand, main hand first. For example, a one-handed
    /// weapon given to a fighter holding only a main-hand weapon goes to OffhandWeapon; with both
    /// hands full it goes to MainHandWeapon.
    /// </summary>
    public static EquipmentSlot GetBestEquipToFighterSlot(PitFighter fighter, EquipmentItem item)
    {
        switch (item.ItemType)
        {
            case PitItemType.Weapon:
                var weapon = (WeaponItem)item;
                if (weapon.IsOffhand)
                    return EquipmentSlot.OffhandWeapon;
                if (weapon.IsTwoHanded)
                    return EquipmentSlot.MainHandWeapon;
                if (fighter.MainHand == null)
                    return EquipmentSlot.MainHandWeapon;
                if (fighter.Offhand == null)
                    return EquipmentSlot.OffhandWeapon;
                return EquipmentSlot.MainHandWeapon;
            // The offhand weapon slot is reached only through the weapon case above.
            case PitItemType.Trinket:
                return EquipmentSlot.Trinket;
            case PitItemType.Armor:
                return EquipmentSlot.Armor;
            default:
                throw new EnumValueException();
        }
    }
    
    /// <summary>
    /// Returns the button label for an item. Equipment categories break out of the switch and are
    /// labelled by whether a fighter holds the item. Chests, maps, kits, keys and crafting items
    /// get fixed labels. Every other category is labelled by its consumable target, or "Use Item"
    /// if the item isn't a consumable.
    /// </summary>
    public static string GetUseItemDescription(PitItem item)
    {
        switch (item.Category)
        {
            case ItemCategory.MeleeWeapon:
            case ItemCategory.RangedWeapon:
            case ItemCategory.MagicWeapon:
            case ItemCategory.HealingWeapon:
            case ItemCategory.Trinket:
            case ItemCategory.FighterPet:
            case ItemCategory.ClothArmor:
            case ItemCategory.LeatherArmor:
            case ItemCategory.MailArmor:
            case ItemCategory.Shield:
            case ItemCategory.PlateArmor:
                break;
            case ItemCategory.TreasureChest:
                return "Open Treasure";
            case ItemCategory.TreasureMap:
                return "Use Treasure Map";
            case ItemCategory.RepairKit:
                return "Use Repair Kit";
            case ItemCategory.GateKey:
                return "Add to Keychain";
            case ItemCategory.Crafting:
                return "Add to Supplies";
            default:
                var consumable = item as ConsumableItem;
                if (consumable == null)
                    return "Use Item";

                switch (consumable.Target)
                {
                    case ConsumableTarget.Fighter:
                        return "Use on Fighter";
                    case ConsumableTarget.Item:
                        return "Use on Item";
                    default:
                        return "Use Item";
                }
        }

        // Matches BeginFighterEquip, which unequips an item that already has a fighter instead of
        // opening the picker.
        if (item.Location.Fighter == null)
            return "Equip to Fighter";
        return "Unequip Fighter";
    }
    #endregion
}
