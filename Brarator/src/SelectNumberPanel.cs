/*
 * Asks the user for an integer under a caller-supplied title. It hands the number to the caller's
 * callback together with an opaque state object given to Set. Hiding the panel blanks the title
 * and drops both.
 */
using System;
using TMPro;

public class SelectNumberPanel : DirePanelBase {
    public TextMeshProUGUI TitleText;

    private Action<int, object> _callback;
    private object _state;
    
    public void Set(string title, Action<int, object> callback, object state = null) {
        TitleText.text = title;
        _callback = callback;
        _state = state;
    }

    private void Reset() {
        TitleText.text = string.Empty;
        _callback = null;
        _state = null;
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

    protected override void OnPanelUpdate() {}

    #region Click Methods
    /// <summary>
    /// The callback and state are copied before Hide because OnPanelHide runs Reset, which sets
    /// them to null.
    /// </summary>
    public void OnClick_Submit(int value) {
        var callback = _callback;
        object state = _state;
        Hide();
        callback?.Invoke(value, state);
    }
    #endregion
}
