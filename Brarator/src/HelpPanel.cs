/*
 * Help menu panel with no lifecycle behaviour of its own. Its handlers open the new player guide
 * or pass the contact, wiki and forum addresses from the config manager to
 * SbConfigManager.ShowUrl.
 */
using Brarator.Unity;
using ThePit.Logic.Players;

public class HelpPanel : DirePanelBase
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




    public void OnClick_NewPlayerGuide()
    {
        PanelManager.ShowPanel<NewPlayerGuidePanel>();
    }

    public void OnClick_ContactUs()
    {
        // The address is read from the singleton on each click.
        SbConfigManager.ShowUrl(SbManager<SbConfigManager>.Instance.ContactUsUrl);
    }

    public void OnClick_Wiki()
    {
        SbConfigManager.ShowUrl(SbManager<SbConfigManager>.Instance.WikiUrl);
    }

    public void OnClick_Forum()
    {
        SbConfigManager.ShowUrl(SbManager<SbConfigManager>.Instance.ForumsUrl);
    }
}
