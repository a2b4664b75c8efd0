/*
 * Offers direct editing actions for one item. Each button opens a picker panel (text list, text
 * entry, number, stat or rarity) and passes the chosen value to the matching DoSuper call on the
 * client. Set stores the item and shows its name, which is refreshed on each panel update. The
 * item is cleared when the panel hides. Relic, stat and enchant actions check that the item is an
 * EquipmentItem and do nothing otherwise.
 */
using System.Collections.Generic;
using Brarator.Unity;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Items;
using UnityEngine;


public class ItemSuperUserPanel : DirePanelBase
{
    public TextMeshProUGUI ItemNameText = null;

    private PitItem _item;

    
    public void Set(PitItem item)
    {
        this._item = item;
        this.Refresh();
    }


    protected override void OnPanelAwake()
    {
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
        this._item = null;
    }


    protected override void OnPanelUpdate()
    {
        this.Refresh();
    }

    private void Refresh()
    {
        this.ItemNameText.text = this._item == null ? string.Empty : this._item.Name;
    }
    
    
    public void OnClick_Clone()
    {
        ClientManager.Client.DoSuperClone(this._item);
    }

    public void OnClick_Enhance()
    {
        if (!(this._item is EquipmentItem equipment))
        {
            return;
        }

        // Each option carries its relic as State for OnRelicSelected, and the relic already on the
        // item is pre-selected.
        DungeonRelic curValue = equipment.Stats.RelicBonus;
        List<ISelectTextOption> options = new List<ISelectTextOption>();
        foreach (DungeonRelic relic in DungeonRelic.AllRelics)
        {
            options.Add(new SelectTextOption(relic.BonusDescription, null, relic, curValue == relic));
        }

        SelectTextListPanel panel = PanelManager.ShowPanel<SelectTextListPanel>();
        panel.Set("Enhance Item", options, this.OnRelicSelected);
    }

    private void OnRelicSelected(ISelectTextOption option)
    {
        // The item type is checked again at selection time because the callback reads _item when
        // it runs, not when the list was opened.
        if (!(this._item is EquipmentItem equipment))
        {
            return;
        }

        DungeonRelic relic = (DungeonRelic) option.State;
        
        ClientManager.Client.DoSuperEnhance(equipment, relic);
    }


    public void OnClick_ChangeName()
    {
        TextEntryPanel panel = PanelManager.ShowPanel<TextEntryPanel>();
        // The lambda reads _item when the name is submitted, not when this panel opens.
        panel.SetItemName("Rename " + this._item.Name, "Enter Item Name",
            value => { ClientManager.Client.DoSuperSetName(this._item, value); });
    }

    public void OnClick_GiveToPlayer()
    {
        TextEntryPanel panel = PanelManager.ShowPanel<TextEntryPanel>();
        panel.SetPlayerName("Move " + this._item.Name, "Enter Player Name",
            value => { ClientManager.Client.DoSuperMove(this._item, value); });
    }


    public void OnClick_SetStat()
    {
        SelectStatTypePanel panel = PanelManager.ShowPanel<SelectStatTypePanel>();
        panel.Set(false, this.OnSetStat_StatSelected);
    }

    private void OnSetStat_StatSelected(StatType stat)
    {
        if (this._item is EquipmentItem equipment)
        {
            TextEntryPanel panel = PanelManager.ShowPanel<TextEntryPanel>();
            // float.Parse uses the current culture and throws on text it cannot parse.
            panel.SetFloat("Set Stat: " + stat.GetName(), "Decimal",
                s => { ClientManager.Client.DoSuperModStat(equipment, stat, float.Parse(s)); });
        }
    }


    public void OnClick_SetLevel()
    {
        SelectNumberPanel panel = PanelManager.ShowPanel<SelectNumberPanel>();
        // The second value passed to the number callback is ignored.
        panel.Set("Set Level: " + this._item.Name, (i, _) => {
            ClientManager.Client.DoSuperModLevel(this._item, i); 
        });
    }

    public void OnClick_SetRarity()
    {
        SelectRarityTypePanel panel = PanelManager.ShowPanel<SelectRarityTypePanel>();
        panel.Set(rarity => { ClientManager.Client.DoSuperModRarity(this._item, rarity); });
    }
    
    public void OnClick_SetEnchant()
    {
        if (this._item is EquipmentItem weapon)
        {
            List<ISelectTextOption> options = new List<ISelectTextOption>();

            foreach (EnchantType enchant in NUtility.Shared.EnumUtil.GetValues<EnchantType>())
            {
                options.Add(new SelectTextOption(enchant.ToString(), null, enchant, enchant == weapon.Enchant));
            }

            SelectTextListPanel list = PanelManager.ShowPanel<SelectTextListPanel>();
            list.Set("Set Enchant: " + weapon.Name, options, this.OnSetEnchantCallback);
        }
    }

    private void OnSetEnchantCallback(ISelectTextOption option)
    {
        // Options were created selected when they matched the item's current enchant, so choosing
        // a selected option sends nothing.
        if (option.IsSelected)
        {
            return;
        }
        
        if (this._item is EquipmentItem weapon)
        {
            EnchantType type = (EnchantType) option.State;
            ClientManager.Client.DoSuperModEnchant(weapon, type);
        }
    }
}
