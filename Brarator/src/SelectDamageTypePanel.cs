/*
 * Offers a choice of damage type. OnPanelStart labels and colours each type in
 * PitConstants.DamageTypes through GetText. Set fills the title and null-button text, stores the
 * callback, and shows or hides the null and physical buttons. Every button goes through Select,
 * which hides the panel and then passes the chosen type to the stored callback.
 */
using System;
using Brarator.Unity;
using ThePit.Logic.Items;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SelectDamageTypePanel : DirePanelBase
{
    public GameObject NullButton;
    public GameObject PhysicalButton;
    public TextMeshProUGUI TitleText;

    public TextMeshProUGUI NullButtonText;
    public TextMeshProUGUI Physical;
    public TextMeshProUGUI Lightning;
    public TextMeshProUGUI Fire;
    public TextMeshProUGUI Frost;
    public TextMeshProUGUI Poison;
    public TextMeshProUGUI Disease;
    public TextMeshProUGUI Holy;

    private Action<DamageType> _callback;

    public void Set(string title, string nullButtonText, Action<DamageType> callback,
                    bool allowNull, bool allowPhysical = false)
    {
        TitleText.text = title;
        NullButtonText.text = nullButtonText;
        _callback = callback;
        
        // The Physical button stays hidden unless the caller asks for it, since allowPhysical
        // defaults to false.
        NullButton.SetEnabled(allowNull);
        PhysicalButton.SetEnabled(allowPhysical);
    }

    #region Abstract Methods

    protected override void OnPanelAwake() { }

    protected override void OnPanelStart()
    {
        // Any listed type without its own label field writes its name and colour onto the null
        // button's text.
        foreach (var type in ThePit.Logic.PitConstants.DamageTypes)
        {
            var text = GetText(type);
            text.text = type.GetName();
            text.color = UiManager.GetColor(type);
        }
    }

    protected override void OnPanelDestroy() { }

    protected override void OnPanelShow() { }

    protected override void OnPanelHide()
    {
        _callback = null;
    }

    protected override void OnPanelUpdate() { }

    #endregion

    #region Event Handlers

	public void OnClick_Null() => Select(DamageType.NULL);

	public void OnClick_Physical() => Select(DamageType.Physical);

	public void OnClick_Lightning() => Select(DamageType.Lightning);

	public void OnClick_Fire() => Select(DamageType.Fire);

	public void OnClick_Frost() => Select(DamageType.Frost);

	public void OnClick_Poison() => Select(DamageType.Poison);

	public void OnClick_Disease() => Select(DamageType.Disease);

	public void OnClick_Holy() => Select(DamageType.Holy);

	private void Select(DamageType type)
	{
		// The callback is copied before Hide because Hide clears _callback through OnPanelHide;
		// without the copy, the choice would never be delivered.
		var callback = _callback;
		Hide();
		callback?.Invoke(type);
	}

    /// <summary>
    /// Any type without its own label, including NULL, falls back to the null button's text.
    /// </summary>
    public TextMeshProUGUI GetText(DamageType type)
    {
        switch (type)
        {
            case DamageType.NULL:
            default:
                return NullButtonText;
            case DamageType.Physical:
                return Physical;
            case DamageType.Lightning:
                return Lightning;
            case DamageType.Fire:
                return Fire;
            case DamageType.Frost:
                return Frost;
            case DamageType.Poison:
                return Poison;
            case DamageType.Disease:
                return Disease;
            case DamageType.Holy:
                return Holy;
        }
    }

    #endregion
}
