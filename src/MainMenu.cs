/*
 * Drives the main menu. On enable it adds the core scene, and once that scene reports loaded,
 * Continue is enabled from the saved intro-finished flag. Play resets the game state and loads the
 * intro scene alone, while Continue loads the play scene alone. Leaderboard, Statistics and
 * Settings each add their scene, then unload the active scene and add the back-button scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour {
    [SerializeField] string _coreScene;
    [SerializeField] string _introScene;
    [SerializeField] string _playScene;
    [SerializeField] string _leaderboardScene;
    [SerializeField] string _statisticsScene;
    [SerializeField] string _settingsScene;
    [SerializeField] Button _continueButton;

    private void OnEnable() {
        if (!string.IsNullOrEmpty(_coreScene)) {
            SceneManager.sceneLoaded += SceneLoaded;
            SceneManager.LoadScene(_coreScene, LoadSceneMode.Additive);
        }
    }

    private void OnDisable() {
        // Removing the handler keeps repeated enables from stacking more than one subscription.
        SceneManager.sceneLoaded -= SceneLoaded;
    }

    void SceneLoaded(Scene scene, LoadSceneMode arg1) {
        if (scene.name.Equals(_coreScene)) {
            if (!string.IsNullOrEmpty(_playScene)) {
                // Continue can be pressed only when a play scene is set and the intro has been
                // finished.
                _continueButton.interactable = GameState.Instance.Data.IntroFinished;
            }
        }
    }

    public void Play() {
        GameState.Instance.Reset();
        SceneManager.LoadSceneAsync(_introScene, LoadSceneMode.Single);
    }

    public void Continue() {
        SceneManager.LoadSceneAsync(_playScene, LoadSceneMode.Single);
        // Turning the button off at once keeps a second click from starting another load of the
        // play scene.
        _continueButton.interactable = false;
    }

    public void Leaderboard() {
        SceneManager.LoadSceneAsync(_leaderboardScene, LoadSceneMode.Additive);
        UnloadCurrent();
    }

    public void Statistics() {
        SceneManager.LoadSceneAsync(_statisticsScene, LoadSceneMode.Additive);
        UnloadCurrent();
    }

    public void Settings() {
        SceneManager.LoadSceneAsync(_settingsScene, LoadSceneMode.Additive);
        UnloadCurrent();
    }

    public void UnloadCurrent() {
        SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene().name);
        SceneManager.LoadSceneAsync("BackButton", LoadSceneMode.Additive);
    }

    public void Exit() {
        Application.Quit();
    }
}
