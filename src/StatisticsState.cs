/*
 * Persists a counter per death type through the DataManager base, using the name, extension and
 * empty data passed to its constructor. On enable it loads the saved data and adds a zero count
 * for any DeathType missing from it. After that, AddDeath can increment any type without checking
 * for the key, and each death is saved at once.
 */
using System;
using UnityEngine;

public class StatisticsState : DataManager<StatisticsStateData>
{
    public StatisticsState() 
        : base("TDEStatistics", new StatisticsStateData(), "dat")
    {}

    public static StatisticsState Instance { get; private set; }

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
        AddMissingDeathTypes();
    }

    private void AddMissingDeathTypes()
    {
        string[] deathStrings = Enum.GetNames(typeof(DeathType));
        for(int i = 0; i < deathStrings.Length; ++i)
        {
            DeathType type = (DeathType) Enum.Parse(typeof(DeathType), deathStrings[i]);
            if (Data.Deaths.ContainsKey(type))
            {
                continue;
            }
            Data.Deaths.Add(type, 0);
        }
    }

    public void AddDeath(DeathType deathType)
    {
        Data.Deaths[deathType]++;
        Save();
    }

    private void OnApplicationQuit()
    {
        Save();
    }
}
