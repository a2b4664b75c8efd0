/*
 * Fills and places a world-space label over a dungeon portal, relic, resource or squad. Each
 * public TrySet method derives the title, subtitle, colors, scale and icon flags from its source
 * and passes them to the private Set. Set enables the object, places it above the target pulled
 * toward the main camera, turns it to face the camera and toggles the icons. Only the squad
 * variant can return false and leave the label untouched; the others always return true.
 */
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Guilds;
using ThePit.Logic.Players;
using UnityEngine;

public class DungeonFloatingText : SbBehaviour {

    public float MoveTowardsCamera = 0.5f;
    public bool LockRotationY = true;
    public bool LockRotationX = false;
    public bool LockRotationZ = false;

    public GameObject PvPIcon;
    public GameObject InvasionIcon;
    public GameObject KeyIcon;
    public GameObject OfficerIcon;
    public GameObject LeaderIcon;
    public GameObject DeityIcon;
    public TMPro.TextMeshPro Title;
    public TMPro.TextMeshPro Subtitle;

    /// <summary>
    /// Needs Camera.main to exist. Vector3.MoveTowards moves target + offset at most
    /// MoveTowardsCamera units toward the camera without passing it. With the default 0.5, a portal
    /// placed at y 5 plus Vector3.up ends 0.5 units closer to the camera than (x, 6, z).
    /// </summary>
    private void Set(Vector3 target, string title, Color32 titleColor, string subtitle, Color32 subtitleColor, float targetScale, Vector3 offset, bool pvpIcon, bool keyIcon, FighterAiType aiIcon, bool invasion) {

        Enable();
        Title.text = title;
        Title.color = titleColor;

        // The invasion marker is folded into the subtitle before the empty check, so an invasion
        // always shows a subtitle: "Invasion!" alone, or "Invasion - " before the given text.
        if (invasion) {
            if (string.IsNullOrEmpty(subtitle))
                subtitle = "Invasion!";
            else subtitle = "Invasion - " + subtitle;
        }

        if (!string.IsNullOrEmpty(subtitle)) {
            Subtitle.gameObject.Enable(false);
            Subtitle.text = subtitle;
            Subtitle.color = subtitleColor;
        } else {
            Subtitle.gameObject.Disable();
        }

        Vector3 camera = Camera.main.transform.position;
        transform.localScale = new Vector3(targetScale, targetScale, targetScale);
        transform.position = Vector3.MoveTowards(target + offset, camera, MoveTowardsCamera);
        transform.LookAt(camera);

        // After LookAt, each locked axis has its Euler angle zeroed. With the defaults only Y is
        // cleared, keeping the pitch toward the camera.
        Vector3 angles = transform.rotation.eulerAngles;
        if (LockRotationX) angles.x = 0;
        if (LockRotationY) angles.y = 0;
        if (LockRotationZ) angles.z = 0;
        transform.rotation = Quaternion.Euler(angles);

        PvPIcon.SetEnabled(pvpIcon);
        KeyIcon.SetEnabled(keyIcon);
        // The officer, leader and deity icons are suppressed whenever the PvP or key icon is on,
        // so an AI rank icon never shares the label with either. The invasion icon is independent
        // of all of them.
        OfficerIcon.SetEnabled(aiIcon == FighterAiType.Officer && !pvpIcon && !keyIcon);
        LeaderIcon.SetEnabled(aiIcon == FighterAiType.Leader && !pvpIcon && !keyIcon);
        DeityIcon.SetEnabled(aiIcon == FighterAiType.Deity && !pvpIcon && !keyIcon);
        InvasionIcon.SetEnabled(invasion);
    }

