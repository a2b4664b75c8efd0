/// <summary>
/// Panel whose lifecycle hooks are all empty, so everything it does comes from DirePanelBase.
/// </summary>
public class NotEnoughSilversPanel : DirePanelBase
{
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
    }

    protected override void OnPanelUpdate()
    {
    }
}
