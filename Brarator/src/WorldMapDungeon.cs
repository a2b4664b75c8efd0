/*
 * Places one dungeon marker on the world map and fills it from a PitDungeon: title and level, up
 * to two quest markers, the player's own squads, guild-mates' squads, treasure, guild halls and a
 * visual map node. Set runs the per-part helpers, then moves each built marker to its container's
 * origin and enables it. The helpers keep the last quest, squad, count, map and weather, so an
 * unchanged part reuses its object and only a change destroys and rebuilds it. Squad and quest
 * markers come from squad prefabs whose controller is stripped after its animator is taken, and
 * Update periodically switches those animators at random.
 */
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;
using Brarator.Unity;
using TMPro;
using UnityEngine;

// ReSharper disable InconsistentNaming
// ReSharper disable once CheckNamespace

public class WorldMapDungeon : WorldMapObject
{
	public TextMeshPro DungeonTitle;
	public TextMeshPro DungeonSubtitle;
	public Transform ContainerQuest1;
	public Transform ContainerQuest2;
	public Transform ContainerMySquad;
	public Transform ContainerOtherSquad;
	public Transform ContainerNode;
	
	public TextMeshPro TitleQuest1;
	public TextMeshPro TitleQuest2;
	public TextMeshPro TitleMySquads;
	public TextMeshPro TitleOtherSquad;
	public TextMeshPro TitleGuildHall;
	public WorldMapTreasure Treasure;
	public WorldMapGuild GuildHall;
	public GameObject InvasionIconQuest1;
	public GameObject InvasionIconQuest2;
	public GameObject ActivateOnMySquadsHere;
	
	private GameObject _objQuest1;
	private GameObject _objQuest2;
	private GameObject _objMySquads;
	private GameObject _objOtherSquads;
	private GameObject _objNode;
	private DungeonSquadAnimator _animatorQuest1;
	private DungeonSquadAnimator _animatorQuest2;
	private DungeonSquadAnimator _animatorMySquad;
	private DungeonSquadAnimator _animatorOtherSquad;
	/// <summary>
	/// Time.time at or after which TryChangeSquaddieAnimations may next run.
	/// </summary>
	private float _nextAnimationChangeTime;
	
	/// <summary>
	/// The _last* fields record what the current markers were built from; a helper rebuilds a
	/// marker only when the new value differs.
	/// </summary>
	private int _lastMySquadCount;
	private PitSquad _lastMySquad;
	private int _lastOtherSquadCount;
	private PitSquad _lastOtherSquad;
	private PitQuest _quest1;
	private PitQuest _quest2;
	private MapType _lastMap;
	private MapWeather _lastWeather;
	
	/// <summary>
	/// Cleared and refilled on each Set call rather than reallocated.
	/// </summary>
	private readonly List<PitSquad> _mySquadList = new List<PitSquad>();
	private readonly List<PitSquad> _otherSquadList = new List<PitSquad>();

	public PitDungeon MyDungeon { get; private set; }
	protected override PitDungeon Dungeon => MyDungeon;

	/// <summary>
	/// Every marker starts hidden until Set decides what to show. Treasure and guild hall get this
	/// dungeon as their parent here, once, because they are reused rather than rebuilt.
	/// </summary>
	private void Awake()
	{
		ContainerQuest1.gameObject.Disable();
		ContainerQuest2.gameObject.Disable();
		ContainerMySquad.gameObject.Disable();
		ContainerOtherSquad.gameObject.Disable();
		Treasure.gameObject.Disable();
		GuildHall.gameObject.Disable();

		Treasure.Parent = this;
		GuildHall.Parent = this;
	}

	private void Update()
	{
		TryChangeSquaddieAnimations();
	}
	
	private void TryChangeSquaddieAnimations()
	{
		// Runs at most once per interval; the next run time is five seconds plus a random extra
		// from RNG.R.
		if (Time.time < _nextAnimationChangeTime)
			return;
		
		_nextAnimationChangeTime = Time.time + 5f + RNG.R.Next(11);
		
		// Quest and other-squad markers each switch to a random world-map animation on an
		// independent coin flip, while the player's own marker is set every time from its lead
		// squad's current action.
		if (_animatorQuest1 != null && RNG.Coin())
			_animatorQuest1.SetRandomWorldMap();
		if (_animatorQuest2 != null && RNG.Coin())
			_animatorQuest2.SetRandomWorldMap();
		if (_animatorOtherSquad != null && RNG.Coin())
			_animatorOtherSquad.SetRandomWorldMap();
		if (_animatorMySquad != null && _lastMySquad is not null)
			_animatorMySquad.Set(_lastMySquad.State.Action);
	}

