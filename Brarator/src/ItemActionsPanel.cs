/*
 * Shows the actions for one item: repair with silvers or a kit, unbind, scrap, link in chat,
 * armory view, use, and a super user entry. Set stores the item and runs OnPanelUpdate at once,
 * and each update hides the panel if the item or the player is gone. The action handlers pass
 * _item to the client and hide the panel when the client call returns true.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using UnityEngine;
using UnityEngine.UI;
using Brarator.Unity;

public class ItemActionsPanel : DirePanelBase
{


    public TextMeshProUGUI TitleText;
    public TextMeshProUGUI ScrapButtonSubtitle;
    public TextMeshProUGUI RepairButtonSubtitle;
    public TextMeshProUGUI UnbindButtonSubtitle;
    public GameObject SuperUserButton;
    public TextMeshProUGUI UseItemButtonText;
    public Image UseItemButtonIcon;

    private PitItem _item;




    public void Set(PitItem item)
    {
        _item = item;
        // Called directly so the title and cost labels show the new item without waiting for the
        // next update.
        OnPanelUpdate();
    }




    protected override void OnPanelAwake()
    {
        TitleText.text = string.Empty;
        ScrapButtonSubtitle.text = string.Empty;
        RepairButtonSubtitle.text = string.Empty;
        UnbindButtonSubtitle.text = string.Empty;
        UseItemButtonText.text = string.Empty;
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
        // With the item cleared, any later update hides the panel until Set is called again.
        _item = null;
    }

    protected override void OnPanelUpdate()
    {
        if (_item == null
            || !_item.IsLoaded
            || _item.Location.Value == ItemLocationType.NULL)
        {
            Hide();
            return;
        }

        var player = ClientManager.MyPlayer;
        if (player == null)
        {
            Hide();
            return;
        }

        TitleText.text = _item.Name;
        SuperUserButton.SetEnabled(player.SuperUser);
        ScrapButtonSubtitle.text = _item.ScrapValue.ToString("#,0") + " Silvers";
        ScrapButtonSubtitle.color = SbManager<UiManager>.Instance.UiButtonTextMoney;
        // Basic items and items that are not no-drop need no unbinding, so the subtitle shows the
        // reason in the off colour instead of a cost.
        if (_item.BasicItem || !_item.NoDrop)
        {
            UnbindButtonSubtitle.text = _item.BasicItem ? "Basic Item" : "Not Account Bound";
            UnbindButtonSubtitle.color = SbManager<UiManager>.Instance.UiTextTogglesOff;
        }
        else
        {
            UnbindButtonSubtitle.text = _item.UnbindCost.ToString("#,0") + " Silvers";
            UnbindButtonSubtitle.color = SbManager<UiManager>.Instance.UiButtonTextMoney;
        }
        // A repair cost is computed only below 100 durability, and only the sum cost is shown.
        if (_item.Durability < 100)
        {
            int sumCost, percentageCost;
            _item.GetRepairDurabilityCost(out sumCost, out percentageCost);
            RepairButtonSubtitle.text = sumCost.ToString("#,0") + " Silvers";
            RepairButtonSubtitle.color = SbManager<UiManager>.Instance.UiButtonTextMoney;
        }
        else
        {
            RepairButtonSubtitle.text =  "Item Not Damaged";
            RepairButtonSubtitle.color = SbManager<UiManager>.Instance.UiTextTogglesOff;
        }
        

        UseItemButtonText.text = GetUseItemDescription(_item);
        UseItemButtonIcon.sprite = DireSpriteManager.GetUseItemIcon(_item);
    }


    public void OnClick_SuperUser()
    {
        var panel = PanelManager.ShowPanel<ItemSuperUserPanel>();
        panel.Set(_item);
    }

    public void OnClick_RepairWithSilvers()
    {
        // The panel closes only when the client accepts the repair.
        if (ClientManager.Client.DoItemRepair(_item))
        {
            Hide();
        }
    }

    public void OnClick_RepairWithKit()
    {
        // GetMyRepairKits is lazy, so it is enumerated once for Any and again by the list panel.
        if (GetMyRepairKits().Any())
        {
            var panel = PanelManager.ShowPanel<ItemListPanel>();
            panel.Set("Select Repair Kit", GetMyRepairKits(), _item, true, false, false, false,
                true, false,
                OnSelectRepairKit);
        }
        else
        {
            PopupManager.Show("Repair Failed", "You do not own any item repair kits!");
        }
    }

    private void OnSelectRepairKit(PitItem kit, ItemListPanel panel)
    {
        // On failure both panels stay open so another kit can be picked. On success the kit list
        // and this panel both close.
        if (!ClientManager.Client.DoItemConsume((ConsumableItem)kit, _item))
        {
            return;
        }

        panel.Hide();
        Hide();
    }
    

    public void OnClick_Transmute()
    {
        if (_item.ItemType == PitItemType.Trinket)
        {
            PopupManager.Show("Transmute Failed", "You do not own any Transmute Pet Scrolls!");
        }
        else
        {
            PopupManager.Show("Transmute Failed", "Only trinkets can be transmuted into a fighter pet!");
        }
    }

    public void OnClick_Unbind()
    {
        if (ClientManager.Client.DoItemUnbind(_item))
        {
            Hide();
        }
    }

    public void OnClick_Scrap()
    {
        if (ClientManager.Client.DoItemScrap(_item))
        {
            Hide();
        }
    }

    public void OnClick_LinkInChat()
    {
        UiManager.LinkInChat(_item);
        Hide();
    }

    public void OnClick_Armory()
    {
        UiManager.ShowArmory(_item);
    }

    public void OnClick_UseItem()
    {
        BeginUseItem(_item);
    }




    private static IEnumerable<PitItem> GetMyRepairKits()
    {
        // Filtering to consumables first means the cast in the second filter only sees consumable
        // items. The same holds for the kits passed on to OnSelectRepairKit.
        var player = ClientManager.MyPlayer;
        var items = player.Items.Values.Where(o => o.ItemType == PitItemType.Consumable);
        return items
            .Where(o => ((ConsumableItem)o).Type == ConsumableType.RepairKit);
    }
}
