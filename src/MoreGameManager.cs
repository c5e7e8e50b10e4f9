/*
 * Downloads two lists of other games from a remote server, one for the in-game panel and one for
 * the home screen, then fetches an icon for each entry and keeps both as dictionaries. Start sets
 * the base address and local game ID, then DownLoadConfig launches one config coroutine per list.
 * Each config coroutine parses lines into a URL map and starts one image coroutine per entry. Each
 * image coroutine adds its sprite and compares counts, so completion is signalled only when the
 * last image arrives. The show methods then instantiate UI prefabs that read these dictionaries
 * through GetInstance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoreGameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned only in GetInstance, so a manager placed in a scene by hand is not what GetInstance
    /// returns.
    /// </summary>
    private static MoreGameManager instance = null;
    private static GameObject obj = null;
    /// <summary>
    /// Set true as soon as the game config parses, before its images finish; showGameAD checks it.
    /// </summary>
    public bool isHaveInfo = false;
    /// <summary>
    /// Set true only after every home icon has downloaded; showHomeAD checks it.
    /// </summary>
    public bool isHaveInfo_home = false;

    private string MoreGameURL = string.Empty; //更多游戏资源地址

    /// <summary>
    /// Key is the second config field, a numeric ID as text; value is the first field, the URL
    /// opened on click.
    /// </summary>
    public Dictionary<string, string> urlList = new Dictionary<string, string> { }; //整理的更多游戏的字典
    /// <summary>
    /// Keyed by int.Parse of the urlList key, so a panel can map an icon back to its URL through
    /// the ID's text.
    /// </summary>
    public Dictionary<int, Sprite> iconInfo = new Dictionary<int, Sprite> { }; //游戏图标
    private string GameID = string.Empty; //本地游戏ID 也是该游戏在config中的位置

    public Dictionary<string, string> urlList_icon = new Dictionary<string, string> { }; //整理的更多游戏的字典
    public Dictionary<int, Sprite> iconInfo_icon = new Dictionary<int, Sprite> { }; //游戏图标

    /// <summary>
    /// Raised once all home icons are in; unlike downLodeOver it carries no success flag and is not
    /// raised on failure.
    /// </summary>
    public System.Action downLodeOver_icon;


    public delegate void EventHandler(bool value);

    /// <summary>
    /// Static, so subscribers are shared across instances; raised with false when either config
    /// fails, and with true once all game images have loaded.
    /// </summary>
    public static event EventHandler downLodeOver; //下载图片完成通知


    void Start()
    {
        // The base address and GameID must be set before DownLoadConfig builds requests or filters
        // entries.
        init();

        DontDestroyOnLoad(gameObject);
        DownLoadConfig();
    }

    void init()
    {
        //游戏图片地址
        MoreGameURL = "http://203.0.113.10/guonei_moregame_anzhuo/";
        GameID = GameManager.GameID;
    }


    private void OnDestroy()
    {
    }

    /// <summary>
    /// 获得单例
    /// </summary>
    /// <returns></returns>
    public static MoreGameManager GetInstance()
    {
        if (instance == null)
        {
            // The new object's Start runs later and begins the downloads.
            obj = new GameObject();
            obj.name = "MoreGameManager";
            instance = obj.AddComponent(typeof(MoreGameManager)) as MoreGameManager;
        }
        return instance;
    }

    public void DownLoadConfig()
    {

        // A list that already holds entries is not fetched again, and each list is checked
        // separately.
        if (urlList.Count > 0)
        {
        }
        else
        {
            StartCoroutine(UploadConfig());
        }


        if (urlList_icon.Count > 0)
        {
        }
        else
        {
            StartCoroutine(UploadConfig_home());
        }
    }
    public void deleCall(EventHandler callbc)
    {
        downLodeOver -= callbc;
    }
    //8)	下载config.txt
    IEnumerator UploadConfig()
    {
        print(1111);
        string random = System.DateTime.Now.ToString("yyyyMMddHHmmss");//经测试，Version.text后面的回传参数值会被CDN缓存，第一次为1，当把它改为2时，拿到的文件还是第一次的，为了避免此情况，须每次都随机取值
        WWW www = new WWW(MoreGameURL + "game/config.txt?v=" + random);
        yield return www;
        print(www.text);
        if (!string.IsNullOrEmpty(www.error))
        {
            print(www.error);
            if (downLodeOver != null)
                downLodeOver(false);//接口回调
        }
        else //成功下载config.txt文件
        {
            print(www.text);
            isHaveInfo = true;
            // Each line is read as URL|ID|gameID; with GameID "3", the line "u|5|7" adds
            // urlList["5"] = "u", while "u|6|3" is skipped as the local game.
            string[] gameinfo = www.text.Split('\n');
            for (int i = 0; i < gameinfo.Length; i++) //遍历文本
            {
                string line = gameinfo[i].Replace("\r", string.Empty);
                print(line);
                string[] tmp = line.Split('|');
                // Blank or short lines, such as one after a trailing newline, are skipped.
                if (tmp.Length < 3) continue;
                if (tmp[2] != GameID) //剔除本地游戏  当下载的游戏中的游戏ID和本地的游戏ID不同时记录
                {
                    urlList.Add(tmp[1], tmp[0]);
                }
            }
            configDownLoadOver();
        }
    }

    IEnumerator UploadConfig_home()
    {
        string random = System.DateTime.Now.ToString("yyyyMMddHHmmss");//经测试，Version.text后面的回传参数值会被CDN缓存，第一次为1，当把它改为2时，拿到的文件还是第一次的，为了避免此情况，须每次都随机取值
        WWW www = new WWW(MoreGameURL + "home/config.txt?v=" + random);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            print(www.error);
            // On failure the home flag stays false and showHomeAD does nothing.
            isHaveInfo_home = false;
            if (downLodeOver != null) downLodeOver(isHaveInfo_home);//接口回调
        }
        else //成功下载config.txt文件
        {

            string[] gameinfo = www.text.Split('\n');
            for (int i = 0; i < gameinfo.Length; i++) //遍历文本
            {
                string line = gameinfo[i].Replace("\r", string.Empty);
                print(line);
                string[] tmp = line.Split('|');
                if (tmp.Length < 3) continue;
                if (tmp[2] != GameID) //剔除本地游戏  当下载的游戏中的游戏ID和本地的游戏ID不同时记录
                {
                    urlList_icon.Add(tmp[1], tmp[0]);
                }
            }
            configDownLoadOver_home();
        }
    }

    /// <summary>
    /// config.txt下载成功
    /// </summary>
    void configDownLoadOver()
    {
        foreach (var i in urlList.Keys)
        {
            // Images download in parallel, one coroutine per key, and may finish in any order.
            StartCoroutine(downLoadImage(i));
        }
    }

    void configDownLoadOver_home()
    {
        foreach (var i in urlList_icon.Keys)
        {
            StartCoroutine(downLoadImage_home(i));
        }
    }

    //9)	下载更多游戏资源服务器的图片
    IEnumerator downLoadImage(string index)
    {
        string random = System.DateTime.Now.ToString("yyyyMMddHHmmss");
        string listUrl = MoreGameURL + "game/" + index + ".PNG?v=" + random;

        WWW www = new WWW(listUrl);
        yield return www;
        Texture2D texture = www.texture;

        // Uses the whole texture with a centre pivot.
        Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        // The string key is parsed back to an int, so it must be numeric text.
        iconInfo.Add(int.Parse(index), sp);

        // Each finished image raises the count; with three entries the callback fires only when
        // the third arrives, whichever one that is.
        if (iconInfo.Count == urlList.Count)
        {
            isHaveInfo = true;
            //条件满足的时候才回调——为了保证显示界面图片的显示 而且多次显示可以多次回调
            if (downLodeOver != null)
                downLodeOver(true); //接口回调的作用是保证其他界面的现实应在游戏界面完成下载之后
            print("图片下载完成");
        }
    }

    IEnumerator downLoadImage_home(string index)
    {
        string random = System.DateTime.Now.ToString("yyyyMMddHHmmss");
        string listUrl = MoreGameURL + "home/" + index + ".PNG?v=" + random;

        WWW www = new WWW(listUrl);
        yield return www;
        Texture2D texture = www.texture;
        Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        iconInfo_icon.Add(int.Parse(index), sp);

        if (iconInfo_icon.Count == urlList_icon.Count)
        {
            // This is the only place the home flag becomes true, so the home panel opens only once
            // all icons are counted.
            isHaveInfo_home = true;

            if (downLodeOver_icon != null)
                downLodeOver_icon();


        }
    }

    public void showGameAD(string ResourcePath = "Prefabs/public/gameMoreGame", string uiRootPath = "Canvas_ui/Root")
    {
        // Nothing is shown until the game config has been parsed.
        if (!isHaveInfo)
        {
            return;
        }


        GameObject go = Resources.Load(ResourcePath) as GameObject;//游戏界面里面的更多游戏图标
        go = Instantiate(go);
        GameObject ui_root = GameObject.Find(uiRootPath);

        // Passing false keeps the prefab's local layout instead of its world position.
        go.transform.SetParent(ui_root.transform, false);
        go.gameObject.SetActive(true);
    }

    public void showHomeAD(string ResourcePath = "Prefabs/public/homeMoreGame", string uiRootPath = "Canvas_scene/PanelRoot/homePanel")
    {
        // Nothing is shown until every home icon has been stored.
        if (!isHaveInfo_home)
        {
            return;
        }


        GameObject go = Resources.Load(ResourcePath) as GameObject;
        go = Instantiate(go);
        GameObject ui_root = GameObject.Find(uiRootPath);

        go.transform.SetParent(ui_root.transform, false);
        go.gameObject.SetActive(true);
    }
}
