/*
 * Drives the pause and settings menus from input once the intro has finished. Each frame Update
 * checks three cases in order: with the pause panel open, Cancel closes it; with nothing open,
 * Pause opens it; with settings open, Cancel returns to the pause panel. TogglePause sets the
 * panel, the cursor, sound muting, the paused flag and the time scale together, and the button
 * handlers go through it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseScript : MonoBehaviour
{
    public GameObject pausePanel;
    public GameObject settingPanel;


    void Start()
    {
        pausePanel.SetActive(false);
        settingPanel.SetActive(false);
    }

    void Update()
    {
        if (!GameState.Instance.Data.IntroFinished)
        {
            return;
        }

        // The settings checks stop Cancel from closing the pause menu while settings are open.
        if (pausePanel.activeSelf && !settingPanel.activeSelf && InputManager.Instance.KeyPressed(InputType.Cancel))
        {
            TogglePause(false);
        }
        else if (!pausePanel.activeSelf && !settingPanel.activeSelf && InputManager.Instance.KeyPressed(InputType.Pause))
        {
            TogglePause(true);
        }
        else if (settingPanel.activeSelf && InputManager.Instance.KeyPressed(InputType.Cancel))
        {
            LeaveSettings();
        }
    }

    public void TogglePause(bool newState)
    {
        pausePanel.SetActive(newState);
        Cursor.visible = newState;
        SoundManager.Instance.MuteSounds(newState);
        GameManager.Instance.GamePaused = newState;
        // A time scale of 0 freezes time-scaled movement while paused.
        Time.timeScale = newState ? 0 : 1;
    }

    public void Continue()
    {
        TogglePause(false);
    }

    public void SaveAndQuit()
    {
        GameState.Instance.Save();
        TogglePause(false);
        SoundManager.Instance.Reset();
        SceneManager.LoadScene("MainMenu");

    }

    public void LastCheckpoint()
    {
        TogglePause(false);
        FindObjectOfType<WelnoLio.RagdollTemplate.Scripts.Charachter.BzThirdPersonRigid>().Die(DeathType.RESTART);

    }

    public void OpenSettings()
    {
        settingPanel.SetActive(true);
        pausePanel.SetActive(false);
    }

    public void LeaveSettings()
    {
        settingPanel.SetActive(false);
        pausePanel.SetActive(true);
    }
}
