/*
 * Pauses the game when the Steam overlay opens. The overlay callback is registered on enable only
 * if Steam has been initialised.
 */
using UnityEngine;
using Steamworks;

public class SteamScript : MonoBehaviour
{
    protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;

    private void OnEnable()
    {
        if (SteamManager.Initialized)
        {
            m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
        }
    }

    void OnGameOverlayActivated(GameOverlayActivated_t pCallback)
    {
        // A nonzero flag means the overlay opened; closing it does not unpause the game.
        if (pCallback.m_bActive != 0)
        {
            PauseScript pause = FindObjectOfType<PauseScript>();
            if (pause != null)
            {
                pause.TogglePause(true);
            }
            Debug.Log("Steam Overlay has been activated");
        }
        else
        {
            Debug.Log("Steam Overlay has been closed");
        }
    }
}
