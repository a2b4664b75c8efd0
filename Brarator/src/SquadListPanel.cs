/*
 * Shows a scrollable list of squad buttons for a caller-supplied set of squads, and each button
 * reports its selection through one shared callback. Set stores the inputs, scrolls to the top and
 * then runs OnPanelUpdate. OnPanelUpdate fills a pooled list of buttons, creating entries only
 * when more are needed and disabling the leftovers. Awake and hide both run Reset, which drops the
 * squads, so a later update hides the panel until Set is called again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarator.Unity;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Players;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable InconsistentNaming

public class SquadListPanel : DirePanelBase
{
	public TextMeshProUGUI TitleText;
	public ScrollRect SquadListScroll;
	public GameObject SquadListContainer;
	public GameObject EmptyQueryWarning;
	public GameObject CreateSquadButton;
	public SquadListButton SquadButtonPrefab;
	
	/// <summary>
	/// Pool of buttons that only grows; entries beyond the current squad count are disabled, not
	/// destroyed.
	/// </summary>
	private readonly List<SquadListButton> _listElements = new List<SquadListButton>();
	
	private IEnumerable<PitSquad> _squads;
	private Action<PitSquad> _onSelectCallback;
	private bool _showCreateSquad;
	
	public void Set(string title, bool showCreateSquad, IEnumerable<PitSquad> squads, Action<PitSquad> onSelectCallback)
	{
		TitleText.text = title;
		_showCreateSquad = showCreateSquad;
		_squads = squads;
		_onSelectCallback = onSelectCallback;
		
		SquadListScroll.verticalNormalizedPosition = 1;
		
		OnPanelUpdate();
	}
	
	private void Reset()
	{
		TitleText.text = string.Empty;
		EmptyQueryWarning.Disable();
		SquadListScroll.verticalNormalizedPosition = 1;
		_listElements.ForEach(o => o.Disable());
		_squads = null;
		_onSelectCallback = null;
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

	}

	protected override void OnPanelHide()
	{
		Reset();
	}

	protected override void OnPanelUpdate()
	{
		if (_squads is null)
		{
			Hide();
			return;
		}

		var player = ClientManager.MyPlayer;
		// The squads are enumerated once into an array, so the loop works on a fixed snapshot of
		// the sequence.
		var squads = _squads.ToArray();
		int i = 0;
		
		foreach (var squad in squads)
		{
			while (_listElements.Count <= i)
			{
				var newEntry = Instantiate(SquadButtonPrefab);
				newEntry.transform.SetParent(SquadListContainer.transform, false);
				_listElements.Add(newEntry);
				// Each new entry is parented after the create button, so the button is moved back
				// to the end of the list.
				CreateSquadButton.BringToFront();
			}
			var element = _listElements[i];
			i++;
			element.Set(player, squad, _onSelectCallback);
		}

		// Creation is offered only below eight squads: with 7 squads the button shows, and with 8
		// it hides.
		CreateSquadButton.SetEnabled(_showCreateSquad && player.Squads.Count < 8);
		EmptyQueryWarning.SetEnabled(i <= 0);
		
		// Hide the unused (stale) list entries
		for (; i < _listElements.Count; i++)
			_listElements[i].Disable();
	}
}
