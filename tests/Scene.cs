using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds the scene objects a run looks up, as the game's scenes would hold them, on a fresh engine.
public static class Scene
{
    public static int ServerPort;
    static Process server;

    // Starts the server stand-in once and points http_proxy at it, before any request is made.
    [ModuleInitializer]
    internal static void StartServer()
    {
        var l = new TcpListener(System.Net.IPAddress.Loopback, 0); l.Start();
        ServerPort = ((System.Net.IPEndPoint)l.LocalEndpoint).Port; l.Stop();
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "stubs"))) dir = Path.GetDirectoryName(dir);
        string dll = Directory.GetFiles(Path.Combine(dir, "stubs/server/bin"), "Server.dll", SearchOption.AllDirectories).First();
        server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls http://127.0.0.1:{ServerPort}") { RedirectStandardOutput = true });
        AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { server.Kill(); } catch { } };
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ServerPort);
        for (int i = 0; i < 100; i++)
        {
            try { using (new TcpClient("127.0.0.1", ServerPort)) return; } catch { System.Threading.Thread.Sleep(100); }
        }
    }

    // A fresh engine and save folder, then Canvas_ui/Root (uiManager), Canvas_talk/Root, Canvas_scene/PanelRoot.
    public static Transform New()
    {
        Host.Boot();
        Host.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        PlayerPrefs.DeleteAll();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Application.openedURLs.Clear();
        GameManager.cur_level = 1;
        GameManager.cur_scene = 1;
        Transform ui = Child(new GameObject("Canvas_ui").transform, "Root");
        ui.gameObject.AddComponent<uiManager>();
        Child(new GameObject("Canvas_talk").transform, "Root");
        Child(new GameObject("Canvas_scene").transform, "PanelRoot");
        return ui;
    }

    // The game scene on top of New(): the item bar, the find bar (three icon slots), the coin label, a
    // Canvas for drags and gameSceneManager; returns Canvas_scene/PanelRoot, where the puzzle panels go.
    public static Transform Game(int level = 1)
    {
        Transform ui = New();
        GameManager.cur_level = level;
        Child(ui, "uiPanel/itemRoot/root/Viewport/root");
        Transform find = Child(ui, "uiPanel/FindRoot/root");
        for (int i = 0; i < 3; i++) Child(find, "Image" + i).gameObject.AddComponent<UnityEngine.UI.Image>();
        Child(ui, "uiPanel/mask/root/Button_Gold/Text").gameObject.AddComponent<UnityEngine.UI.Text>();
        new GameObject("Canvas").AddComponent<Canvas>();
        new GameObject("gameSceneManager").AddComponent<gameSceneManager>();
        return GameObject.Find("Canvas_scene/PanelRoot").transform;
    }

    // An inactive panel object under parent with its children; the test adds the puzzle, fills its
    // Inspector fields, then activates it.
    public static GameObject Panel(Transform parent, string name, params string[] children)
    {
        Transform p = Child(parent, name);
        p.gameObject.SetActive(false);
        foreach (string c in children) Child(p, c);
        return p.gameObject;
    }

    public static Transform Child(Transform parent, string path)
    {
        foreach (string name in path.Split('/'))
        {
            Transform c = parent.Find(name);
            if (c == null) { c = new GameObject(name).transform; c.SetParent(parent, false); }
            parent = c;
        }
        return parent;
    }
}