	public void Set(PitDungeon dungeon, PitPlayer myPlayer, PitSquad selectedSquad)
	{
		// Markers are reset to their container origin after the Set helpers have reused or
		// rebuilt them.
		this.Enable();
		MyDungeon = dungeon;
		DungeonTitle.text = dungeon.Name;
		DungeonSubtitle.text = "Level " + dungeon.Level;
		// The position comes from the camera manager's world-map location for this dungeon.
		transform.localPosition = DireCameraManager.GetWorldMapLocation(dungeon);
		SetQuests(dungeon);
		SetTreasure(dungeon);
		SetGuilds(dungeon);
		SetMySquads(dungeon, myPlayer, selectedSquad);
		SetOtherSquads(dungeon, myPlayer);
		SetDungeonNode(dungeon);
		SetLocalPositionZero(_objQuest1);
		SetLocalPositionZero(_objQuest2);
		SetLocalPositionZero(_objMySquads);
		SetLocalPositionZero(_objOtherSquads);
		SetLocalPositionZero(_objNode);
	}
	
	/// <summary>
	/// Map types used by guild halls, which a dungeon node must never show.
	/// </summary>
	private static readonly HashSet<MapType> _typeExclude = new HashSet<MapType>(PitConstants.GuildHallMapTypes);

	private void SetDungeonNode(PitDungeon dungeon)
	{
		// A missing visual is chosen once and written onto the dungeon itself, so later Set calls
		// see the same choice; the loop redraws until the type is not a guild hall type.
		if (dungeon.WorldMapVisualMap == MapType.NULL)
		{
			var type = RNG.Random(PitConstants.MapTypes);
			while (_typeExclude.Contains(type))
				type = RNG.Random(PitConstants.MapTypes);
			dungeon.WorldMapVisualMap = type;
		}
		
		if (dungeon.WorldMapVisualWeather == MapWeather.NULL)
			dungeon.WorldMapVisualWeather = RNG.Random(PitConstants.MapWeathers);
		
		// The node is rebuilt only when the map or the weather differs from what was last built;
		// for example, the same map with new weather still rebuilds.
		if (dungeon.WorldMapVisualMap == _lastMap && dungeon.WorldMapVisualWeather == _lastWeather)
			return;
		
		if (_objNode != null)
			Destroy(_objNode);
		
		_lastMap = dungeon.WorldMapVisualMap;
		_lastWeather = dungeon.WorldMapVisualWeather;
		var prefab = SbManager<DireDungeonPrefabManager>.Instance.WorldMapNodes.Get(_lastMap, _lastWeather);
		// With no prefab for this pair the node stays absent, and because _lastMap and
		// _lastWeather are already updated, the same pair is not tried again.
		if (prefab == null)
			return;
		_objNode = Instantiate(prefab, ContainerNode, false);
		_objNode.SetLayerAndChildLayers(UiManager.LAYER_ID_WorldMap);
		// Created disabled; SetLocalPositionZero enables it at the end of Set.
		_objNode.Disable();
	}
	
	private void SetMySquads(PitDungeon dungeon, PitPlayer myPlayer, PitSquad selectedSquad)
	{
		_mySquadList.Clear();
		
		if (dungeon.Squads.Count > 0)
		{
			// The selected squad is filtered out here and, after the rest are sorted, put back at
			// the front only when it belongs to this dungeon; for example, selected squad S plus
			// squads A (with a hero) and B (without one) gives S, A, B.
			_mySquadList.AddRange(dungeon.Squads.Values.Where(o => o.Player == myPlayer && o != selectedSquad));
			
			if (_mySquadList.Count > 1)
				_mySquadList.Sort(_squadSort);
			
			if (selectedSquad is not null && selectedSquad.MyDungeon == dungeon)
				_mySquadList.Insert(0, selectedSquad);
		}
		
		PitSquad first;
		if (_mySquadList.Count > 0)
		{
			first = _mySquadList[0];
			TitleMySquads.gameObject.Enable(false);
			ActivateOnMySquadsHere.Enable(false);
			ContainerMySquad.gameObject.Enable(false);
			// One squad shows its display name; more show a count, such as "3 of My Squads".
			if (_mySquadList.Count <= 1)
				TitleMySquads.text = first.GetDisplayName(myPlayer);
			else
				TitleMySquads.text = _mySquadList.Count + " of My Squads";
			
			// The marker depicts only the first squad, so it is rebuilt when the first squad or
			// the count changes and is otherwise reused.
			if (_objMySquads == null || _lastMySquad != first || _lastMySquadCount != _mySquadList.Count)
			{
				if (_objMySquads != null)
					Destroy(_objMySquads);
				_objMySquads = CreateSquadSquaddie(first, ContainerMySquad, _mySquadList, false, out _animatorMySquad);
			}
		}
		else
		{
			first = null;
			TitleMySquads.gameObject.Disable();
			ContainerMySquad.gameObject.Disable();
			ActivateOnMySquadsHere.Disable();
			if (_objMySquads != null)
				Destroy(_objMySquads);
		}

		// Recorded even when the list is empty, so the next non-empty call sees a change and
		// rebuilds.
		_lastMySquad = first;
		_lastMySquadCount = _mySquadList.Count;
	}

