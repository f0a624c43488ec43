/*
 * Builds one isolated game for the tests. The constructor makes a fresh temporary folder to serve
 * as Application.persistentDataPath, writes any requested saves into it, captures Console output,
 * resets the engine, builds the scene and runs one frame. Run feeds semicolon-separated host
 * lines. Play, Begin, Seed, Enter and Die are fixed scripts built on Run, and each returns the
 * same Game so calls can be chained. Dispose undoes the console redirect and removes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One game as the example starts it: a fresh save folder, the scene, a first frame; host lines; printed lines kept.
public class Game : IDisposable
{
    public KayakScene S;
    public Host H;
    public string Dir;
    StringWriter output = new StringWriter();
    TextWriter stdout = Console.Out;

    public Game(RuntimePlatform platform = RuntimePlatform.LinuxPlayer, PlayerStoredData save = null, bool beta = false, bool testLevel = false, string dir = null)
    {
        // A given dir is reused as is, so a second Game can read the saves the first one left.
        Dir = dir ?? Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "kayak-test-" + Guid.NewGuid().ToString("N"))).FullName;
        if (save != null) Write(MetaGameController.playerDataFinalPath, save);
        if (beta) Write(MetaGameController.playerDataBetaPath, new PlayerStoredData());
        // Output is captured before the reset and the build, so start-up lines land in Log.
        Console.SetOut(output);
        Engine.Reset();
        Application.platform = platform;
        // Set before Build, so the scene uses this folder, the same one Write fills.
        Application.persistentDataPath = Dir;
        S = KayakScene.Build(testLevel);
        H = new Host(S);
        Engine.Frame();
    }

    void Write(string file, PlayerStoredData data) => File.WriteAllText(Path.Combine(Dir, file), JsonUtility.ToJson(data));

    // A save whose tutorial is done (no tutorial on Go), with coins.
    public static PlayerStoredData Save(int coins = 100, bool tutoDone = true)
    {
        var data = new PlayerStoredData { tutoDone = tutoDone };
        data.inventory.SetCount(PlayerStoredTUType.CURRENCY, coins);
        return data;
    }

    public Game Run(params string[] lines)
    {
        // Each argument may hold several lines joined by ';', and they all run in order.
        foreach (string line in lines.SelectMany(l => l.Split(';'))) H.Run(line);
        return this;
    }

    // Go from the main menu; the kayak lies in tile 0's water and zone; the intro ends.
    public Game Play() => Run("send MainMenu Go;frames 2").Begin();

    public Game Begin() => Run("contact 0_*/Water Hull trigger enter;contact 0_*/TileZone Hull trigger enter;send Kayak(Clone) PostIntro;frames 2");

    // The same level each time: the seed kept (the debug panel's "keep"), and the run restarted from pause.
    public Game Seed(int seed)
    {
        KayakScene.Set(S.Meta, "seed", seed, "forcedSeed", true);
        return Run("send InGame PauseClicked;send Pause Restart;frames 2").Begin();
    }

    public Game Enter(int tile) => Run($"contact {tile}_*/TileZone Hull trigger enter;frames 2");

    public Game Die() => Run("contact Rock(Clone) Hull collision enter;frames 3");

    public string Log => output.ToString();
    /// <summary>
    /// Counts lines, so a line that holds the text twice counts once.
    /// </summary>
    public int LogCount(string text) => Log.Split('\n').Count(l => l.Contains(text));
    public string Screen() => H.Screen();
    public PlayerStoredData Data => S.Meta.PlayerData;
    public int Stored(PlayerStoredTUType type) => Data.inventory.GetCount(type);
    public PlayerStoredData Saved
    {
        get
        {
            // Reads the file back from disk, unlike Data, which is the copy in memory.
            PersitantDataUtils.LoadData(MetaGameController.playerDataFinalPath, out PlayerStoredData data);
            return data;
        }
    }
    public PlayerGameState State => S.Core.PlayerState;
    public int Score => State.inventory.GetCount(CoreGameTUType.SCORE);
    public KayakController Kayak => S.Core.KayakController;
    public Scorer Scorer => Kayak.GetComponent<Scorer>();
    public bool Shown(UIMenuBase menu) => menu.gameObject.activeSelf;
    public TileInstance[] Tiles => S.Core.GetComponentsInChildren<TileInstance>().OrderBy(t => t.Index).ToArray();
    public static string Describe(IEnumerable<TileInstance> tiles)
        => string.Join(" ", tiles.Select(t => t.Index + t.TileDef.name + t.Section.name + t.Mirrored));
    public bool Active(string name) => H.Find(name).activeSelf;

    public void Dispose()
    {
        Engine.Reset();
        Console.SetOut(stdout);
        // DirectoryNotFoundException is an IOException, so if another Game sharing Dir deleted the
        // folder first, this call does not fail.
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}
