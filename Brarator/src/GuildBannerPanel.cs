/*
 * Draws a guild banner from three tinted images and lets a guild edit a working copy of it.
 * GuildBannerGraphic.Set reads the banner's three RGBA colors into cached bytes and picks
 * background and icon sprites by index from the shared sprite manager. It also mirrors and rotates
 * the icon according to ImgFlip. GuildBannerPanel copies the guild's banner into _tempBanner and
 * seeds its sliders from the graphic's cached bytes, so Graphic.Set must run before those reads.
 * Each update writes slider values back into the copy, redraws it, and enables the apply buttons
 * only while the copy differs from the guild's banner.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using Brarator.Unity;

using ThePit.Logic.Guilds;

public class GuildBannerGraphic : SbBehaviour
{
    public Image Background;
    public Image BackGraphic;
    public Image FrontGraphic;

    /// <summary>
    /// The last colors applied by Set, one byte per channel. They keep their earlier values
    /// whenever Set returns early.
    /// </summary>
    private byte _bkR;
    private byte _bkG;
    private byte _bkB;
    private byte _bkA;

    private byte _bkImgR;
    private byte _bkImgG;
    private byte _bkImgB;
    private byte _bkImgA;

    private byte _frImgR;
    private byte _frImgG;
    private byte _frImgB;
    private byte _frImgA;

    public GuildBannerGraphic()
    {

    }

    public byte BkR { get { return _bkR; } }
    public byte BkG { get { return _bkG; } }
    public byte BkB { get { return _bkB; } }

    public byte BkImgR { get { return _bkImgR; } }
    public byte BkImgG { get { return _bkImgG; } }
    public byte BkImgB { get { return _bkImgB; } }

    public byte FrImgR { get { return _frImgR; } }
    public byte FrImgG { get { return _frImgG; } }
    public byte FrImgB { get { return _frImgB; } }
    public byte FrImgA { get { return _frImgA; } }

    public byte BkA { get { return _bkA; } }
    public byte BkImgA { get { return _bkImgA; } }

    public void Set(GuildBanner banner)
    {
        // With no sprite manager instance nothing changes, including the cached channels that the
        // editing panel reads back.
        var spriteManager = SbManager<DireSpriteManager>.Instance;

        if (spriteManager == null)
        {
            return;
        }

        banner.GetBackColor(out _bkR, out _bkG, out _bkB, out _bkA);
        banner.GetBackImageColor(out _bkImgR, out _bkImgG, out _bkImgB, out _bkImgA);
        banner.GetFrontImageColor(out _frImgR, out _frImgG, out _frImgB, out _frImgA);

        Background.color = new Color32(_bkR, _bkG, _bkB, _bkA);
        BackGraphic.color = new Color32(_bkImgR, _bkImgG, _bkImgB, _bkImgA);
        FrontGraphic.color = new Color32(_frImgR, _frImgG, _frImgB, _frImgA);

        // Indices wrap by modulo, so an index past the end still picks a sprite: BackImg 7 with 5
        // backgrounds uses entry 2.
        BackGraphic.sprite = spriteManager.GuildBannerBackgrounds[banner.BackImg % spriteManager.GuildBannerBackgrounds.Length];
        FrontGraphic.sprite = spriteManager.GuildBannerIcons[banner.FrontImg % spriteManager.GuildBannerIcons.Length];

        var trans = FrontGraphic.GetComponent<RectTransform>();
        trans.localScale = GetFrontIconScale(banner.ImgFlip);
        trans.localRotation = GetFrontIconRotation(banner.ImgFlip);
    }

    /// <summary>
    /// ImgFlip values of 8 and above mirror the icon on X; values 0 to 7 leave it unmirrored.
    /// </summary>
    private static Vector3 GetFrontIconScale(int imgFlip)
    {
        return imgFlip < 8 ? Vector3.one : new Vector3(-1, 1, 1);
    }

    private static Quaternion GetFrontIconRotation(int imgFlip)
    {
        // The remainder picks one of eight rotations: ImgFlip 11 gives 11 % 8 = 3, which is
        // ZRotation135, and since 11 is at least 8 the icon is also mirrored, giving 16 positions
        // in all. The default covers 0 and any remainder outside 1 to 7.
        switch (imgFlip % 8)
        {
            default:
                {
                    return DungeonMath.ZRotation0;
                }

            case 1:
                {
                    return DungeonMath.ZRotation45;
                }

            case 2:
                {
                    return DungeonMath.ZRotation90;
                }

            case 3:
                {
                    return DungeonMath.ZRotation135;
                }

            case 4:
                {
                    return DungeonMath.ZRotation180;
                }

            case 5:
                {
                    return DungeonMath.ZRotation225;
                }

            case 6:
                {
                    return DungeonMath.ZRotation270;
                }

            case 7:
                {
                    return DungeonMath.ZRotation315;
                }
        }
    }
}

public class GuildBannerPanel : DirePanelBase
{
    public GuildBannerGraphic Graphic;

    /// <summary>
    /// Enabled only while the edited copy differs from the guild's banner.
    /// </summary>
    public GameObject[] ApplyButtons;

    public TextMeshProUGUI CostText;

    public Slider BackColorR;
    public Slider BackColorG;
    public Slider BackColorB;
    public Slider BackImageColorR;
    public Slider BackImageColorG;
    public Slider BackImageColorB;
    public Slider FrontImageColorR;
    public Slider FrontImageColorG;
    public Slider FrontImageColorB;
    public Slider FrontImageColorA;

    public TextMeshProUGUI TextBackColorR;
    public TextMeshProUGUI TextBackColorG;
    public TextMeshProUGUI TextBackColorB;
    public TextMeshProUGUI TextBackImageColorR;
    public TextMeshProUGUI TextBackImageColorG;
    public TextMeshProUGUI TextBackImageColorB;
    public TextMeshProUGUI TextFrontImageColorR;
    public TextMeshProUGUI TextFrontImageColorG;
    public TextMeshProUGUI TextFrontImageColorB;
    public TextMeshProUGUI TextFrontImageColorA;
    public TextMeshProUGUI TextImageFlip;

    private PitGuild _guild;
    /// <summary>
    /// Working copy edited by the sliders and buttons. The guild's own banner is never written
    /// here; only a submit sends the copy.
    /// </summary>
    private readonly GuildBanner _tempBanner = new GuildBanner();

    public GuildBannerPanel()
    {

    }

    /// <summary>
    /// Graphic.Set must run before the slider assignments because they read the channels it caches.
    /// Only the front image has an alpha slider.
    /// </summary>
    public void Set(PitGuild guild)
    {
        _guild = guild;
        _tempBanner.CopyFrom(_guild.Banner);
        Graphic.Set(_tempBanner);
        BackColorR.value = Graphic.BkR;
        BackColorG.value = Graphic.BkG;
        BackColorB.value = Graphic.BkB;
        BackImageColorR.value = Graphic.BkImgR;
        BackImageColorG.value = Graphic.BkImgG;
        BackImageColorB.value = Graphic.BkImgB;
        FrontImageColorR.value = Graphic.FrImgR;
        FrontImageColorG.value = Graphic.FrImgG;
        FrontImageColorB.value = Graphic.FrImgB;
        FrontImageColorA.value = Graphic.FrImgA;
    }

    protected override void OnPanelAwake()
    {
        // The cost is a fixed constant, so it is written once at wake rather than on every update.
        CostText.text = ThePit.Logic.SilverCost.SET_GUILD_BANNER.ToString("#,0") + " Silvers";
        TextBackColorR.text = string.Empty;
        TextBackColorG.text = string.Empty;
        TextBackColorB.text = string.Empty;
        TextBackImageColorR.text = string.Empty;
        TextBackImageColorG.text = string.Empty;
        TextBackImageColorB.text = string.Empty;
        TextFrontImageColorR.text = string.Empty;
        TextFrontImageColorG.text = string.Empty;
        TextFrontImageColorB.text = string.Empty;
        TextFrontImageColorA.text = string.Empty;
        TextImageFlip.text = string.Empty;
    }

    protected override void OnPanelStart()
    {

    }

    protected override void OnPanelDestroy()
    {

    }

    protected override void OnPanelShow()
    {

    }

    protected override void OnPanelHide()
    {
        _guild = null;
    }

    protected override void OnPanelUpdate()
    {
        // Only a missing guild hides this panel; unlike the actions panel, load state isn't
        // checked.
        if (_guild == null)
        {
            Hide();
            return;
        }

        // Slider floats are cast to byte, which drops any fraction.
        _tempBanner.SetBackColor((byte)BackColorR.value, (byte)BackColorG.value, (byte)BackColorB.value);
        _tempBanner.SetBackImageColor((byte)BackImageColorR.value, (byte)BackImageColorG.value, (byte)BackImageColorB.value);
        _tempBanner.SetFrontImageColor((byte)FrontImageColorR.value, (byte)FrontImageColorG.value, (byte)FrontImageColorB.value, (byte)FrontImageColorA.value);

        TextBackColorR.text = "R: " + (int)BackColorR.value;
        TextBackColorG.text = "G: " + (int)BackColorG.value;
        TextBackColorB.text = "B: " + (int)BackColorB.value;
        TextBackImageColorR.text = "R: " + (int)BackImageColorR.value;
        TextBackImageColorG.text = "G: " + (int)BackImageColorG.value;
        TextBackImageColorB.text = "B: " + (int)BackImageColorB.value;
        TextFrontImageColorR.text = "R: " + (int)FrontImageColorR.value;
        TextFrontImageColorG.text = "G: " + (int)FrontImageColorG.value;
        TextFrontImageColorB.text = "B: " + (int)FrontImageColorB.value;
        TextFrontImageColorA.text = "Alpha: " + (int)FrontImageColorA.value;
        // The label is one-based: ImgFlip 0 shows "Position 1" and 15 shows "Position 16".
        TextImageFlip.text = "Position " + (_tempBanner.ImgFlip + 1);

        Graphic.Set(_tempBanner);

        // Equality with the guild's banner decides whether there is anything to apply, so after
        // Reset the copy matches and the buttons switch off.
        ApplyButtons.SetEnabled(!_tempBanner.Equals(_guild.Banner));
    }

    public void OnClick_Submit()
    {
        // Sends the working copy; the local guild banner isn't modified here.
        ClientManager.Client.DoGuildSetBanner(_guild, _tempBanner);
    }

    public void OnClick_Reset()
    {
        // Reruns Set, recopying the guild's banner and reseeding every slider.
        Set(_guild);
    }

    public void OnClick_NextBackImage()
    {
        _tempBanner.BackImg++;
        
        var spriteManager = SbManager<DireSpriteManager>.Instance;
        // Moving forward past the last background wraps to index 0.
        if (_tempBanner.BackImg >= spriteManager.GuildBannerBackgrounds.Length)
        {
            _tempBanner.BackImg = 0;
        }

        Clamp();
    }

    public void OnClick_LastBackImage()
    {
        // Stepping back has no wrap check of its own; only Clamp's upper bound is applied
        // afterward.
        _tempBanner.BackImg--;
        Clamp();
    }

    public void OnClick_NextFrontImage()
    {
        _tempBanner.FrontImg++;
        // Changing the icon resets ImgFlip to 0, so each new icon starts unrotated and unmirrored.
        _tempBanner.ImgFlip = 0;

        var spriteManager = SbManager<DireSpriteManager>.Instance;
        if (_tempBanner.FrontImg >= spriteManager.GuildBannerIcons.Length)
        {
            _tempBanner.FrontImg = 0;
        }

        Clamp();
    }

    public void OnClick_LastFrontImage()
    {
        _tempBanner.FrontImg--;
        _tempBanner.ImgFlip = 0;
        Clamp();
    }

    public void OnClick_FlipForward()
    {
        // Cycles through 0 to 15, turning 15 into 0; any value already above 15 also returns to 0.
        if (_tempBanner.ImgFlip >= 15)
        {
            _tempBanner.ImgFlip = 0;
        }
        else
        {
            _tempBanner.ImgFlip++;
        }
    }

    public void OnClick_FlipBackward()
    {
        // Turns 0 (or anything below it) into 15, the last position.
        if (_tempBanner.ImgFlip <= 0)
        {
            _tempBanner.ImgFlip = 15;
        }
        else
        {
            _tempBanner.ImgFlip--;
        }
    }

    /// <summary>
    /// Pulls an index at or past its sprite array's length down to the last entry: an icon index of
    /// 9 with 5 icons becomes 4.
    /// </summary>
    private void Clamp()
    {
        var spriteManager = SbManager<DireSpriteManager>.Instance;

        if (_tempBanner.BackImg >= spriteManager.GuildBannerBackgrounds.Length)
        {
            _tempBanner.BackImg = (byte)(spriteManager.GuildBannerBackgrounds.Length - 1);
        }

        if (_tempBanner.FrontImg >= spriteManager.GuildBannerIcons.Length)
        {
            _tempBanner.FrontImg = (byte)(spriteManager.GuildBannerIcons.Length - 1);
        }
    }
}
