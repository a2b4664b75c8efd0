/*
 * Shows one pooled floating-text label on screen for a FloatingTextEvent. The label either stays
 * fixed over its target or rises above it over time, and it fades out after two seconds. TrySet
 * places the label first and fills in its text only when placement succeeds. A false result lets
 * the caller hand this same instance to the next event.
 */
using Brarator.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FighterFloatingText : SbBehaviour
{
    #region Fields
    public float Speed = 0.25f;
    public TextMeshProUGUI Text;
    public TextMeshProUGUI CooldownText;
    public Image HourglassIcon;
    public GameObject CooldownContainer;

    public float NormalFontSize;
    public float BigFontSize;

    private RectTransform _myRt;
    #endregion

    #region Methods
    /// <summary>
    /// Clears the label texts so a fresh pooled instance shows nothing before its first TrySet. It
    /// also caches the RectTransform that both positioning methods write to.
    /// </summary>
    private void Awake()
    {
        Text.text = string.Empty;
        CooldownText.text = string.Empty;
        _myRt = transform as RectTransform;
    }

    public bool TrySet(FloatingTextEvent e)
    {
        float time = e.ElapsedTime;
        bool success;
        if (e.FixedPosition)
        {
            success = TryPositionFixed(e.Target, e.FixedOffsetSortOrder);
        }
        else
        {
            success = TryPositionFloat(e.Target, time, e.FixedOffsetSortOrder);
        }

        if (!success)
        {
            return false;
        }

        // Alpha is 1 for the first two seconds, then falls linearly to 0 at three seconds, which
        // is when the event expires. For example, an elapsed time of 2.5 gives an alpha of 0.5.
        var alpha = time <= 2f ? 1f : 3f - time;
        // The cooldown row shows only for a positive ActionTime, formatted with a leading plus.
        // Its text and hourglass icon fade together with the main text.
        if (e.ActionTime > 0)
        {
            Enable(CooldownContainer, false);
            CooldownText.text = "+" + e.ActionTime;
            CooldownText.alpha = alpha;
            HourglassIcon.color = new Color(1f, 1f, 1f, alpha);
        }
        else
        {
            Disable(CooldownContainer);
        }

        Enable(gameObject, false);

        Text.color = e.TextColor;
        Text.text = e.Text;
        Text.fontSize = e.BigText ? BigFontSize : NormalFontSize;
        Text.alpha = alpha;
        return true;
    }

    private bool TryPositionFixed(GameObject target, int otherFixedOnTargetCount)
    {
        var targetPos = target.transform.position;

        Vector3 viewportPoint = Camera.main.WorldToViewportPoint(targetPos);
        // Rejects points behind the camera (z <= 0) and points on or outside the viewport edges,
        // so an off-screen target yields no label.
        if (viewportPoint.z <= 0f ||
            viewportPoint.x <= 0f || viewportPoint.y <= 0f ||
            viewportPoint.x >= 1f || viewportPoint.y >= 1f)
        {
            return false;
        }

        var screenPos = Camera.main.WorldToScreenPoint(targetPos);
        screenPos.z = 0f;

        // Offsets so multiple texts on the same target don't overlap.
        if (otherFixedOnTargetCount > 0)
        {
            // Each earlier fixed text on the same target pushes this one down by half the text
            // height. For example, with sort order 2 and a 40-pixel-high text, the label moves 40
            // pixels down.
            screenPos.y -= Text.rectTransform.rect.height / 2 * otherFixedOnTargetCount;
        }

        _myRt.position = screenPos;
        return true;
    }

    /// <summary>
    /// Same as TryPositionFixed, except the world point rises with elapsed time before the
    /// visibility test, so the label can leave the screen partway through its life.
    /// </summary>
    private bool TryPositionFloat(GameObject target, float elapsedSeconds, int otherFixedOnTargetCount)
    {
        var targetPos = target.transform.position;
        // The label rises Speed world units per second. At the default 0.25, the label is 0.5
        // units above the target after two seconds.
        targetPos.y += elapsedSeconds * Speed;

        // Make sure it's visible.
        Vector3 viewportPoint = Camera.main.WorldToViewportPoint(targetPos);
        if (viewportPoint.z <= 0f ||
            viewportPoint.x <= 0f || viewportPoint.y <= 0f ||
            viewportPoint.x >= 1f || viewportPoint.y >= 1f)
        {
            return false;
        }

        var screenPos = Camera.main.WorldToScreenPoint(targetPos);
        screenPos.z = 0f;

        // Offsets so multiple texts on the same target don't overlap.
        if (otherFixedOnTargetCount > 0)
        {
            screenPos.y -= Text.rectTransform.rect.height / 2 * otherFixedOnTargetCount;
        }

        _myRt.position = screenPos;
        return true;
    }
    #endregion
}
