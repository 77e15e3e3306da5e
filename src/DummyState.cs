/*
 * Keeps one lasting DummyStateData record of four body parts. The record is read from its save
 * file when the component is enabled. SetData replaces the whole record and writes it to disk
 * straight away, so no separate save call is needed.
 */
using UnityEngine;

public class DummyState : DataManager<DummyStateData>
{
    public static DummyState Instance { get; private set; }

    public DummyState() :
    base("DummyState", new DummyStateData(), "dat")
    { }

    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (this != Instance)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(this);
        Load();
    }

    /// <summary>
    /// The given object itself becomes Data; later changes to it are saved only by the next Save.
    /// </summary>
    public void SetData(DummyStateData data)
    {
        Data = data;
        Save();
    }
}

/// <summary>
/// Marked serializable so the BinaryFormatter in DataManager can write it; BodyPartData needs the
/// same mark for its fields to be saved.
/// </summary>
[System.Serializable]
public class DummyStateData
{
    #region VARIABLES
    public BodyPartData Head = default;
    public BodyPartData     Arms= default;
    public BodyPartData     Torso   = default;
    public BodyPartData     Legs   =default;
    #endregion
}

[System.Serializable]
public class BodyPartData
{
    #region VARIABLES
    public byte[] Data = default;
    public byte[] RawData = default;
    public float BGColorR = 255;
    public float BGColorG = 255;
    public float BGColorB = 255;
    public float BGColorA = 255;
    #endregion

    #region GETTERS & SETTERS
    public Color GetBackground() { return new Color(BGColorR, BGColorG, BGColorB, BGColorA); }
    #endregion
}
