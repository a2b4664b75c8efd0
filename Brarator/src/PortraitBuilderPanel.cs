/*
 * Previews a fighter portrait texture with its silver cost and, on accept, encodes it as JPEG and
 * sends it to set the fighter's portrait. The panel takes ownership of the texture passed to Set
 * and destroys it on the next Set, on hide and on destroy.
 */
using Brarator.Unity;
using TMPro;
using ThePit.Logic.Fighters;
using UnityEngine;
using UnityEngine.UI;

public class PortraitBuilderPanel : DirePanelBase
{
    /// <summary>
    /// Quality passed to EncodeToJPG, on Unity's 1 to 100 scale.
    /// </summary>
    public const int JPEG_QUALITY = 75;

    //---------
    // Fields
    //---------

    public TextMeshProUGUI CostText;
    public RawImage PortraitImage;

    private PitFighter _fighter;
    private Texture2D _texture;

    //-------------------
    // Panel / UI Methods
    //-------------------

    public void Set(PitFighter fighter, Texture2D texture)
    {
        // Destroys any texture from an earlier Set before taking the new one.
        Cleanup();
        _fighter = fighter;
        _texture = texture;
        PortraitImage.texture = texture;
        CostText.text = "Costs " + ThePit.Logic.SilverCost.SET_PORTRAIT.ToString("#,0") + " Silvers";
    }

    private void Cleanup()
    {
        _fighter = null;
        if (_texture != null)
        {
            Destroy(_texture);
        }

        if (PortraitImage.texture != null)
        {
            Destroy(PortraitImage.texture);
        }

        PortraitImage.texture = null;
        _texture = null;
    }

    protected override void OnPanelAwake()
    {
        Cleanup();
    }

    protected override void OnPanelStart()
    {
    }

    protected override void OnPanelDestroy()
    {
        Cleanup();
    }

    protected override void OnPanelShow()
    {
    }

    protected override void OnPanelHide()
    {
        Cleanup();
    }

    protected override void OnPanelUpdate()
    {
    }

    //----------
    // UI Methods
    //----------

    public void OnClick_Accept()
    {
        // Nothing is sent unless both a texture and a fighter were set; the panel closes either
        // way.
        if (_texture != null && _fighter != null)
        {
            var bytes = _texture.EncodeToJPG(JPEG_QUALITY);
            ClientManager.Client.DoFighterSetPortrait(_fighter, bytes);
        }

        Hide();
    }
}
