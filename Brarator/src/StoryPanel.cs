/*
 * Panel that shows a single block of story text; the text is cleared on awake and replaced by Set,
 * and the other lifecycle hooks are empty.
 */
using TMPro;

// ReSharper disable InconsistentNaming

public class StoryPanel : DirePanelBase
{
	public TextMeshProUGUI StoryText;
	
	protected override void OnPanelAwake()
	{
		StoryText.text = string.Empty;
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

	public void Set(string text)
	{
		StoryText.text = text;
	}
}
