using System;
using ThePit.Logic;
using TMPro;
using UnityEngine;

/// <summary>
/// Rarity picker whose labels use fighter or item names for the same six rarity values.
/// </summary>
public class SelectRarityTypePanel : DirePanelBase {
    public GameObject NullButton;
    public TextMeshProUGUI R1;
    public TextMeshProUGUI R2;
    public TextMeshProUGUI R3;
    public TextMeshProUGUI R4;
    public TextMeshProUGUI R5;
    public TextMeshProUGUI R6;

    private Action<RarityType> _callback;

    /// <summary>
    /// allowNull decides whether the Null button is shown, so callers that need a real rarity never
    /// receive RarityType.Null.
    /// </summary>
    public void Set(Action<RarityType> callback, bool allowNull, bool useFighterNames) {
        _callback = callback;
        Brarator.Unity.SbBehaviour.SetEnabled(NullButton, allowNull);

        R1.text = useFighterNames ? RarityType.Common1.GetFighterName() : RarityType.Common1.GetItemName();
        R2.text = useFighterNames ? RarityType.Common2.GetFighterName() : RarityType.Common2.GetItemName();
        R3.text = useFighterNames ? RarityType.Common3.GetFighterName() : RarityType.Common3.GetItemName();
        R4.text = useFighterNames ? RarityType.Rare4.GetFighterName() : RarityType.Rare4.GetItemName();
        R5.text = useFighterNames ? RarityType.Epic5.GetFighterName() : RarityType.Epic5.GetItemName();
        R6.text = useFighterNames ? RarityType.Mythic6.GetFighterName() : RarityType.Mythic6.GetItemName();
    }

    protected override void OnPanelAwake() {}

    /// <summary>
    /// Colours depend only on rarity, so they are set once at start while names change on each Set.
    /// </summary>
    protected override void OnPanelStart() {
        R1.color = UiManager.GetColor(RarityType.Common1);
        R2.color = UiManager.GetColor(RarityType.Common2);
        R3.color = UiManager.GetColor(RarityType.Common3);
        R4.color = UiManager.GetColor(RarityType.Rare4);
        R5.color = UiManager.GetColor(RarityType.Epic5);
        R6.color = UiManager.GetColor(RarityType.Mythic6);
    }

    protected override void OnPanelDestroy() {}

    protected override void OnPanelShow() {}

    protected override void OnPanelHide() {
        _callback = null;
    }

    protected override void OnPanelUpdate() {}

    #region Click Methods
    public void OnClick_Null() {
        Select(RarityType.Null);
    }

    public void OnClick_R1() {
        Select(RarityType.Common1);
    }

    public void OnClick_R2() {
        Select(RarityType.Common2);
    }

    public void OnClick_R3() {
        Select(RarityType.Common3);
    }

    public void OnClick_R4() {
        Select(RarityType.Rare4);
    }

    public void OnClick_R5() {
        Select(RarityType.Epic5);
    }

    public void OnClick_R6() {
        Select(RarityType.Mythic6);
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Copy the callback before Hide, which clears it in OnPanelHide.
    /// </summary>
    private void Select(RarityType type) {
        var callback = _callback;
        Hide();
        callback?.Invoke(type);
    }
    #endregion
}
