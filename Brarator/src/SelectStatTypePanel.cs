/*
 * Lets the user pick one of fourteen stats, or none when allowed, and reports the choice to the
 * callback from Set. Each button handler goes through Select, which hides the panel before calling
 * back, and hiding drops the callback.
 */
using System;
using ThePit.Logic;
using UnityEngine;

public class SelectStatTypePanel : DirePanelBase {
    public GameObject NoneButton;

    private Action<StatType> _callback;

    /// <summary>
    /// allowNull toggles the None button, which is the only path that reports StatType.NULL.
    /// </summary>
    public void Set(bool allowNull, Action<StatType> callback) {
        Brarator.Unity.SbBehaviour.SetEnabled(NoneButton, allowNull);
        _callback = callback;
    }

    protected override void OnPanelAwake() {}

    protected override void OnPanelStart() {}

    protected override void OnPanelDestroy() {}

    protected override void OnPanelShow() {}

    protected override void OnPanelHide() {
        _callback = null;
    }

    protected override void OnPanelUpdate() {}

    #region Click Methods
    public void OnClick_Evasion() {
        Select(StatType.Evasion);
    }

    public void OnClick_Defense() {
        Select(StatType.Defense);
    }

    public void OnClick_Magic() {
        Select(StatType.Magic);
    }

    public void OnClick_Luck() {
        Select(StatType.Luck);
    }

    public void OnClick_MaxHealth() {
        Select(StatType.MaxHealth);
    }

    public void OnClick_Attack() {
        Select(StatType.Attack);
    }

    public void OnClick_Aim() {
        Select(StatType.Aim);
    }

    public void OnClick_Deflect() {
        Select(StatType.Deflect);
    }

    public void OnClick_LightningResist() {
        Select(StatType.LightningResist);
    }

    public void OnClick_FireResist() {
        Select(StatType.FireResist);
    }

    public void OnClick_FrostResist() {
        Select(StatType.FrostResist);
    }

    public void OnClick_DiseaseResist() {
        Select(StatType.DiseaseResist);
    }

    public void OnClick_PoisonResist() {
        Select(StatType.PoisonResist);
    }

    public void OnClick_HolyResist() {
        Select(StatType.HolyResist);
    }

    /// <summary>
    /// Reports StatType.NULL, meaning no stat; the button is shown only when Set was given
    /// allowNull true.
    /// </summary>
    public void OnClick_None() {
        Select(StatType.NULL);
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// The callback is read into a local before Hide, since OnPanelHide sets the field to null.
    /// </summary>
    private void Select(StatType stat) {
        var callback = _callback;
        Hide();
        callback?.Invoke(stat);
    }
    #endregion
}
