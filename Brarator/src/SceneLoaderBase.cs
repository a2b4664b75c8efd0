/*
 * Base for scene-load requests that run as coroutines; a subclass implements Execute and sets
 * IsDone, usually by calling LoadScene. LoadScene sets the loading text, then loads the scene in
 * Single mode, either asynchronously with progress or synchronously. It runs OnComplete with the
 * given state, reapplies material and quality settings, unloads unused assets and forces a GC,
 * with a frame between steps, and finally unblocks the UI.
 */
using System;
using System.Collections;

using NUtility;
using Brarator.Unity;


using UnityEngine;

/// <summary>
/// Base class for loading Scenes.
/// </summary>
public abstract class SceneLoaderBase
{
    public readonly bool BlockUi;
    public readonly Action<object> OnComplete;
    private readonly float _expireTime;
    protected string UiLoadMessage;
    protected string UiLoadProgressText;
    protected string UiLoadTip;
    protected SceneLoaderBase(Action<object> onComplete, bool blockUi)
    {
        OnComplete = onComplete;
        BlockUi = blockUi;
        // Unscaled time ignores timeScale; a request made at 30s reports IsExpired from 150s on.
        _expireTime = Time.unscaledTime + 120;
    }


    

    public bool IsExpired => Time.unscaledTime >= _expireTime;
    public bool IsDone { get; protected set; }
    public abstract IEnumerator Execute();

    protected IEnumerator LoadScene(string sceneName, object state, string loadingMessage, bool async)
    {
        // Only stores the text for later progress updates; nothing is drawn until UpdateProgressUi
        // runs.
        SetLoadingUiText(loadingMessage, "Loading...");
        yield return new WaitForEndOfFrame();

        if (BlockUi)
        {
            UpdateProgressUi(0.01f);
            yield return new WaitForEndOfFrame();
        }

        if (async)
        {
            AsyncOperation sceneLoadOp;

            try
            {
                sceneLoadOp = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName,
                    UnityEngine.SceneManagement.LoadSceneMode.Single);
            }
            catch (Exception e)
            {
                sceneLoadOp = null;
                Debug.LogException(e);
            }

            yield return new WaitForEndOfFrame();

            // A failed async start shows an error popup and loads EmptyBattleScene synchronously.
            // The rest of the sequence, OnComplete included, still runs.
            if (sceneLoadOp == null)
            {
                PopupManager.Show("Scene Load Failed", "Failed to load map '" + sceneName + "'!\nThis is bad...\nPlease email Contact@games.example so we can fix it!");
                yield return new WaitForEndOfFrame();
                try
                {
                    UnityEngine.SceneManagement.SceneManager.LoadScene("EmptyBattleScene",
                    UnityEngine.SceneManagement.LoadSceneMode.Single);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            else
            {
                // Progress is polled once per frame and passed as a 0 to 1 fraction; 1 is sent
                // once the load finishes.
                while (!sceneLoadOp.isDone)
                {
                    if (BlockUi)
                    {
                        UpdateProgressUi((sceneLoadOp.progress));
                    }
                    yield return new WaitForEndOfFrame();
                }

                if (BlockUi)
                {
                    UpdateProgressUi((1f));
                }
            }
        }
        else
        {
            // The synchronous path gives no progress updates.
            try
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName,
                UnityEngine.SceneManagement.LoadSceneMode.Single);

            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        yield return new WaitForEndOfFrame();

        try
        {
            if (OnComplete != null)
            {
                OnComplete(state);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }

        yield return new WaitForEndOfFrame();


        // Runs after the new scene has loaded so that its objects are covered.
        Brarator.Unity.Utilities.SetAllMaterialsInSceneToTexture.ApplyAllToScene();
        SbConfigManager.ApplyQualitySettings();


        yield return new WaitForEndOfFrame();
        Resources.UnloadUnusedAssets();

        yield return new WaitForEndOfFrame();
        System.GC.Collect();

        yield return new WaitForEndOfFrame();

        // Hides the overlay, so callers that keep loading after this must block the UI again.
        PopupManager.UnblockUi();
    }

    protected void UpdateProgressUi(float progress)
    {
        UpdateProgressUi(UiLoadMessage, UiLoadProgressText, progress);
    }

    protected void UpdateProgressUi(string message, string progressText, float progress)
    {
        // Scales a 0 to 1 fraction to percent: 0.456 becomes 45.6, shown as "(46%)" after the
        // progress text and passed as the bar's percent.
        progress *= 100;
        PopupManager.BlockUi(message, UiLoadTip, progressText + " (" + progress.ToString("0") + "%)", progress);
    }
    protected void SetLoadingUiText(string message, string progressText)
    {
        UiLoadMessage = message;
        UiLoadProgressText = progressText;
    }
}
