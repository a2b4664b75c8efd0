/*
 * Carries a fighter's appearance settings (race, sex, helm and vanity toggles, colours, hair,
 * portrait, pose, voice, weapon hiding and background) and copies them onto the client fighter's
 * Visuals. Set reads a FighterVisuals, Serialize and Deserialize move the fields in one fixed
 * order, and Execute overwrites every field with no change check and no event.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Players;
using ThePit.Logic.Battles;
using ThePit.Logic.Events;
using ThePit.Logic.Items;
using ThePit.Logic.Guilds;
using ThePit.Logic.Crafting;

namespace ThePit.Logic.Network.Commands;

public class SetFighterVisualsCommand : ServerCommand
{
    public int FighterId;
    public RaceType Race;
    public SexType Sex;
    public bool ShowHelm;
    public bool ShowVanity;
    public byte SkinColor;
    public byte HairColor;
    public byte HairType;
    public byte PortraitVersion;
    public FighterPortraitPedestal Pedestal;
    public byte Pose;
    public byte Voice;
    public bool HideWeapons;
    public byte PortraitBackground;

    public override byte TypeIdentityByte => 11;

    /// <summary>
    /// FighterId takes four bytes and the thirteen other fields one byte each, giving 17.
    /// </summary>
    protected override int GetCacheBufferSize() => 17;

    public void Set(FighterVisuals value)
    {
        Cache = null;
        // Only the fighter's id is sent; the receiving client finds the fighter by that id.
        FighterId = value.Fighter.Id;
        Race = value.Race;
        Sex = value.Sex;
        ShowHelm = value.ShowHelm;
        ShowVanity = value.ShowVanity;
        SkinColor = value.SkinColor;
        HairColor = value.HairColor;
        HairType = value.HairType;
        PortraitVersion = value.PortraitVersion;
        Pedestal = value.Pedestal;
        Pose = value.Pose;
        Voice = value.Voice;
        HideWeapons = value.HideWeapons;
        PortraitBackground = value.PortraitBackground;
    }

    public override void Serialize(IBinaryBuffer data)
    {
        data.Write(FighterId);
        // Race, Sex and Pedestal are enums cast to a byte, so their values must fit in 0–255 to
        // come back unchanged.
        data.Write((byte) Race);
        data.Write((byte) Sex);
        data.Write(ShowHelm);
        data.Write(ShowVanity);
        data.Write(SkinColor);
        data.Write(HairColor);
        data.Write(HairType);
        data.Write(PortraitVersion);
        data.Write((byte) Pedestal);
        data.Write(Pose);
        data.Write(Voice);
        data.Write(HideWeapons);
        data.Write(PortraitBackground);
    }

    public override void Deserialize(IBinaryBuffer data)
    {
        // The read order must match Serialize exactly, since every field after FighterId is a
        // single byte and a shift would silently mix them up.
        FighterId = data.GetInt();
        Race = (RaceType) data.GetByte();
        Sex = (SexType) data.GetByte();
        ShowHelm = data.GetBool();
        ShowVanity = data.GetBool();
        SkinColor = data.GetByte();
        HairColor = data.GetByte();
        HairType = data.GetByte();
        PortraitVersion = data.GetByte();
        Pedestal = (FighterPortraitPedestal) data.GetByte();
        Pose = data.GetByte();
        Voice = data.GetByte();
        HideWeapons = data.GetBool();
        PortraitBackground = data.GetByte();
    }

    public override void Execute(IPitClient client)
    {
        // The fighter must already be known to the client; unlike the equipment command, no
        // placeholder is created here.
        var fighter = client.Fighters.Get(FighterId);
        var visuals = fighter.Visuals;
        visuals.Race = Race;
        visuals.Sex = Sex;
        visuals.ShowHelm = ShowHelm;
        visuals.ShowVanity = ShowVanity;
        visuals.SkinColor = SkinColor;
        visuals.HairColor = HairColor;
        visuals.HairType = HairType;
        visuals.PortraitVersion = PortraitVersion;
        visuals.Pedestal = Pedestal;
        visuals.Pose = Pose;
        visuals.Voice = Voice;
        visuals.HideWeapons = HideWeapons;
        visuals.PortraitBackground = PortraitBackground;
    }
}
