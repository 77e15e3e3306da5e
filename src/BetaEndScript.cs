using WelnoLio.RagdollTemplate.Scripts.Charachter;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BetaEndScript : MonoBehaviour
{

    public GameObject BetaEndPanel;
    // Start is called before the first frame update
    void Start()
    {
        BetaEndPanel.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ActiveBetaEndPanel()
    {
        BetaEndPanel.SetActive(true);
        // Freezes physics and time while the panel is open. SaveAndQuit restores the time scale.
        Time.timeScale = 0;
        GameManager.Instance.GamePaused = true;
    }

    public void SaveAndQuit()
    {
        Time.timeScale = 1;
        GameManager.Instance.GamePaused = false;
        // Saves, then Reset overwrites the file with defaults, so the finished run is not kept.
        GameState.Instance.Save();
        SoundManager.Instance.Reset();
        GameState.Instance.Reset();
        SceneManager.LoadScene("MainMenu");
    }

    public void LastCheckpoint()
    {
        // The panel froze time; it is closed and time runs again, or the respawn never comes.
        BetaEndPanel.SetActive(false);
        Time.timeScale = 1;
        GameManager.Instance.GamePaused = false;
        FindObjectOfType<BzThirdPersonRigid>().Die(DeathType.RESTART);
    }
}
