/*
 * Drives a reusable list button that shows a label, an optional subtitle and an optional delete
 * button. Set fills the text and stores a click callback with its state and a delete callback with
 * its option, and OnClick and OnClick_Delete invoke them. Reset runs on Awake and OnDisable, so a
 * re-enabled button holds no callbacks or text from before until Set is called again.
 */
using System;
using UnityEngine;
using ThePit.Logic;

public class DireButton : Brarator.Unity.SbBehaviour
{
    //
    // Inspector
    //
    public TMPro.TextMeshProUGUI ButtonTextNoSubtitle;

    public TMPro.TextMeshProUGUI ButtonTextWithSubtitle;

    public TMPro.TextMeshProUGUI ButtonTextSubtitle;

    public GameObject DeleteButton;

    public UnityEngine.UI.Image ButtonForeground;

    //
    // Data
    //
    private object _callbackState;
    private Action<DireButton, object> _callback;

    private Action<ISelectTextOption> _onDeleteCallback;
    private ISelectTextOption _deleteCallbackState;
    
    //
    // MonoBehaviour
    //
    
    private void Awake()
    {
        Reset();
    }

    private void OnDisable()
    {
        Reset();
    }

    //
    // Methods
    //

    private void Reset()
    {
        Disable(DeleteButton);

        _callback = null;
        _callbackState = null;
        _onDeleteCallback = null;
        _deleteCallbackState = null;
        
        if (ButtonTextNoSubtitle != null)
        {
            ButtonTextNoSubtitle.text = string.Empty;
        }
        if (ButtonTextWithSubtitle != null)
        {
            ButtonTextWithSubtitle.text = string.Empty;
        }
        if (ButtonTextSubtitle != null)
        {
            ButtonTextSubtitle.text = string.Empty;
        }
    }

    /// <summary>
    /// With an empty subtitle, the single-line text is used if it is assigned; otherwise the
    /// two-line pair is used if both parts are assigned. Example: an empty subtitle with no
    /// single-line text falls through to the pair with a blank subtitle. If neither layout applies,
    /// no text is written but the callbacks are still stored. Only the main text gets textColor.
    /// </summary>
    public void Set(string text, string subtitle, Color32 textColor, Action<DireButton, object> onClickCallback, object onClickState, Action<ISelectTextOption> onDeleteCallback, ISelectTextOption deleteCallbackState)
    {
        Enable();
        if (ButtonTextNoSubtitle != null && string.IsNullOrEmpty(subtitle))
        {
            if (ButtonTextWithSubtitle != null)
            {
                Disable(ButtonTextWithSubtitle.gameObject);
            }

            if (ButtonTextSubtitle != null)
            {
                Disable(ButtonTextSubtitle.gameObject);
            }

            Enable(ButtonTextNoSubtitle.gameObject);
            ButtonTextNoSubtitle.text = text;
            ButtonTextNoSubtitle.color = textColor;
        }
        else if (ButtonTextWithSubtitle != null && ButtonTextSubtitle != null)
        {
            if (ButtonTextNoSubtitle != null)
            {
                Disable(ButtonTextNoSubtitle.gameObject);
            }

            Enable(ButtonTextWithSubtitle.gameObject);
            Enable(ButtonTextSubtitle.gameObject);
            ButtonTextWithSubtitle.text = text;
            ButtonTextWithSubtitle.color = textColor;
            ButtonTextSubtitle.text = subtitle;
        }

        _callback = onClickCallback;
        _callbackState = onClickState;
        _onDeleteCallback = onDeleteCallback;
        _deleteCallbackState = deleteCallbackState;
        // The delete button is shown only when a delete callback was given.
        SetEnabled(DeleteButton, _onDeleteCallback != null);
    }
    
    /// <summary>
    /// The callback receives this button together with the state passed to Set; with no callback
    /// stored the click does nothing.
    /// </summary>
    public void OnClick()
    {
        if (_callback != null)
        {
            _callback(this, _callbackState);
        }
    }

    public void OnClick_Delete()
    {
        if (_onDeleteCallback != null)
        {
            _onDeleteCallback(_deleteCallbackState);
        }
    }
}
