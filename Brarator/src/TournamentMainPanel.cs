// ReSharper disable InconsistentNaming

public class TournamentMainPanel : DirePanelBase
{
	/// <summary>
	/// All six lifecycle overrides are empty, so this panel adds no behaviour of its own.
	/// </summary>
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
