/*
 * Keeps one world map dungeon object for each dungeon that is visible on the world map, and tracks
 * whether the map is shown. While the client is connected and the map is visible, each update
 * refreshes the existing objects on every tenth frame or when forced. It creates at most one new
 * object per pass and blocks the UI with a loading progress popup until all objects exist. A
 * disconnect hides the map, unblocks the UI and destroys every object. ShowWorldMap, HideWorldMap
 * and SetFocus set the shared flags that the next update reads.
 */
using NUtility.Shared;
using Brarator.Unity;
using System.Collections.Generic;
using System.Linq;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;
using UnityEngine;

public class WorldMapManager : SbManager<WorldMapManager>
{
	/// <summary>
	/// Map objects keyed by dungeon; OnManagerUpdate adds entries and TryDestroyAll clears them.
	/// </summary>
	private readonly Dictionary<PitDungeon, WorldMapDungeon> _dungeons = new();

	/// <summary>
	/// Makes the next update skip the ten-frame throttle; it is cleared once that update begins
	/// refreshing.
	/// </summary>
	private static bool _forceUpdate;
	/// <summary>
	/// True while this manager has the loading popup up, so TryUnblockUi removes only this
	/// manager's own block.
	/// </summary>
	private static bool _blockedUi;

	public WorldMapDungeon WorldMapDungeonPrefab;

	public static bool WorldMapIsVisible { get; private set; }

	protected override void OnManagerAwake()
	{
	}

	protected override void OnManagerStart()
	{
	}

	protected override void OnManagerDestroy()
	{
	}

	private void TryDestroyAll()
	{
		if (_dungeons.Count <= 0)
		{
			return;
		}

		// The dictionary is copied and emptied before destroying, so it keeps no entries for
		// destroyed objects; null entries are skipped.
		var copy = _dungeons.Values.ToArray();
		_dungeons.Clear();

		foreach (var wmd in copy)
		{
			if (wmd != null)
			{
				Destroy(wmd.gameObject);
			}
		}
	}

	protected override void OnManagerUpdate()
	{
		// While a load or a mode change is pending, the update returns without touching any state.
		if (UiManager.IsLoadPending || UiManager.IsModeChangePending)
		{
			return;
		}

		var client = ClientManager.Client;

		if (client == null || !client.IsConnected)
		{
			WorldMapIsVisible = false;
			TryUnblockUi();
			TryDestroyAll();
			return;
		}

		if (!WorldMapIsVisible)
		{
			TryUnblockUi();
			return;
		}
		// Without a forced update, refreshing runs on one frame in ten, e.g. frames 10, 20 and 30.
		if (Time.frameCount % 10 != 0 && !_forceUpdate)
		{
			return;
		}

		_forceUpdate = false;

		var player = client.MyPlayer;
		var squad = client.SelectedSquad;

		var dungeons = client.Dungeons.Values.ToArray();
		var qCount = client.Quests.Values.Count();

		for (var i = 0; i < dungeons.Length; ++i)
		{
			var dungeon = dungeons[i];

			if (!dungeon.IsVisibleOnWorldMap)
			{
				continue;
			}

			if (_dungeons.TryGetValue(dungeon, out var wmd) && wmd != null)
			{
				var active = wmd.gameObject.activeSelf;
				wmd.Set(dungeon, player, squad);

				// An object that was inactive before Set ends the pass early and forces another
				// update on the next frame.
				if (!active)
				{
					_forceUpdate = true;
					return;
				}
				continue;
			}

			// One new object per update spreads creation over frames; progress is the index over
			// the total, e.g. index 2 of 40 dungeons shows 5%.
			wmd = Instantiate(WorldMapDungeonPrefab, DireCameraManager.WorldMapContainer);
			wmd.gameObject.SetLayerAndChildLayers(UiManager.LAYER_ID_WorldMap);
			_dungeons[dungeon] = wmd;
			wmd.Set(dungeon, player, squad);
			_blockedUi = true;
			_forceUpdate = true;
			var percentage = i * 100f / dungeons.Length;
			PopupManager.BlockUi("Loading World Map...", dungeons.Length + " Dungeons and " + qCount + " Quests",
				percentage.ToString("0") + "%", percentage);
			return;
		}

		// Reached only when every visible dungeon already has an object, and this ends the loading
		// popup.
		TryUnblockUi();
	}

	private static void TryUnblockUi()
	{
		if (!_blockedUi)
		{
			return;
		}

		_blockedUi = false;
		PopupManager.UnblockUi();
	}

	public static void SetFocus(PitObject target)
	{
		// A null target falls back to the selected dungeon; when that is also null, or the target
		// is an unsupported type, nothing changes.
		target ??= ClientManager.SelectedDungeon;

		if (target == null)
		{
			return;
		}

		if (target is PitSquad squad)
		{
			SetFocus(squad);
		}
		else if (target is PitQuest quest)
		{
			SetFocus(quest);
		}
		else if (target is PitGuild guild)
		{
			SetFocus(guild);
		}
		else if (target is ConsumableItem item)
		{
			SetFocus(item);
		}
		else if (target is PitDungeon dungeon)
		{
			SetFocus(dungeon);
		}
	}

	public static void SetFocus(PitSquad squad)
	{
		SetFocus(squad.MyDungeon);
	}

	public static void SetFocus(PitQuest quest)
	{
		SetFocus(quest.TargetDungeon);
	}

	/// <summary>
	/// A guild without a deploy dungeon leaves the focus unchanged.
	/// </summary>
	public static void SetFocus(PitGuild guild)
	{
		if (guild.DeployDungeon != null)
		{
			SetFocus(guild.DeployDungeon);
		}
	}

	public static void SetFocus(ConsumableItem item)
	{
		if (item.TreasureHuntDungeon != null)
		{
			SetFocus(item.TreasureHuntDungeon);
		}
	}

	public static void SetFocus(PitDungeon dungeon)
	{
		_forceUpdate = true;
		DireCameraManager.SetWorldMapFocus(dungeon);
	}

	public static void ShowWorldMap(PitObject target, bool hideAllPanels = true)
	{
		var client = ClientManager.Client;

		if (client?.MyPlayer == null)
		{
			return;
		}

		if (hideAllPanels)
		{
			PanelManager.HideNonCriticalPanels();
		}

		if (client.MyPlayer.Guild != null)
		{
			// Requests the guild's members each time the map opens, when the player is in a guild.
			client.InspectGuildMembers(client.MyPlayer.Guild);
		}

		WorldMapIsVisible = true;
		_forceUpdate = true;

		SetFocus(target);
	}

	public static void HideWorldMap()
	{
		WorldMapIsVisible = false;
	}
}
