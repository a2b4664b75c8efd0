/*
 * A super-user panel that acts on one fighter. Set stores the fighter, and each update shows its
 * name. Each button collects a value through a picker panel (relic, player name, stat and value,
 * level, type, race or rarity). The matching DoSuper* client call then runs, with the stored
 * fighter passed in. Hiding the panel clears the fighter, and the name text then goes empty.
 */
using System.Collections.Generic;
using TMPro;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;

public class FighterSuperUserPanel : DirePanelBase
{
    public TextMeshProUGUI FighterNameText;

    private PitFighter _fighter;

    public void Set( PitFighter fighter )
    {
        _fighter    = fighter;
        Refresh();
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
        // The fighter is cleared on hide, so the panel doesn't keep a fighter from an earlier Set.
        _fighter    = null;
    }

    protected override void OnPanelUpdate()
    {
        Refresh();
    }

    private void Refresh()
    {
        FighterNameText.text    = _fighter == null ? string.Empty : _fighter.Name;
    }

    public void OnClick_Clone()
    {
        ClientManager.Client.DoSuperClone(_fighter);
    }

    public void OnClick_Enhance()
    {
        // The fighter's current relic bonus is marked as selected in the option list.
        DungeonRelic currentBonus   = _fighter.Stats.RelicBonus;
        List<ISelectTextOption> options = new List<ISelectTextOption>();
        foreach(DungeonRelic relic in DungeonRelic.AllRelics)
        {
            // The relic is stored as the option's state, and OnRelicSelected casts it back.
            options.Add(new SelectTextOption(relic.BonusDescription, null, relic, currentBonus == relic));
        }

        SelectTextListPanel listPanel   = PanelManager.ShowPanel<SelectTextListPanel>();
        listPanel.Set("Enhance Fighter", options, OnRelicSelected, null);
    }

    private void OnRelicSelected( ISelectTextOption option )
    {
        DungeonRelic relic  = (DungeonRelic)option.State;
        ClientManager.Client.DoSuperEnhance(_fighter, relic);
    }

    public void OnClick_GiveToPlayer()
    {
        TextEntryPanel panel    = PanelManager.ShowPanel<TextEntryPanel>();
        panel.SetPlayerName($"Move {_fighter.Name}", "Enter Player Name", value =>
        {
            ClientManager.Client.DoSuperMove(_fighter, value);
        });
    }

    public void OnClick_SetStat()
    {
        SelectStatTypePanel listPanel   = PanelManager.ShowPanel<SelectStatTypePanel>();
        listPanel.Set(false, OnSetStat_StatSelected);
    }

    private void OnSetStat_StatSelected( StatType stat )
    {
        TextEntryPanel textEntry    = PanelManager.ShowPanel<TextEntryPanel>();
        // float.Parse reads the entered text using the current culture's number format.
        textEntry.SetFloat($"Set Stat: {stat.GetName()}", "Decimal", s=>
        {
            ClientManager.Client.DoSuperModStat(_fighter, stat, float.Parse(s));
        });
    }

    public void OnClick_SetLevel()
    {
        SelectNumberPanel panel = PanelManager.ShowPanel<SelectNumberPanel>();
        // Only the chosen number is used. The callback's second argument is ignored.
        panel.Set($"Set Level: {_fighter.Name}", (i,o)=>
        {
            ClientManager.Client.DoSuperModLevel(_fighter, i);
        }, null);
    }

    public void OnClick_SetType()
    {
        SelectFighterTypePanel panel    = PanelManager.ShowPanel<SelectFighterTypePanel>();
        panel.Set(false, true, true, OnSelectFighterTypeCallback);
    }

    private void OnSelectFighterTypeCallback( FighterType type, bool isHardcore )
    {
        ClientManager.Client.DoSuperModType(_fighter, type, isHardcore); 
    }

    public void OnClick_SetRace()
    {
        List<ISelectTextOption> options = new List<ISelectTextOption>();
        foreach(RaceType race in PitConstants.RaceTypes)
        {
            // The fighter's current race is preselected, and the chosen option's state is cast
            // back to RaceType.
            options.Add(new SelectTextOption(race.GetName(), null, race, race == _fighter.Race));
        }

        SelectTextListPanel listPanel   = PanelManager.ShowPanel<SelectTextListPanel>();
        listPanel.Set($"Set Race: {_fighter.Name}", options, o=>ClientManager.Client.DoSuperModRace(_fighter, (RaceType)o.State), null);
    }

    public void OnClick_SetRarity()
    {
        SelectRarityTypePanel listPanel = PanelManager.ShowPanel<SelectRarityTypePanel>();
        listPanel.Set(rarity=>ClientManager.Client.DoSuperModRarity(_fighter, rarity), false, true);
    }
}
