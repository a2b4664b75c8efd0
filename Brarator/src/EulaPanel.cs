/*
 * Shows the end-user agreement. One button opens its web page; accepting stores a fixed agreement
 * version in the client config, saves it and hides the panel; declining asks to exit the game.
 */
using Brarator.Unity;

public class EulaPanel : DirePanelBase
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

    public void OnClick_Eula()
    {
        SbConfigManager.ShowUrl(SbConfigManager.Instance.EulaUrl);
    }

    public void OnClick_Accept()
    {
        ClientConfig config = SbConfigManager.GetConfig();
        config.LastEulaVersion = 59;
        SbConfigManager.Save();
        Hide();
    }

    public void OnClick_Decline()
    {
        UiManager.PromptExitGame();
    }
}
