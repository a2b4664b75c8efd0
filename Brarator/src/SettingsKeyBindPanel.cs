/*
 * Lists every key binding as a row in a scroll view, and sends the reset action through a confirm
 * popup. Rows are pooled: OnPanelUpdate reuses existing row buttons each frame, creates new ones
 * only when there are more bindings than rows, and disables any leftover rows.
 */
using Brarator.Unity;
using System;
using System.Linq;
using System.Collections.Generic;
using NUtility.Shared;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class SettingsKeyBindPanel : DirePanelBase
{
	public ScrollRect ListScroll;

	public GameObject ListContainer;

	public SettingsKeyBindPanelButton ButtonPrefab;

	private readonly List<SettingsKeyBindPanelButton> _buttons = new List<SettingsKeyBindPanelButton>();

	internal override void OnEscapePressed()
	{
		OnClick_GoBackToSettings();
	}

	private void Reset()
	{
		// A normalized position of 1 is the top, so the list starts scrolled to the top on awake
		// and on each show.
		ListScroll.verticalNormalizedPosition = 1f;
	}

	protected override void OnPanelAwake()
	{
		Reset();
	}

	protected override void OnPanelStart()
	{
	}

	protected override void OnPanelDestroy()
	{
	}

	protected override void OnPanelShow()
	{
		Reset();
	}

	protected override void OnPanelHide()
	{
	}

	protected override void OnPanelUpdate()
	{
		KeyBindingConfig keybinds = SbConfigManager.GetKeybinds();
		if (keybinds == null)
		{
			// Without a keybinding config, the panel closes itself.
			Hide();
			return;
		}
		int rowIndex = 0;
		foreach (KeyBinding binding in keybinds.Values)
		{
			while (rowIndex >= _buttons.Count)
			{
				SettingsKeyBindPanelButton newButton = UnityEngine.Object.Instantiate(ButtonPrefab);
				_buttons.Add(newButton);
				// Passing worldPositionStays false keeps the prefab's local layout under the
				// container.
				newButton.transform.SetParent(ListContainer.transform, worldPositionStays: false);
			}
			SettingsKeyBindPanelButton row = _buttons[rowIndex];
			rowIndex++;
			row.Set(binding);
		}
		// For example, 12 bindings with 15 pooled rows leaves rows 12 to 14 disabled.
		for (; rowIndex < _buttons.Count; rowIndex++)
		{
			_buttons[rowIndex].Disable();
		}
	}

	public void OnClick_GoBackToSettings()
	{
		Hide();
		PanelManager.ShowPanel<SettingsPanel>();
	}

	public void OnClick_ResetToDefault()
	{
		// The reset runs only if the player accepts the popup.
		PopupManager.ShowAcceptDecline(0, "Reset Keybinds", "Really reset keybindings?", UiManager.ResetKeybinds, null);
	}
}