	private void SetOtherSquads(PitDungeon dungeon, PitPlayer myPlayer)
	{
		// Guild squads belong to the player's guild but not to the player; with no guild the list
		// stays empty and the group is hidden.
		PitGuild guild = myPlayer.Guild;
		_otherSquadList.Clear();
		
		if (guild is not null && dungeon.Squads.Count > 0)
		{
			_otherSquadList.AddRange(dungeon.Squads.Values.Where(o => o.Guild == guild && o.Player != myPlayer));
			
			if (_otherSquadList.Count > 1)
				_otherSquadList.Sort(_squadSort);
		}
		
		PitSquad first;
		if (_otherSquadList.Count > 0)
		{
			first = _otherSquadList[0];
			TitleOtherSquad.gameObject.Enable(false);
			ContainerOtherSquad.gameObject.Enable(false);
			if (_otherSquadList.Count <= 1)
				TitleOtherSquad.text = first.GetDisplayName(myPlayer);
			else
				TitleOtherSquad.text = _otherSquadList.Count + " Guild Squads";
			
			if (_objOtherSquads == null || _lastOtherSquad != first || _lastOtherSquadCount != _otherSquadList.Count)
			{
				if (_objOtherSquads != null)
					Destroy(_objOtherSquads);
				// Passing true gives this marker the friend highlight.
				_objOtherSquads = CreateSquadSquaddie(first, ContainerOtherSquad, _otherSquadList, true, out _animatorOtherSquad);
			}
		}
		else
		{
			first = null;
			TitleOtherSquad.gameObject.Disable();
			ContainerOtherSquad.gameObject.Disable();
			if (_objOtherSquads != null)
				Destroy(_objOtherSquads);
		}

		_lastOtherSquad = first;
		_lastOtherSquadCount = _otherSquadList.Count;
	}

	private void SetTreasure(PitDungeon dungeon)
	{
		// The treasure marker is shown only when the dungeon has at least one treasure hunt map.
		Treasure.TreasureMaps = dungeon.AllTreasureHuntMaps;
		Treasure.gameObject.SetEnabled(dungeon.AllTreasureHuntMaps.Count > 0);
	}

	private void SetGuilds(PitDungeon dungeon)
	{
		GuildHall.Guilds = dungeon.DeployedGuildHalls;
		
		if (dungeon.DeployedGuildHalls.Count > 0)
		{
			GuildHall.gameObject.Enable(false);
			if (dungeon.DeployedGuildHalls.Count <= 1)
			{
				var guild = dungeon.DeployedGuildHalls.FirstOrDefault();
				// A single hall shows its guild name in angle brackets, such as <Name>; more halls
				// show a count, such as "2 Guild Halls".
				TitleGuildHall.text = guild is null ? "ERROR" : "<" + guild.Name + ">";
			}
			else
			{
				TitleGuildHall.text = dungeon.DeployedGuildHalls.Count + " Guild Halls";
			}
		}
		else
		{
			GuildHall.gameObject.Disable();
		}
	}
	
