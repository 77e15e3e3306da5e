/*
 * Keeps one lasting GameStateData record. The first instance loads it from disk before it becomes
 * Instance, and later duplicates destroy themselves. Reset writes the starting values over the
 * save file.
 */
using UnityEngine;

public class GameState : DataManager<GameStateData>
{
    public static GameState Instance { get; private set; } = null;
    
    public GameState() :
    base("TDEGameState", new GameStateData())
    {
    }

    private void OnEnable()
    {
        if (Instance == null)
        {
            Load();
            Instance = this;
        }
        else if (this != Instance)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Sets the four fields back in place and saves, rather than deleting the file and copying the
    /// base reset data.
    /// </summary>
    public override void Reset()
    {
        Data.Checkpoint = Region.Labaratorium;
        Data.DummyType = DummyType.BlueDummy;
        Data.IntroFinished = false;
        Data.Timer = 0;
        Save();
    }
}

[System.Serializable]
public class GameStateData
{
    /// <summary>
    /// With no initializer, this starts as the enum's zero value until a load or Reset sets it.
    /// </summary>
    public Region Checkpoint;
    public bool IntroFinished = false;
    public DummyType DummyType = DummyType.BlueDummy;
    public float Timer;
}