    public bool TrySetPortal(DungeonNodeDisplay display) {

        DungeonNode node = display.Node;
        PitDungeon dungeon = node.PortalDestinationDungeon;
        PitGuild nodeGuild = dungeon?.Guild;
        PitGuild dungeonGuild = node.Dungeon.Guild;
        string title, subtitle;

        // Three cases: the destination dungeon has a guild (a guild hall entrance), the current
        // dungeon has one (leaving a guild hall), or neither (an ordinary portal). A null
        // destination gives the fixed "Guild Hall Exit" or "Broken Portal" text.
        if (nodeGuild != null) {
            title = "<" + nodeGuild.Name + ">";
            subtitle = "Guild Hall";
        } else if (dungeonGuild != null) {
            title = dungeon == null ? "Guild Hall Exit" : dungeon.Name;
            subtitle = dungeon == null ? string.Empty : "Level " + dungeon.Level;
        } else {
            title = dungeon == null ? "Broken Portal" : node.Name;
            subtitle = dungeon == null ? "Unknown Destination" : "Level " + dungeon.Level;
        }

        // A gate key is appended on its own subtitle line and also turns on the key icon, which in
        // turn hides any AI rank icon in Set.
        string key = dungeon?.GateKey;
        if (!string.IsNullOrEmpty(key))
            subtitle += "\n" + key;

        Vector3 target = display.Tile.transform.position;
        // Labels are pinned to height 5 whatever the tile's own height. The Vector3.up offset
        // passed to Set then raises portals and relics to 6, while resources use Vector3.zero and
        // stay at 5.
        target.y = 5;
        Set(target, title, UiManager.Instance.DungeonTextColor, subtitle, Color.white, 1.0f, Vector3.up, false, !string.IsNullOrEmpty(key), FighterAiType.NULL, dungeon?.InvasionQuest != null);

        return true;
    }

    public bool TrySetRelic(DungeonNodeDisplay display) {

        DungeonRelic relic = display.Node.Relic;
        Vector3 target = display.Relic.transform.position;
        target.y = 5;
        // Relics at rarity R6 or above borrow the leader icon by passing FighterAiType.Leader.
        Set(target, relic.Name, UiManager.GetColor(relic.Rarity), relic.BonusDescription, Color.white, 0.7f, Vector3.up, false, false, relic.Rarity >= RarityType.R6 ? FighterAiType.Leader : FighterAiType.NULL, false);

        return true;
    }

    public bool TrySetResource(DungeonNodeDisplay display) {

        DungeonResource resource = display.Node.Resource;
        Vector3 target = display.Resource.transform.position;
        target.y = 5;
        // A resource at 40 percent reads "40% to Next Harvest"; at 100 or above it reads "Ready to
        // Harvest".
        Set(target, resource.Name, UiManager.GetColor(resource), resource.PercentFull < 100 ? resource.PercentFull + "% to Next Harvest" : "Ready to Harvest", Color.white, 0.65f, Vector3.zero, false, false, FighterAiType.NULL, false);

        return true;
    }

    public bool TrySet(PitPlayer myPlayer, PitSquad selectedSquad, DungeonSquadController controller) {

        // Returns false without touching the label when no squad is selected, when the controller
        // has no squad or the squad is on no node, or when it is another of the viewer's own
        // squads on the selected squad's node.
        if (selectedSquad == null)
            return false;

        PitSquad squad = controller.Squad;
        if (squad == null || squad.Node == null)
            return false;
        if (squad.Player == myPlayer && squad.Node == selectedSquad.Node && squad != selectedSquad)
            return false;

        string subtitle;
        // Player squads (NULL or any unlisted type) show the guild name in angle brackets, or
        // nothing. Minions show the faction name. Ranked AI show the rank's enum name and then the
        // faction, e.g. "Officer - " followed by the faction name.
        switch (squad.AiType) {
            case FighterAiType.NULL:
            default:
                subtitle = squad.Guild == null ? string.Empty : "<" + squad.Guild.Name + ">";
                break;
            case FighterAiType.Minion:
                subtitle = squad.Faction.GetName();
                break;
            case FighterAiType.Officer:
            case FighterAiType.Leader:
            case FighterAiType.Deity:
                subtitle = squad.AiType + " - " + squad.Faction.GetName();
                break;
        }

        // IsSkullReady drives the PvP icon slot, and InvasionNpc both shows the invasion icon and
        // prefixes the subtitle.
        Set(controller.MP_Top.transform.position, squad.GetDisplayName(myPlayer), UiManager.GetColor(squad), subtitle, Color.white, 0.6f, Vector3.up, squad.IsSkullReady, false, squad.AiType, squad.InvasionNpc);

        return true;
    }
}
