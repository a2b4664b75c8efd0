/*
 * Draws one pooled health bar above a battle fighter in screen space. The bar shows the fighter's
 * name, coloured by UiManager, its owner and type, a health bar with or without numbers, up to ten
 * special-action dots and two weapon target icons. TrySet fills the content first, then positions
 * the bar, and turns the bar on only when both steps succeed. A false result lets the manager
 * reuse this bar for the next fighter.
 */
using Brarator.Unity;
using ThePit.Logic.Battles;
using ThePit.Logic.Fighters;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Extensions = ThePit.Logic.Fighters.Extensions;

public class FighterHealthBar : SbBehaviour
{
    #region Fields
    public float VertPadding = 0.3f;

    public TextMeshProUGUI Title;
    public TextMeshProUGUI Class;
    public TextMeshProUGUI SpecialActionText;

    public Image TargetIcon1;
    public Image TargetIcon2;

    public UiBar HealthBarWithText;
    public UiBar HealthBarWithoutText;
    public TextMeshProUGUI HealthBarText;

    private RectTransform _myRt;
    #endregion

    #region Methods
    /// <summary>
    /// Starts the bar empty with both target icons hidden, so unused pooled bars show nothing
    /// stale.
    /// </summary>
    private void Awake()
    {
        _myRt = transform as RectTransform;

        Title.text = string.Empty;
        Class.text = string.Empty;
        SpecialActionText.text = string.Empty;
        HealthBarText.text = string.Empty;
        Disable(TargetIcon1.gameObject);
        Disable(TargetIcon2.gameObject);
    }

    /// <summary>
    /// Returns false without enabling the bar when the controller has no fighter instance. On
    /// success, every field is overwritten, so leftovers from the fighter this bar showed in an
    /// earlier frame do not remain.
    /// </summary>
    public bool TrySet(FighterController controller, bool showHealthText, int actionDotCount)
    {
        if (!TryPopulate(controller, showHealthText))
        {
            return false;
        }

        if (!TryPosition(controller))
        {
            return false;
        }

        SpecialActionText.text = GetSpecialActionDotText(actionDotCount);

        // Each target icon shows only while the controller provides a sprite for it, using the
        // controller's matching colour. Otherwise the icon is hidden.
        if (controller.TargetWithWeapon1Sprite != null)
        {
            Enable(TargetIcon1.gameObject, false);
            TargetIcon1.sprite = controller.TargetWithWeapon1Sprite;
            TargetIcon1.color = controller.TargetWithWeapon1Color;
        }
        else
        {
            Disable(TargetIcon1.gameObject);
        }

        if (controller.TargetWithWeapon2Sprite != null)
        {
            Enable(TargetIcon2.gameObject, false);
            TargetIcon2.sprite = controller.TargetWithWeapon2Sprite;
            TargetIcon2.color = controller.TargetWithWeapon2Color;
        }
        else
        {
            Disable(TargetIcon2.gameObject);
        }

        Enable();
        return true;
    }

    /// <summary>
    /// This method always succeeds: no viewport check is made here, so a bar is placed even when
    /// its fighter is off screen.
    /// </summary>
    private bool TryPosition(FighterController controller)
    {
        // Position the health bar above this FighterController.
        var pos = controller.Top.transform.position;
        pos.y += VertPadding;

        // Convert to a screen position.
        pos = Camera.main.WorldToScreenPoint(pos);
        // Only the screen x and y are kept for the UI position, so camera depth does not shift the
        // bar.
        pos.z = 0f;

        _myRt.position = pos;
        return true;
    }

    /// <summary>
    /// Fails only when the controller has no instance. The title, class line and health bar all
    /// come from that instance or from the controller's displayed health values.
    /// </summary>
    private bool TryPopulate(FighterController controller, bool showHealthText)
    {
        FighterInstance instance = controller.MyInstance;
        if (instance == null)
        {
            return false;
        }

        Title.text = instance.Name;
        Title.color = UiManager.GetBattleColor(instance);
        // Produces text such as "<OwnerName> TypeName", where the type name depends on the
        // fighter's race.
        Class.text = "<" + instance.MyOwner.Name + "> " +
                     instance.Type.GetName(instance.Race);

        float healthPercent = controller.DisplayedHealthPercent;

        // Exactly one of the two bar variants is active at a time. The numeric "current / max"
        // label is written only in the text variant.
        if (showHealthText)
        {
            Enable(HealthBarWithText.gameObject, false);
            Disable(HealthBarWithoutText.gameObject);
            HealthBarWithText.Percent = healthPercent;
            HealthBarText.text = controller.DisplayedHealth + " / " + controller.DisplayedHealthMax;
        }
        else
        {
            Disable(HealthBarWithText.gameObject);
            Enable(HealthBarWithoutText.gameObject, false);
            HealthBarWithoutText.Percent = healthPercent;
        }

        return true;
    }

    /// <summary>
    /// Returns that many dots, separated by spaces, for counts 1 to 9. Counts of 10 or more are
    /// capped at ten dots, and zero or negative counts give an empty string.
    /// </summary>
    private static string GetSpecialActionDotText(int actionDotCount)
    {
        switch (actionDotCount)
        {
            case 1:
                return ".";
            case 2:
                return ". .";
            case 3:
                return ". . .";
            case 4:
                return ". . . .";
            case 5:
                return ". . . . .";
            case 6:
                return ". . . . . .";
            case 7:
                return ". . . . . . .";
            case 8:
                return ". . . . . . . .";
            case 9:
                return ". . . . . . . . .";
            default:
                return actionDotCount >= 10 ? ". . . . . . . . . ." : string.Empty;
        }
    }
    #endregion
}
