/*
 * Loads a named scene with the base LoadScene, hands the given State object to the completion
 * callback, then marks the request done.
 */
using System;
using System.Collections;
using NUtility;
using UnityEngine;

public class LoadSceneRequest : SceneLoaderBase
{
    private readonly string _sceneName;
    public readonly object State;

    public LoadSceneRequest( string sceneName, object state, 
        Action<object> onComplete, bool blockUi) : base(onComplete, blockUi)
    {
        _sceneName = sceneName;
        State = state;
    }

    public override IEnumerator Execute()
    {
        Debug.Log($"{nameof(LoadSceneRequest)}.{nameof(Execute)} Loading Scene [{_sceneName}]");

        yield return LoadScene(_sceneName, State, "Loading...", true);

        PopupManager.UnblockUi();

        // IsDone is set only after the scene load and its cleanup frames have finished.
        IsDone = true;
    }

    public override string ToString()
    {
        return $"{GetType().Name}.{_sceneName}";
    }
}
