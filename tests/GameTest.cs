using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test is a new launch of the game: an empty scene, its own saved settings, the game's
/// statics as at launch, and no network but the time server that a test starts on this machine.
/// </summary>
public abstract class GameTest
{
    static int timeServerPort;
    protected readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        PlayerPrefs.path = Path.GetTempFileName();
        EngineLoop.Clear();
        Boost.val = 1;
        PlayerScroll.selected = null;
        GameController.globalTime = 0;
        UnityEngine.Random.InitState(7);
        Online(false);
        Console.SetOut(log);
    }

    /// <summary>Online: through the time server; offline: through a closed port.</summary>
    protected static void Online(bool online)
    {
        if (online && timeServerPort == 0)
        {
            timeServerPort = ((IPEndPoint)TimeServer.Start(0).LocalEndpoint).Port;
        }
        var closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        int port = online ? timeServerPort : ((IPEndPoint)closed.LocalEndpoint).Port;
        closed.Stop();
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
    }

    /// <summary>Builds the scene and runs its first frames, as the host does.</summary>
    protected void Launch()
    {
        Scene.Build();
        EngineLoop.RunFrame();
        EngineLoop.RunFrame();
    }

    protected void Run(params string[] commands)
    {
        foreach (string c in commands)
        {
            Commands.Run(c);
        }
    }

    protected static GameController Game => Camera.main.GetComponent<GameController>();
    protected static Transform Ball => PlayerScroll.selected;
    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static string TextOf(string name) => Find(name).GetComponent<Text>().text;
    protected static int Coins => Game.coinControl.currentCount;

    /// <summary>The active pieces with this tag on the track, nearest first.</summary>
    protected static GameObject[] Track(string tag) => GameObject.FindGameObjectsWithTag(tag).OrderBy(g => g.transform.position.z).ToArray();

    protected static GameObject Child(GameObject block, string name)
    {
        for (int i = 0; i < block.transform.childCount; i++)
        {
            if (block.transform.GetChild(i).name == name)
            {
                return block.transform.GetChild(i).gameObject;
            }
        }
        return null;
    }

    /// <summary>Runs frames until the condition holds, for at most a minute.</summary>
    protected static void RunUntil(Func<bool> condition)
    {
        for (int i = 0; i < 3600 && !condition(); i++)
        {
            EngineLoop.RunFrame();
        }
        Assert.True(condition());
    }

    protected static void RunUntilLost() => RunUntil(() => Game.gameMod == GameMode.Play);
}
