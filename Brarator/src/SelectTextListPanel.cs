/*
 * Shows a titled, scrollable list of text options built from pooled buttons and returns the
 * clicked option to the caller. Set stores the options and callbacks and builds the list at once.
 * Later updates rebuild it from the same options, reusing buttons and hiding leftovers. Hiding
 * resets everything, and an update with no options hides the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarator.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plain holder for one option: State carries the caller's value back, and IsSelected makes the
/// entry show starred and green.
/// </summary>
public class SelectTextOption : ISelectTextOption {
    public SelectTextOption(string text, string subtitle, object state, bool isSelected = false) {
        Text = text;
        Subtitle = subtitle;
        State = state;
        IsSelected = isSelected;
    }

    public string Text { get; private set; }
    public string Subtitle { get; private set; }
    public object State { get; private set; }
    public bool IsSelected { get; set; }
}

public class SelectTextListPanel : DirePanelBase {
    public ScrollRect ListScroll;
    public GameObject Container;
    public GameObject EmptyQueryWarning;
    public DireButton ButtonPrefab;
    public TextMeshProUGUI TitleText;

    /// <summary>
    /// Buttons are created on demand and kept for reuse; Reset only disables them.
    /// </summary>
    private readonly List<DireButton> _pool = new List<DireButton>();
    private Action<ISelectTextOption> _callback;
    private Action<ISelectTextOption> _deleteCallback;
    /// <summary>
    /// Kept as an enumerable and enumerated on every update, so a lazy query passed to Set is
    /// evaluated again each time.
    /// </summary>
    private IEnumerable<ISelectTextOption> _options;

    public void Set(string title, IEnumerable<ISelectTextOption> options,
        Action<ISelectTextOption> onSelectCallback, Action<ISelectTextOption> onDeleteCallback = null) {
        // Reset runs first so no callbacks or visible rows from an earlier opening survive, and
        // OnPanelUpdate then fills the list right away.
        Reset();
        TitleText.text = title;
        _callback = onSelectCallback;
        _deleteCallback = onDeleteCallback;
        _options = options;
        OnPanelUpdate();
    }

    private void Reset() {
        Brarator.Unity.SbBehaviour.Disable(EmptyQueryWarning);
        ListScroll.verticalNormalizedPosition = 1;
        TitleText.text = string.Empty;
        _pool.ForEach(o => o.Disable());

        _callback = null;
        _deleteCallback = null;
        _options = null;
    }

    protected override void OnPanelAwake() {
        Reset();
    }

    protected override void OnPanelStart() {}

    protected override void OnPanelDestroy() {}

    protected override void OnPanelShow() {}

    protected override void OnPanelHide() {
        Reset();
    }

    protected override void OnPanelUpdate() {
        // A panel shown without Set, or after Reset, closes itself here.
        if (_options == null) {
            Hide();
            return;
        }

        int i = 0;
        foreach (ISelectTextOption option in _options) {
            // Extend Pool
            while (i >= _pool.Count) {
                var newButton = Instantiate(ButtonPrefab);
                newButton.transform.SetParent(Container.transform, false);
                _pool.Add(newButton);
            }

            var btn = _pool[i];
            // A selected option "Foo" reads "* Foo *" in green. The option itself is passed as the
            // state for both the click and the optional delete callback.
            btn.Set(option.IsSelected ? $"* {option.Text} *" : option.Text, option.Subtitle,
                option.IsSelected ? Color.green : Color.white, OnClickCallback, option, _deleteCallback, option);
            i++;
        }

        Brarator.Unity.SbBehaviour.SetEnabled(EmptyQueryWarning, (i <= 0));

        // Hide Extra Entries
        for (int j = i; j < _pool.Count; j++) {
            Brarator.Unity.SbBehaviour.Disable(_pool[j].gameObject);
        }
    }

    /// <summary>
    /// Copies the select callback before Hide resets it, then casts the button's state back to the
    /// option it was given in OnPanelUpdate.
    /// </summary>
    private void OnClickCallback(DireButton button, object state) {
        var callback = _callback;
        Hide();
        callback?.Invoke((ISelectTextOption) state);
    }
}
