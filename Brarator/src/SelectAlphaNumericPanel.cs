/*
 * A reusable text-entry panel with on-screen letter and number grids. Set resets the panel, fills
 * the title and hint, and stores the submit callback and whether spaces are allowed. Each update
 * strips the input down to letters and digits, plus spaces if allowed. Submitting the field hands
 * the text and the panel itself to the callback. Hiding resets everything, so callers need to call
 * Set each time they show the panel.
 */
using System;
using NUtility.Shared;
using Brarator.Unity;
using TMPro;
using UnityEngine;

public class SelectAlphaNumericPanel : DirePanelBase
{
    public SbTextInput SbInput;
    public GameObject LetterGrid;
    public GameObject NumberGrid;
    public TextMeshProUGUI TitleText;

    private Action<string, SelectAlphaNumericPanel> _onSubmit;
    private bool _allowSpaces;

    internal override void OnTabPressed(SbTextInput activeInput)
    {
        SbInput.ActivateInput();
    }

    /// <summary>
    /// Leaves the letter grid showing and the number grid hidden, and drops the callback.
    /// </summary>
    private void Reset()
    {
        LetterGrid.Enable(false);
        NumberGrid.Disable();
        
        TitleText.text = string.Empty;
        SbInput.Text = string.Empty;
        SbInput.PlaceholderText = string.Empty;
        SbInput.DeactivateInput();
        
        _onSubmit = null;
    }
   
    public void Set(string title, string inputHint, bool allowSpaces,
                    Action<string, SelectAlphaNumericPanel> onSubmit, object state)
    {
        Reset();
        
        TitleText.text = title;
        SbInput.PlaceholderText = inputHint;
        // On mobile the field is not focused automatically.
        if (!SbConfigManager.IS_MOBILE)
            SbInput.ActivateInput();
            
        _allowSpaces = allowSpaces;
        _onSubmit = onSubmit;
    }

    protected override void OnPanelAwake()
    {
        Reset();
        
        SbInput.OnSubmit = OnSubmit;
    }

    private void OnSubmit(string text)
    {
        // While no callback is set, as after Reset, submitting does nothing.
        var callback = _onSubmit;
        callback?.Invoke(text, this);
    }

    #region Abstract Methods

    protected override void OnPanelStart() { }

    protected override void OnPanelDestroy() { }

    protected override void OnPanelShow() { }

    protected override void OnPanelHide()
    {
        Reset();
    }

    protected override void OnPanelUpdate()
    {
        var raw = SbInput.Text;
        // Filtering runs every update, so typed text and text appended by the grid buttons is
        // cleaned within a frame. The text is reassigned only when the filter actually changed it.
        var filtered = raw.StripToAlphaNumeric(_allowSpaces);

        if (!string.Equals(raw, filtered))
            SbInput.Text = filtered;
    }

    #endregion

    #region Event Handlers

    public void OnClick_ToggleNumbers()
    {
        if (LetterGrid.activeSelf)
        {
            LetterGrid.Disable();
            NumberGrid.Enable(false);
        }
        else
        {
            LetterGrid.Enable(false);
            NumberGrid.Disable();
        }
    }

    public void OnClick_Submit(string value)
    {
        // Grid buttons only append their value; the next update filters it.
        SbInput.Text += value;
    }

    public void OnClick_Delete()
    {
        // Clears the whole input rather than one character.
        SbInput.Text = string.Empty;
    }

    #endregion
}
