/*
 * Unloads the named scene asynchronously, either when Unload is called or, if enabled, on the
 * Cancel input.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UnloadScene : MonoBehaviour
{
    public string Scene;
    public bool ListenToExitButton;

    public void Unload()
    {
        SceneManager.UnloadSceneAsync(Scene);
    }

    private void Update()
    {
        if (ListenToExitButton && InputManager.Instance.KeyPressed(InputType.Cancel))
        {
            SceneManager.UnloadSceneAsync(Scene);
        }
    }
}
