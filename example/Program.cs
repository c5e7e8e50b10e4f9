// The start: the host program's part of a run. Boots the engine stand-in, builds the objects the first
// scene holds, starts the game and runs its frames, then prints what came back.
using System;
using UnityEngine;

static class Program
{
    static void Main()
    {
        Host.Boot(); // runs AdvertismentManager's [RuntimeInitializeOnLoadMethod]: TopOn starts

        Transform ui = Add(new GameObject("Canvas_ui").transform, "Root");
        ui.gameObject.AddComponent<uiManager>();
        Add(new GameObject("Canvas_talk").transform, "Root");
        Add(new GameObject("Canvas_scene").transform, "PanelRoot");
        new GameObject("UmengAnalytics").AddComponent<UmengAnalytics>();

        GameManager game = GameManager.GetInstance();
        MoreGameManager more = MoreGameManager.GetInstance();
        Host.RunUntil(() => game.LocationCode != string.Empty && more.isHaveInfo_home
            && more.iconInfo.Count == more.urlList.Count, 15);

        Console.WriteLine("launch count: " + PlayerPrefs.GetInt("startTimes"));
        Console.WriteLine("LocationCode: " + game.LocationCode);
        foreach (var e in more.urlList) Console.WriteLine("more games (game): " + e.Key + " " + e.Value);
        foreach (var e in more.urlList_icon) Console.WriteLine("more games (home): " + e.Key + " " + e.Value);
        Console.WriteLine("PayManager: " + (GameManager.payManager != null));
        if (GameManager.messageShowObj != null)
        {
            Transform box = GameManager.messageShowObj.transform;
            Console.WriteLine("rating box: " + box.Find("title").GetComponent<UnityEngine.UI.Text>().text
                + " / " + box.Find("text").GetComponent<UnityEngine.UI.Text>().text);
            Host.Click(box.Find("ok").gameObject);
            Host.Run(0.5f);
        }
    }

    static Transform Add(Transform parent, string name)
    {
        Transform t = new GameObject(name).transform;
        t.SetParent(parent, false);
        return t;
    }
}
