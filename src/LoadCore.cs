/*
 * Additively loads the Core scene each time this object is enabled, without waiting for it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadCore : MonoBehaviour
{
    private void OnEnable()
    {
        SceneManager.LoadSceneAsync("Core", LoadSceneMode.Additive);
    }
}
