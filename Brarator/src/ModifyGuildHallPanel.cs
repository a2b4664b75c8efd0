/*
 * Lets the player edit the guild hall room held in _node by chaining to chooser panels, then
 * sending the chosen edit to ClientManager.Client. Set must supply the node before a button is
 * used, and hiding clears it. Destroy, swap and close offer the node's open paths as directions,
 * while build and open offer its closed paths.
 */
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;

public class ModifyGuildHallPanel : DirePanelBase
{
    /// <summary>
    /// Every callback reads this field when the choice completes, not when the button was pressed,
    /// so it must still hold the node at that point.
    /// </summary>
    private DungeonNode _node;

    public void Set(DungeonNode node)
    {
        _node = node;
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
        _node = null;
    }
    protected override void OnPanelUpdate()
    {
    }


    /*
     * CALLBACKS
     */

    public void OnClick_DonateSilvers()
    {
        var panel = PanelManager.ShowPanel<NumberEntryPanel>();
        // The number panel is shown with its default maximum, and the amount entered there is
        // passed straight to DoGuildDeposit.
        panel.Set("Donate Silvers", delegate(int silvers)
        {
            ClientManager.Client.DoGuildDeposit(silvers);
        });
    }

    public void OnClick_DestroyRoom()
    {
        var panel = PanelManager.ShowPanel<SelectDirectionPanel>();
        panel.SetOpenPaths("Destroy Room Direction", _node, delegate(Direction o)
        {
            ClientManager.Client.DoGuildHallEdit(_node, GuildHallEdit.DestroyRoom, o);
        });
    }

    public void OnClick_BuildRoom()
    {
        var panel = PanelManager.ShowPanel<SelectDirectionPanel>();
        panel.SetClosedPaths("Build Room Direction", _node, OnBuildRoomSelectDirection);
    }

    /// <summary>
    /// Building takes two steps: the direction from the first chooser is kept in the closure while
    /// a second panel picks the room's map type.
    /// </summary>
    private void OnBuildRoomSelectDirection(Direction dir)
    {
        var room = PanelManager.ShowPanel<SelectGuildHallRoomPanel>();
        room.Set(delegate(MapType map)
        {
            ClientManager.Client.DoGuildHallEdit(_node, GuildHallEdit.BuildRoom, dir, map);
        });
    }

    public void OnClick_SwapRoom()
    {
        var panel = PanelManager.ShowPanel<SelectDirectionPanel>();
        panel.SetOpenPaths("Swap Room Direction", _node, delegate(Direction o)
        {
            ClientManager.Client.DoGuildHallEdit(_node, GuildHallEdit.SwapRoom, o);
        });
    }

    public void OnClick_OpenPath()
    {
        var panel = PanelManager.ShowPanel<SelectDirectionPanel>();
        panel.SetClosedPaths("Open Path Direction", _node, delegate(Direction o)
        {
            ClientManager.Client.DoGuildHallEdit(_node, GuildHallEdit.TogglePath, o);
        });
    }

    public void OnClick_ClosePath()
    {
        var panel = PanelManager.ShowPanel<SelectDirectionPanel>();
        panel.SetOpenPaths("Close Path Direction", _node, delegate(Direction o)
        {
            // Opening and closing a path both send TogglePath; the only difference is which
            // directions the chooser offers.
            ClientManager.Client.DoGuildHallEdit(_node, GuildHallEdit.TogglePath, o);
        });
    }
}