	private void SetQuests(PitDungeon dungeon)
	{
		PitQuest first = null;
		PitQuest second = null;
		PitQuest invasion = dungeon.InvasionQuest;
		
		// first keeps the first quest while second is overwritten by every later one, so second
		// ends as the last; for example, quests A, B, C fill the slots with A and C.
		foreach (var quest in dungeon.AllQuests)
		{
			if (first is null)
				first = quest;
			else
				second = quest;
		}

		// Each slot is rebuilt only when its quest changes; when the quest is gone, the old marker
		// is destroyed and no new one is made.
		if (first != _quest1)
		{
			_quest1 = first;
			if (_objQuest1 != null)
				Destroy(_objQuest1);
			if (first is not null)
				_objQuest1 = CreateQuestSquaddie(first, ContainerQuest1, TitleQuest1, out _animatorQuest1);
		}
		
		if (second != _quest2)
		{
			_quest2 = second;
			if (_objQuest2 != null)
				Destroy(_objQuest2);
			if (second is not null)
				_objQuest2 = CreateQuestSquaddie(second, ContainerQuest2, TitleQuest2, out _animatorQuest2);
		}
		
		ContainerQuest1.gameObject.SetEnabled(_quest1 is not null);
		ContainerQuest2.gameObject.SetEnabled(_quest2 is not null);
		
		// The icon shows only when the dungeon has an invasion quest in that slot.
		InvasionIconQuest1.SetEnabled(invasion is not null && invasion == _quest1);
		InvasionIconQuest2.SetEnabled(invasion is not null && invasion == _quest2);
	}

	private GameObject CreateQuestSquaddie(PitQuest quest, Transform container, TextMeshPro titleText, out DungeonSquadAnimator animator)
	{
		container.gameObject.Enable(false);
		var faction = quest.Faction;
		titleText.text = faction.GetName();
		// The race comes from nested coin flips: the faction leader's race on the first flip,
		// otherwise a second flip picks minion race A or B; the sex is another flip.
		var race =
			RNG.Coin() ? faction.GetLeaderRace() :
			RNG.Coin() ? faction.GetMinionRaceA() :
			faction.GetMinionRaceB();
		var prefab = SbManager<DireDungeonPrefabManager>.Instance.Squads.Get(race, RNG.Coin() ? SexType.Male : SexType.Female);
		var squadController = Instantiate(prefab, container, false);
		var gameObj = squadController.gameObject; 
		
		gameObj.Disable();
		squadController.SetHighlightEnemyRed();
		animator = squadController.Animator;
		WorldMapQuest questObj = gameObj.GetOrAddComponent<WorldMapQuest>();
		questObj.Parent = this;
		questObj.Quest = quest;
		// The controller component is destroyed after its animator is taken and its highlight set,
		// leaving the game object with a WorldMapQuest component for the map.
		Destroy(squadController);
		gameObj.SetLayerAndChildLayers(UiManager.LAYER_ID_WorldMap);
		return gameObj;
	}
	
	private GameObject CreateSquadSquaddie(PitSquad squad, Transform container, List<PitSquad> squadList, bool isFriend, out DungeonSquadAnimator animator)
	{
		container.gameObject.Enable(false);
		// Unlike quest markers, the look follows the squad's actual leader race and sex.
		var prefab = SbManager<DireDungeonPrefabManager>.Instance.Squads.Get(squad.LeaderRace, squad.LeaderSex);
		var squadController = Instantiate(prefab, container, false);
		var gameObj = squadController.gameObject;
		
		gameObj.Disable();
		// Only guild-mates' markers get a highlight; the player's own markers keep the prefab's
		// default.
		if (isFriend)
			squadController.SetHighlightFriend();
		animator = squadController.Animator;
		var mapObj = gameObj.GetOrAddComponent<WorldMapSquad>();
		mapObj.Parent = this;
		mapObj.Squads = squadList;
		Destroy(squadController);
		gameObj.SetLayerAndChildLayers(UiManager.LAYER_ID_WorldMap);
		return gameObj;
	}
	
	public override void OnClick()
	{
		UiManager.Inspect(MyDungeon);
	}
	
	private static readonly SquadSort _squadSort = new SquadSort();
	
	private class SquadSort : IComparer<PitSquad>
	{
		private const int X = -1;
		private const int Both = 0;
		private const int Y = 1;
		
		/// <summary>
		/// Orders nulls last, then squads with a hero before those without, then higher MaxLevel
		/// first; for example, a hero squad at level 3 sorts before a hero-less squad at level 10.
		/// </summary>
		public int Compare(PitSquad x, PitSquad y)
		{
			if (x is null)
				return y is null ? Both : Y;
			if (y is null)
				return X;

			if (x.ContainsHero)
			{
				if (!y.ContainsHero)
					return X;
			}
			else if (y.ContainsHero)
				return Y;

			if (x.MaxLevel == y.MaxLevel)
				return Both;
			
			return x.MaxLevel > y.MaxLevel ? X : Y;
		}
	}
	
	/// <summary>
	/// Skips markers that do not exist; otherwise the marker is moved to its container's origin and
	/// enabled.
	/// </summary>
	private static void SetLocalPositionZero(GameObject obj)
	{
		if (obj == null)
			return;
		obj.transform.localPosition = Vector3.zero;
		obj.Enable(false);
	}
}
