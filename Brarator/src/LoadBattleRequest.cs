/*
 * Loads the battle scene for one PitBattle and then builds its on-screen fighters. The constructor
 * resolves the scene name from the map type and weather. Execute runs as a coroutine: it loads
 * that scene through the base LoadScene, adds blocking objects, instantiates one controller per
 * fighter and focuses the active fighter. It then unblocks the UI and sets IsDone. Each stage logs
 * its own exceptions and carries on, so one failure does not stop the load.
 */
using System.Collections;
using NUtility;
using NUtility.Shared;
using Brarator.Unity;
using ThePit.Logic.Battles;
using UnityEngine;

public class LoadBattleRequest : SceneLoaderBase
{
    private readonly string _sceneName;
    public readonly PitBattle Battle;

    public LoadBattleRequest( PitBattle battle) : base(null, true)
    {
        Battle = battle;
        var mapType = Battle.Map.Type;
        var weather = Battle.Map.Weather;
        DireSceneManager.GetMapSceneByWeather(mapType, weather, out _sceneName);
    }

    public override IEnumerator Execute()
    {
        Debug.Log($"{nameof(LoadBattleRequest)}.{nameof(Execute)} Loading battle map '{_sceneName}'");


        // Tutorial battles always show the fixed tutorial tip; other battles pick one of the
        // loading tips at random.
        UiLoadTip = Battle.IsTutorial ? DireSceneManager.TutorialLoadingTip : RNG.Random(DireSceneManager.LoadingTips);



        var q = SbConfigManager.GetQuality();
        // With battery saver on, an empty scene is loaded instead of the map, and the battle is
        // passed through as the state.
        if (q != null && q.BatterySaverMode == true)
        {
            Debug.Log($"{nameof(LoadBattleRequest)}.{nameof(Execute)} BatterySaverMode is true, loading EmptyBattleScene");
            yield return LoadScene("EmptyBattleScene", Battle, Battle.Name, true);
        }
        else
        {
            Debug.Log($"DireSceneManager.LoadBattleMap Loading battle map {_sceneName}");

            SetLoadingUiText(Battle.Name, "Loading Map");

            yield return LoadScene(_sceneName, null, Battle.Name, true);
        }

        try
        {
            Debug.Log("LoadBattleMapRequest.PopulateBlockingObjects: " + Battle.Name);
            DireBattleManager.Instance.PopulateBlockingObjects(Battle);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }

        Debug.Log("LoadBattleMapRequest.CreateFighters: " + Battle.Name);
        // LoadScene unblocks the UI when it ends, so the overlay is shown again for fighter
        // creation.
        PopupManager.BlockUi("Loading Battle\n'" + Battle.Name + "'", null, null, 0);
        foreach (var myFighterInstance in Battle.Fighters.Values)
        {
            // One frame passes before each fighter, so a battle with N fighters spends at least N
            // frames here. A fighter with no prefab is skipped, and an exception drops only that
            // fighter.
            yield return new WaitForEndOfFrame();
            try
            {
                Debug.Log($"DireBattleManager.LoadBattleCoroutine: Creating fighter ({myFighterInstance.Name})");

                var myFighter = myFighterInstance.MyFighter;

                var myFighterMain = DireFighterPrefabManager.Get(myFighterInstance);
                if (myFighterMain == null)
                    continue;

                PopupManager.BlockUi("Loading Battle\n'" + Battle.Name + "'", null, null, 0);

                var myFighterPrefab = UnityEngine.Object.Instantiate(myFighterMain.gameObject).GetComponent<PitCharacter>();
                var myFighterController = myFighterPrefab.gameObject.GetOrAddComponent<FighterController>();
                var fighterWrapper = new PitFighterWrapper(myFighter);
                myFighterController.SetFighter(fighterWrapper);
                myFighterController.DestroyUnusedMaterials();

                DireBattleManager.Instance.SetFighterController(myFighter, myFighterController);
                myFighterController.SnapToLocation();
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
            }
        }

        yield return new WaitForEndOfFrame();

        try
        {
            DireBattleManager.Focus(Battle.ActiveFighter.MyFighter);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }


        try
        {
            if (OnComplete != null)
            {
                OnComplete(Battle);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }

        PopupManager.UnblockUi();

        // Set last, after the UI has been unblocked.
        IsDone = true;
    }

    public override string ToString()
    {
        return $"{GetType().Name}.{_sceneName}";
    }
}
