/*
 * Single text prompt panel with a title and one SbInput, whose submitted text goes to a callback
 * given through Set. The Set* presets fix the character limit, content type and validation for
 * common cases such as numbers, names and codes, all on a single line. Submitting hides the panel
 * and then calls the stored callback. Awake wires the input's submit hook, and both awake and hide
 * run Reset to clear the input, title and callback.
 */
using System;
using Brarator.Unity;
using NUtility.Shared;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable InconsistentNaming

public class TextEntryPanel : DirePanelBase
{
	public SbTextInput SbInput;
	public TextMeshProUGUI TitleText;
	
	private Action<string> _onSubmit;
	
	/// <summary>
	/// Tab always reactivates this panel's own input, whichever input was active.
	/// </summary>
	internal override void OnTabPressed(SbTextInput activeInput)
	{
		SbInput.ActivateInput();
	}

	public void Set(string title, string hint, int characterLimit, InputField.ContentType content, InputField.CharacterValidation validation, InputField.InputType inputType, TouchScreenKeyboardType keyboardType, InputField.LineType lineType, Action<string> onSubmit)
	{
		_onSubmit = onSubmit;
		TitleText.text = title;
		SbInput.Set(hint, characterLimit, content, validation, inputType, keyboardType, lineType);
	}

	/// <summary>
	/// The two numeric presets share a limit of 9 characters and differ only in content type and
	/// validation.
	/// </summary>
	public void SetFloat(string title, string hint, Action<string> onSubmit)
	{
		Set(title, hint, 9, InputField.ContentType.DecimalNumber, InputField.CharacterValidation.Decimal, InputField.InputType.Standard, TouchScreenKeyboardType.Default, InputField.LineType.SingleLine, onSubmit);
	}
	public void SetInt(string title, string hint, Action<string> onSubmit)
	{
		Set(title, hint, 9, InputField.ContentType.IntegerNumber, InputField.CharacterValidation.Integer, InputField.InputType.Standard, TouchScreenKeyboardType.Default, InputField.LineType.SingleLine, onSubmit);
	}
	public void SetFighterName(string title, string hint, Action<string> onSubmit)
	{
		Set(title, hint, NameUtility.ENTITY_NAME_MAX_LENGTH, InputField.ContentType.Standard, InputField.CharacterValidation.None, InputField.InputType.Standard, TouchScreenKeyboardType.Default, InputField.LineType.SingleLine, onSubmit);
	}
	/// <summary>
	/// Guild names use the Alphanumeric content type, unlike the other name presets, which allow
	/// standard content without validation.
	/// </summary>
	public void SetGuildName(string title, string hint, Action<string> onSubmit)
	{
		Set(title, hint, NameUtility.GUILD_NAME_MAX_LENGTH, InputField.ContentType.Alphanumeric, InputField.CharacterValidation.None, InputField.InputType.Standard, TouchScreenKeyboardType.Default, InputField.LineType.SingleLine, onSubmit);
	}
	public void SetItemName(string title, string hint, Action<string> onSubmit)
	{
		Set(title, hint, NameUtility.ITEM_NAME_MAX_LENGTH, InputField.ContentType.Standard, InputField.CharacterValidation.None, InputField.InputType.Standard, TouchScreenKeyboardType.Default, InputField.LineType.SingleLine, onSubmit);
	}
	public void SetPlayerName(string title, string hint, Action<string> onSubmit)
	{
		Set(title, hint, NameUtility.PLAYER_NAME_MAX_LENGTH, InputField.ContentType.Standard, InputField.CharacterValidation.None, InputField.InputType.Standard, TouchScreenKeyboardType.Default, InputField.LineType.SingleLine, onSubmit);
	}
	public void SetPlayerTitle(string title, string hint, Action<string> onSubmit)
	{
		Set(title, hint, NameUtility.PLAYER_TITLE_MAX_LENGTH, InputField.ContentType.Standard, InputField.CharacterValidation.None, InputField.InputType.Standard, TouchScreenKeyboardType.Default, InputField.LineType.SingleLine, onSubmit);
	}
	/// <summary>
	/// Promo codes use a fixed 30-character limit instead of a NameUtility constant.
	/// </summary>
	public void SetPromoCode(string title, string hint, Action<string> onSubmit)
	{
		Set(title, hint, 30, InputField.ContentType.Standard, InputField.CharacterValidation.None, InputField.InputType.Standard, TouchScreenKeyboardType.Default, InputField.LineType.SingleLine, onSubmit);
	}
	public void SetGuildMotd(string title, string hint, Action<string> onSubmit)
	{
		Set(title, hint, NameUtility.GUILD_MOTD_MAX_LENGTH, InputField.ContentType.Standard, InputField.CharacterValidation.None, InputField.InputType.Standard, TouchScreenKeyboardType.Default, InputField.LineType.SingleLine, onSubmit);
	}

	/// <summary>
	/// Returns the panel to blank: text and placeholder are emptied, the input is deactivated, the
	/// status bar is no longer hidden and the callback is dropped.
	/// </summary>
	private void Reset()
	{
		SbInput.Text = string.Empty;
		SbInput.PlaceholderText = string.Empty;
		SbInput.DeactivateInput();
		TitleText.text = string.Empty;
		HideStatusBar = false;
		_onSubmit = null;
	}

	protected override void OnPanelAwake()
	{
		// The submit hook is wired once here and Reset leaves it in place, so later Set calls only
		// change the stored callback.
		SbInput.OnSubmit = OnInputSubmit;
		Reset();
	}

	private void OnInputSubmit(string text)
	{
		// The callback is read before Hide so that it still runs even if hiding reaches
		// OnPanelHide, whose Reset nulls _onSubmit; the callback then runs with the panel already
		// hidden.
		var copyOnSubmit = _onSubmit;
		Hide();
		copyOnSubmit?.Invoke(text);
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
		
	}
	
	public void OnClick_Clear()
	{
		// Empties the typed text only; the title, hint and callback stay set.
		SbInput.Text = string.Empty;
	}
}
