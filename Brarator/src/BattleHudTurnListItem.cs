/*
 * Drives one entry in the battle HUD's turn list: it shows a fighter's name and an action-time
 * readout, and hovering or clicking it links the list to the 3D battle view. Set binds a fighter
 * each time it is called and eases the shown action time toward the fighter's value. Pointer enter
 * hands camera focus to that fighter and changes health-bar visibility, and pointer exit restores
 * both. Reset runs on start and on disable so that a pooled entry never leaves the camera locked
 * onto a fighter it no longer shows.
 */
using Brarator.Unity;
using ThePit.Logic.Battles;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using NUtility.Shared;

public class BattleHudTurnListItem : SbBehaviour , IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
	public TextMeshProUGUI Name;
	public TextMeshProUGUI TurnCount;
	public GameObject SelectedGraphic;
	public Color OffColor;

	private RectTransform _xform;
	private float _displayActionTime = 0;

	public FighterInstance Fighter { get; private set; }
	/// <summary>
	/// Reads the RectTransform cached in Awake, so it is only valid after Awake has run.
	/// </summary>
	public float Height { get { return _xform.rect.height; } }
	public int ActionTime { get; private set; } = 0;
	public bool IsCameraOverrideTarget
	{
		get
		{
			if(Fighter == null) { return false; }
			var target = DireBattleManager.FocusOverrideFighter;
			return target != null && target.MyInstance == Fighter;
		}
	}

	void Awake()
	{
		_xform = GetComponent<RectTransform>();
	}

	void Start()
	{
		Reset();
	}

	void OnDisable()
	{
		Reset();
	}

	private void Reset()
	{
		// This must run while Fighter is still set, because IsCameraOverrideTarget compares
		// against Fighter, and clearing it first would leave the camera override and hidden health
		// bars behind.
		if(IsCameraOverrideTarget)
		{
			OnPointerExit(null);
		}

		Disable(SelectedGraphic);

		_displayActionTime = 0;
		ActionTime = 0;
		Fighter = null;
	}

	public void Set(FighterInstance fighter)
	{
		this.Enable();
		Fighter = fighter;

		// The highlight shows when the camera is already overridden onto this fighter.
		SetEnabled(SelectedGraphic, IsCameraOverrideTarget);

		SetTargetActionTime(fighter.ActionTime);

		Name.text = fighter.Name;
		Name.color = UiManager.GetBattleColor(fighter);
	}

	private void SetTargetActionTime(int actionTime)
	{
		ActionTime = actionTime;
		// Each call moves the shown value one step toward the target, so it converges only across
		// repeated Set calls. Example: shown 0, target 50, deltaTime 0.02 gives a factor of 0.1
		// and a new value of 5.0. Gaps under 0.1 or over 100 snap straight to the target.
		var diff = _displayActionTime - actionTime;
		if(diff < 0.1f && diff > -0.1f || diff > 100 || diff < -100) //range check so we don't go forever
		{
			_displayActionTime = actionTime;
		}
		else
		{
			_displayActionTime = Mathf.Lerp(_displayActionTime, actionTime, Time.deltaTime * 5);
		}

		TurnCount.text = _displayActionTime.IsNearZero() ? string.Empty : _displayActionTime.ToString("0.0");
	}

	public void LerpToY(float targetY)
	{
		// X and Z are forced to 0, and each call covers deltaTime*3 of the remaining distance.
		if(targetY.NearEquals(transform.localPosition.y)) { return; }

		transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(0, targetY, 0), Time.deltaTime * 3);
	}

	public void OnPointerClick(PointerEventData e)
	{
		switch(e.button)
		{
			case PointerEventData.InputButton.Left:
			case PointerEventData.InputButton.Right:
				// Clears the hover focus before opening the panel. Other mouse buttons do nothing.
				OnPointerExit(e);
				var battle = ClientManager.Battle;
				if(battle == null) { break; }

				var panel = PanelManager.ShowPanel<FighterListPanel>();
				panel.SetBattle(battle);
				if(Fighter != null) { UiManager.Inspect(Fighter.MyFighter); }
				break;
		}
	}

	public void OnPointerEnter(PointerEventData e)
	{
		if(Fighter == null)
		{
			DireBattleManager.ShowAllHealthBars();
		}
		else
		{
			DireBattleManager.HideAllHealthBars(Fighter);
		}

		// Focus is taken from DireBattleManager's lookup for this entry's fighter and is not
		// cleared here.
		var fighter = DireBattleManager.Get(Fighter);
		DireBattleManager.OverrideCameraFocus(fighter);
	}

	public void OnPointerExit(PointerEventData e)
	{
		DireBattleManager.ShowAllHealthBars();
		DireBattleManager.OverrideCameraFocus(null);
	}
}
