/*
 * Presents newly obtained items one at a time from a queue, with use, scrap or equip buttons
 * chosen by the item and the player. Set only enqueues. Each frame the current item is checked,
 * and if it is gone, unloaded or has a NULL location, the next one is dequeued. An item-deleted
 * message clears the current item so the panel moves on, and the panel hides once the queue runs
 * dry.
 */
using System;
using System.Collections.Generic;
using Brarator.Unity;
using TMPro;
using ThePit.Logic.Events;
using ThePit.Logic.Items;
using UnityEngine;
using UnityEngine.UI;

public class NewItemPanel : DirePanelBase
{
    public ItemButton ButtonPrefab;
    public GameObject Container;
    public TextMeshProUGUI ScrapValue;
    public TextMeshProUGUI UseItemText;
    public GameObject EquipItemButton;
    public GameObject UseItemButton;
    public GameObject ScrapItemButton;
    public Image UseItemButtonIcon;

    private ItemButton _button;
    private PitItem _item;
    private readonly Queue<PitItem> _queue = new Queue<PitItem>();

    

    public void Set(PitItem item)
    {
        _queue.Enqueue(item);
    }

    protected override void OnPanelAwake()
    {
        SbBehaviour.Disable(EquipItemButton);
        SbBehaviour.Disable(UseItemButton);
        SbBehaviour.Disable(ScrapItemButton);
        _button = UnityEngine.Object.Instantiate(ButtonPrefab);
        _button.transform.SetParent(Container.transform, false);

        // Subscribed for the panel's lifetime; a deleted item is matched by reference against the
        // one on display.
        MessageManager.Subscribe<ItemDeletedEventArgs>(this, OnItemDeleted);
    }

    private void OnItemDeleted(ItemDeletedEventArgs e)
    {
        if (ReferenceEquals(e.Item, _item))
        {
            _item = null;
        }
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
        _item = null;
        TryNext(false);
    }

    protected override void OnPanelUpdate()
    {
        if (_item == null || _item.IsLoaded == false || _item.Location.Value == ItemLocationType.NULL)
        {
            TryNext();
        }
    }

    private void TryNext(bool hideIfNone = true)
    {
        _item = _queue.Count == 0 ? null : _queue.Dequeue();

        // An invalid dequeued item ends this call without trying the next one. It stays in _item,
        // so the following update calls TryNext again and dequeues further.
        if (_item == null || _item.IsLoaded == false || _item.Location.Value == ItemLocationType.NULL)
        {
            if (hideIfNone)
            {
                Hide();
            }

            return;
        }

        PanelManager.ShowPanel<NewItemPanel>();
        _button.Set(_item, true);
        // Formats with the current culture's digit grouping; with an English culture, 12345 shows
        // as 12,345 Silvers.
        ScrapValue.text = _item.ScrapValue.ToString("#,0") + " Silvers";

        var myPlayer = ClientManager.MyPlayer;

        // Consumable items show only the use button. Scrappable items show scrap, and in both
        // remaining branches equipment not already on a fighter also shows equip.
        if (_item.CanSeeConsumeItem(myPlayer))
        {
            SbBehaviour.Disable(ScrapItemButton);
            SbBehaviour.Enable(UseItemButton, false);
            SbBehaviour.Disable(EquipItemButton);
            UseItemButtonIcon.sprite = DireSpriteManager.GetUseItemIcon(_item);
            UseItemText.text = GetUseItemDescription(_item);
        }
        else if (_item.CanSeeScrapItem(myPlayer))
        {
            SbBehaviour.Enable(ScrapItemButton, false);
            SbBehaviour.Disable(UseItemButton);
            SbBehaviour.SetEnabled(EquipItemButton, _item.IsEquipment && _item.Location.Fighter == null);
        }
        else
        {
            SbBehaviour.Disable(ScrapItemButton);
            SbBehaviour.Disable(UseItemButton);
            SbBehaviour.SetEnabled(EquipItemButton, _item.IsEquipment && _item.Location.Fighter == null);
        }

        DireAudioManager.OnGotSomething();
    }


    /*
     * CALLBACKS
     */

    public void OnClick_Scrap()
    {
        ClientManager.Client.DoItemScrap(_item);
    }

    public void OnClick_UseItem()
    {
        BeginUseItem(_item);
    }
}
