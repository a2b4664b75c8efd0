using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the startup scene after the configuration data
/// has initialized.
/// </summary>
public class SbSceneBootstrap : MonoBehaviour {

    public string StartGameSceneName = "StartGame2";

    private bool _hasExecuted;

    /// <summary>
    /// Loading from the first Update rather than Awake lets every object in this scene finish Awake
    /// and Start first.
    /// </summary>
    void Update()
    {
        // Only run once when scene loads
        if (_hasExecuted)
            return;
        _hasExecuted = true;

        SceneManager.LoadScene(StartGameSceneName);
    }
}
