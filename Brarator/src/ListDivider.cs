/*
 * Shows the divider and sets its heading text to the given string.
 */
using Brarator.Unity;
using TMPro;

public class ListDivider : SbBehaviour
{
    public TextMeshProUGUI Text;

    public void Set(string text)
    {
        this.Enable();
        Text.text = text;
    }
}
