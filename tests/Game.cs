using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Shared setup: a fresh data folder a test, the start's commands, and what the screen shows.
public abstract class GameTest : IDisposable {
    protected readonly string Dir = Path.Combine(Path.GetTempPath(), "tde-tests-" + Guid.NewGuid().ToString("N"));
    protected string States => Path.Combine(Dir, "Resources", "States");

    protected void Start() { Program.Start(Dir); }

    protected static void Do(params string[] lines) {
        foreach (string line in lines) Program.Execute(line);
    }

    // Runs frames until done holds, for at most the given game seconds.
    protected static bool WaitFor(Func<bool> done, float seconds) {
        for (float t = 0; t < seconds && !done(); t += 0.1f) Do("wait 0.1");
        return done();
    }

    // What the screen shows for a named element ("[button ...]", "\"text\"", ...), or null.
    protected static string Shown(string name) {
        string prefix = "  " + name + ": ";
        return Lines().FirstOrDefault(l => l.StartsWith(prefix))?.Substring(prefix.Length);
    }

    protected static string Scenes() { return Lines()[0]; }

    static string[] Lines() { return Program.Show().Replace("\r", "").Split('\n'); }

    // Through the main menu and a skipped intro to the dummy selection.
    protected void ToSelection() {
        Start();
        Do("click Play", "wait 2.1", "press Return", "wait 1.2");
    }

    // On with the first dummy until the crane has dropped the player at the start.
    protected void ToLevel() {
        ToSelection();
        Do("press Return", "wait 21");
    }

    protected static void Near(Vector3 expected, Vector3 actual, float within = 0.01f) {
        Xunit.Assert.True(Vector3.Distance(expected, actual) < within, "expected " + expected + ", was " + actual);
    }

    protected static GameObject Player => GameObject.FindGameObjectWithTag("Player");

    protected static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

    // Writes a save file the way DataManager does.
    protected void WriteSave(string file, object data) {
        Directory.CreateDirectory(States);
        using (FileStream s = File.Create(Path.Combine(States, file))) new BinaryFormatter().Serialize(s, data);
    }

    // Entries that other users' runs left in the Steam stand-in's file: player1, player2, ...
    protected void OthersOnBoard(params int[] scores) {
        Directory.CreateDirectory(Dir);
        File.WriteAllLines(Path.Combine(Dir, "Leaderboards.txt"), scores.Select((s, i) => "Highscores\tplayer" + (i + 1) + "\t" + s));
    }

    protected void SavedAt(Region checkpoint) {
        WriteSave("TDEGameState.dat", new GameStateData { IntroFinished = true, Checkpoint = checkpoint });
    }

    public void Dispose() {
        Engine.Reset();
        if (Directory.Exists(Dir)) Directory.Delete(Dir, true);
    }
}
