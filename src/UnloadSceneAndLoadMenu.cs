/*
 * Returns to the main menu, replacing all loaded scenes, when Execute is called or cancel input is
 * pressed in any frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class UnloadSceneAndLoadMenu : MonoBehaviour {

    public void Execute() {
        SceneManager.LoadSceneAsync("MainMenu", LoadSceneMode.Single);
    }

    // Update is called once per frame
    void Update() {
        if (InputManager.Instance.KeyPressed(InputType.Cancel)) {
            Execute();
        }
    }
}
