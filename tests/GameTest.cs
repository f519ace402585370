using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using VelmeRel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the start does, on a fresh profile and a fresh server stand-in. Between runs
/// the statics of the game and the stand-ins are set back, as Unity's domain reload does.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> Log = new List<string>();
    protected readonly LoopbackServer Server;
    readonly string _prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
    readonly string _address;

    protected GameTest()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        _address = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
        listener.Stop();
        Server = new LoopbackServer(_address);
        Reload();
    }

    public void Dispose()
    {
        EngineLoop.Shutdown();
        Server.Dispose();
        File.Delete(_prefs);
        Assert.DoesNotContain(Log, line => line.StartsWith("Exception"));
    }

    /// <summary>The statics as they first were; a collection comes back empty.</summary>
    static readonly (FieldInfo, object)[] Statics = new[] { typeof(GameManager), typeof(GameObject), typeof(LoopbackServer), typeof(Scenes) }
        .SelectMany(t => t.Assembly.GetTypes()).Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToArray();

    void Reload()
    {
        foreach ((FieldInfo field, object value) in Statics)
            field.SetValue(null, value is ICollection && !(value is Array) ? Activator.CreateInstance(value.GetType()) : value);
        PlayerPrefs.filePath = _prefs;
        WWW.serverAddress = _address;
        Debug.logHandler = Log.Add;
    }

    protected void Launch()
    {
        Scenes.Register();
        EngineLoop.LoadScene(Scenes.First);
        Frame();
    }

    /// <summary>Quits as the player does, then starts again on the same profile.</summary>
    protected void Restart()
    {
        Application.Quit();
        EngineLoop.Shutdown();
        Reload();
        Launch();
    }

    protected const string Phone = "989121234567";

    /// <summary>Makes the billing stand-in report a paid subscription, as only a test may.</summary>
    protected static void Pay(string phone = Phone)
    {
        Alraren.Instance.iap.paidToken = "token-1";
        Alraren.Instance.iap.paidPhoneNumber = phone;
    }

    /// <summary>Launches, plays the intro's part and waits out the splash.</summary>
    protected void EnterGame()
    {
        Launch();
        Alraren.IntroDone();
        Frame();
        Run(3.1f);
    }

    protected static GameManager Game => GameManager.INSTANCE;

    protected static HudManager Hud => HudManager.Instance;

    protected static void Frame() => EngineLoop.Frame(Program.FrameTime);

    protected static void Run(float seconds) => EngineLoop.Run(seconds, Program.FrameTime);

    protected static void Tap() => Program.Tap();

    protected static void Escape() => Program.Escape();

    /// <summary>Taps whenever the bird drops below where it started, until the condition holds.</summary>
    protected static void FlyUntil(Func<bool> condition, float seconds = 60)
    {
        for (float t = 0; !condition(); t += Program.FrameTime)
        {
            Assert.True(t < seconds, "the condition did not come while flying");
            Bird bird = Game.CurrentBirdModel;
            if (Game.Status == GameStatus.PlayGame && bird.transform.position.y < bird.FirstPosition.y)
                Tap();
            else
                Frame();
        }
    }

    /// <summary>Readies a round from the start menu and starts play with a tap.</summary>
    protected static void StartRound()
    {
        Game.ReadyGameWrapper();
        Run(1.5f);
        Tap();
    }

    /// <summary>A fish that can be eaten, above the crocodile's reach.</summary>
    protected static Fish LiveFish() => EngineLoop.AllObjects.Where(go => go.activeInHierarchy)
        .Select(go => go.GetComponent<Fish>())
        .FirstOrDefault(fish => fish != null && fish.MyCollider.enabled && fish.transform.position.y > Game.WaterYPosition + 2.5f);

    /// <summary>Flies until a live fish comes, then puts the bird on it.</summary>
    protected static Fish EatAFish()
    {
        Fish fish = null;
        FlyUntil(() => (fish = LiveFish()) != null);
        Game.CurrentBirdModel.transform.position = fish.transform.position;
        Frame();
        return fish;
    }

    protected static bool Shown(string name) => GameObject.Find(name) != null;

    protected static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    protected static string Sprite(string name) => GameObject.Find(name).GetComponent<Image>().sprite.name;

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
}
