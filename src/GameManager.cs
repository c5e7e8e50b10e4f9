/*
 * Keeps one lazily created GameManager that survives scene loads, and stores the player's progress
 * in PlayerPrefs under string keys: current level and scene, unlocks, gold, tips, bought hint
 * pages, achievement and event lists. Level changes go through loadLevel or goHome, which set the
 * static cur_level and load the "loading" scene; loadOver then shows ads for the new level. Shared
 * UI panels are opened through PanelManager under named canvas roots, and static GameObject fields
 * stop duplicates from stacking. Purchases go to PayManager behind a timed waiting overlay.
 * Listeners added with AddEvent_* are fired by addGold, ChangeTipsCount and SetbuyPageCount.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour 
{

    public   static string GameID = "628";

    public   static string ADConfigURL = "http://203.0.113.10/ad_config/";
    public   static int showADTimes = 240; //间隔时间

    public   static string MoreGameURL = "http://203.0.113.10/android_google_1/";
    public   static string updataURL = "http://203.0.113.10/android_updata/";
    public   static string updata_apkURL = string.Empty;

    /// <summary>
    /// In-memory level number shared by all callers. loadLevel copies it to the "curLevel" key, but
    /// GetCurLevel and the scene-text and scene methods read that stored key rather than this
    /// field.
    /// </summary>
    public   static int cur_level = 1;
    /// <summary>
    /// Compared in loadLevel: asking for any level above this one marks the whole game as passed.
    /// </summary>
    public   static int Max_level = 19;
    public   static float sceneAnimTime = 0.6f;
    public   static int cur_scene = 1;
    public static bool isDbug = true;
    public static string xiaoGame = string.Empty;

    public static bool showGoToGameBtn = true;

    public static string wantGoToSceneName = string.Empty;

    public ADManager adm;

    public static bool isChinaAPP = false;

    public static bool 是否是审核包=false;
    public static bool playVideo = false;


    /// <summary>
    /// Set only by GetInstance, which creates the object on first use.
    /// </summary>
    private static GameManager instance = null;
    //帮助面板
    public static GameObject helpPanelOBJ = null;
    //加载面板
    public static GameObject waitingPanel = null;
    //对白面板
    public static GameObject talkPanelOBJ = null;
    //选择对白面板
    public static GameObject SelePanelOBJ = null;
    //提示面板
    public static GameObject tipPanelOBJ = null;
    public static GameObject NoNetPanelOBJ = null;
    //信息提示面板
    public static GameObject messageShowObj = null;

    public static bool storeInitOk = false;

    public static Transform xiaoGameTR = null;

    /// <summary>
    /// Id of the repeating ad timer. Zero means no timer is active; upDataADTime and levelGameScene
    /// rely on that test.
    /// </summary>
    int TimerID = 0;
    /// <summary>
    /// Id of the connectivity check timer started in Start. showNoNetPanel ignores callbacks that
    /// carry any other id.
    /// </summary>
    int NetTimeId = 0;

    GameObject UpdataSJ;

    private int showTime;
    private int showUpdataCount;

    public static PayManager payManager;

    /// <summary>
    /// Stays empty until both awaited lookups in Start have finished.
    /// </summary>
    public string LocationCode = string.Empty;

	public GameManager ()
	{	
	}

    #region 单例模式
    /// <summary>
    /// 单例模式获取属性
    /// </summary>
    /// <returns></returns>
    public static GameManager GetInstance()
    {
        // The first call builds a new GameObject named "GameManager", attaches this component and
        // creates its ADManager. Every later call returns the same instance.
        if (instance == null)
        {
            GameObject go = new GameObject();
            go.name = "GameManager";
            instance = go.AddComponent(typeof(GameManager)) as GameManager;
            instance.adm = new ADManager();
        }
        return instance;
    }
    #endregion
    #region 页数开关
    /// <summary>
    /// Three parameterless callback types. Subscribers add and remove them through the AddEvent_*
    /// and DeleEvent_* pairs below.
    /// </summary>
    public delegate void GoldChangeCall();
    public GoldChangeCall goldChangeCall;

    public delegate void TipsCountChange();
    public TipsCountChange tipsCountChange;

    public delegate void BuyPageCountChange();
    public BuyPageCountChange buyPageCountChange;

    /// <summary>
    /// page is 1-based. hasOverPage must already be built by setHaveOverPage for the current level,
    /// or indexing page-1 throws. The flag is also saved under "PageOpOver{level}_{page}" so
    /// setHaveOverPage can restore it later.
    /// </summary>
    public void changeCurPage(int page)
    {
        GetInstance().hasOverPage[page-1] = true;
        print("PageOpOver"+cur_level+"_"+page);
        PlayerPrefs.SetInt("PageOpOver" + cur_level+"_"+page, 1);
    }
    /// <summary>
    /// Stores and returns the number of help pages for levels 1 to 19, e.g. level 9 gives 24. Any
    /// other level leaves HelpMaxPage at its previous value.
    /// </summary>
    public int setHelpMaxPage(int level)
    {
        if (level == 1) { HelpMaxPage = 9; }
        else if (level == 2) { HelpMaxPage = 20; }
        else if (level == 3) { HelpMaxPage = 7; }
        else if (level == 4) { HelpMaxPage = 7; }
        else if (level == 5) { HelpMaxPage = 5; }
        else if (level == 6) { HelpMaxPage = 20; }
        else if (level == 7) { HelpMaxPage = 11; }
        else if (level == 8) { HelpMaxPage = 14; }
        else if (level == 9) { HelpMaxPage = 24; }
        else if (level == 10) { HelpMaxPage = 8; }
        else if (level == 11) { HelpMaxPage = 7; }
        else if (level == 12) { HelpMaxPage = 3; }
        else if (level == 13) { HelpMaxPage = 13; }
        else if (level == 14) { HelpMaxPage = 13; }
        else if (level == 15) { HelpMaxPage = 5; }
        else if (level == 16) { HelpMaxPage = 7; }
        else if (level == 17) { HelpMaxPage = 26; }
        else if (level == 18) { HelpMaxPage = 14; }
        else if (level == 19) { HelpMaxPage = 12; }


        
        return HelpMaxPage;
    }

    //最多页数中，当前页的状态，是否解锁
    public List<bool> hasOverPage;
    public List<int> buyPageCount;

    //显示首次赠送对话框（赠送限时提示）
    public void showFristPay()
    {
        if (PlayerPrefs.GetInt("firstPay", 0) == 0)
        {
            //弹出支付提示
            PanelManager.GetInstance().LoadOther("Prefabs/public/FirstPayPanel",uiManager.instance.transform);
        }
    }
    public int HelpMaxPage = 0;
    /// <summary>
    /// Rebuilds hasOverPage from saved "PageOpOver" keys, with one entry per help page of
    /// cur_level. Index i stands for page i+1, which matches changeCurPage.
    /// </summary>
    public void setHaveOverPage()
    {
        setHelpMaxPage(cur_level);
        hasOverPage=new List<bool>();
        for (int i = 0; i < HelpMaxPage; i++)
        {
            if (PlayerPrefs.GetInt("PageOpOver" + cur_level + "_" + (i + 1), 0) == 1)
            {
                hasOverPage.Add(true);
                print(i);
            }
            else
            {
                hasOverPage.Add(false);
            }
        }

    }
    /// <summary>
    /// Lists the 1-based pages counted as bought for cur_level, then notifies listeners. A page
    /// counts if its own "Tips{page}_{level}" key is 1, or if either all-tips flag is set. Example:
    /// level 3 has 7 pages, so with "allTips3" set the list is 1 to 7.
    /// </summary>
    public void SetbuyPageCount()
    {
        setHelpMaxPage(cur_level);
        buyPageCount= new List<int>();
        for(int i=0;i<HelpMaxPage;i++)
        {
            if (PlayerPrefs.GetInt("Tips" + (i + 1) + "_" + cur_level, 0) == 1 ||GetInstance().GetAllTip_allGame() ||GetInstance().GetAllTips(cur_level) ) {
                buyPageCount.Add(i + 1);        
            }
        }
        print("已经买的页数为---" + buyPageCount.Count);
        if (buyPageCountChange != null) {
            buyPageCountChange();
        }
    }
    #endregion

    #region 事件监听管理
    /// <summary>
    /// 金币事件
    /// </summary>
    /// <param name="cb"></param>
    public void AddEvent_gold(GoldChangeCall cb)
    {
        goldChangeCall += cb;
    }

    public void DeleEvent_gold(GoldChangeCall cb)
    {
        goldChangeCall -= cb;
    }

    /// <summary>
    /// Tips数目改变事件
    /// </summary>
    /// <param name="cb"></param>
    public void AddEvent_tip(TipsCountChange cb)
    {
        tipsCountChange += cb;
    }

    public void DeleEvent_tip(TipsCountChange cb)
    {
        tipsCountChange -= cb;
    }

    /// <summary>
    /// 购买页数改变事件
    /// </summary>
    /// <param name="cb"></param>
    public void AddEvent_buyPage(BuyPageCountChange cb)
    {
        buyPageCountChange += cb;
    }

    public void DeleEvent_buyPage(BuyPageCountChange cb)
    {
        buyPageCountChange -= cb;
    }

    #endregion
    public void showSDPanel()
    {
        // After a rewarded video finishes, adds one tip through ChangeTipsCount, which fires the
        // tips listeners, then shows a message built from two otherInfo texts.
        adm.ShowRewardVideo(() =>
            {
                GetInstance().ChangeTipsCount(1);
                GetInstance().showMessage(otherInfo.getInfo(26), otherInfo.getInfo(336));
            });
    }
    public void showVoicePanel()
    {
        PanelManager.GetInstance().LoadOther("Prefabs/public/voicePanel", GameObject.Find("Canvas_ui/Root").transform);
    }

    public void goPJPanel()
    {
        goToPJ();
    }


    /// <summary>
    /// Reports the abandoned level and hides the banner. It then stores the requested scene name in
    /// wantGoToSceneName and loads the loading scene with cur_level set to 122. That value is even,
    /// so if loadOver runs with it, no interstitial is shown.
    /// </summary>
    public void goHome(string sceneName="")
    {
        TDGManager.GetInstance().OnFailed("第"+cur_level+"关游戏","主动返回首页");
        adm.HideBanner();
        cur_level = 122;
        wantGoToSceneName = sceneName;
        Application.LoadLevelAsync("loading");
    }
    /// <summary>
    /// Timer callback. It opens the no-network panel only while the device is offline and no such
    /// panel is already held in NoNetPanelOBJ.
    /// </summary>
    private void showNoNetPanel(int id,object obj)
    {
        if (id != NetTimeId) {
            return;
        }
        if (!IsConentNet()&&NoNetPanelOBJ==null) {
            NoNetPanelOBJ = PanelManager.GetInstance().LoadOther("Prefabs/public/NoNetPanel", GameObject.Find("Canvas_ui/Root").transform);
        }
    }
    /// <summary>
    /// While messageShowObj refers to a live panel, the call does nothing and cb is never passed
    /// on. showUnLockBox uses the same field, so either box blocks the other. Unity's == null also
    /// holds for a destroyed object, so a new box can open once the old one is gone.
    /// </summary>
    public void showMessage(string title, string message,System.Action cb=null)
    {
        if (messageShowObj == null)
        {
            messageShowObj = PanelManager.GetInstance().LoadOther("Prefabs/public/messageBox", GameObject.Find("Canvas_ui/Root").transform);
            messageShowObj.GetComponent<messageShow>().showMessage( title,  message,  cb);
        }
    }
    public void showUnLockBox(int level)
    {
        if (messageShowObj == null)
        {
            messageShowObj = PanelManager.GetInstance().LoadOther("Prefabs/public/messageBoxPanel", GameObject.Find("Canvas_ui/Root").transform);
            messageShowObj.GetComponent<messageBox>().showBox(level);
        }
    }

    /// <summary>
    /// Downloads the update text file for GameID. If the reply has at least two lines, the trimmed
    /// second line becomes updata_apkURL.
    /// </summary>
    private IEnumerator UploadConfig()
    {

        // The timestamp query value makes each request URL different, so a cached reply is not
        // reused.
        string random = DateTime.Now.ToString("yyyyMMddHHmmss");
        WWW www = new WWW(updataURL + "/" + GameID + ".txt?v=" + random); yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            print(www.error);
        }
        else
        {
            string[] updataStrings = www.text.Split('\n');
            if (updataStrings.Length > 1)
            {
                updata_apkURL = updataStrings[1].Trim();
            }

        }
    }


    /// <summary>
    /// Saves the language check result as "isInChina" (1 or 0). Only when it is true does it open
    /// the gotoChina panel.
    /// </summary>
    private void showChinaPanel(int id,object obj)
    {
        if (checkInChina())
        {
            PlayerPrefs.SetInt("isInChina", 1);
            showInChina();
        }
        else
        {
            PlayerPrefs.SetInt("isInChina", 0);
        }
            
    }
    private void showInChina()
    {
        PanelManager.GetInstance().LoadOther("Prefabs/public/gotoChina", GameObject.Find("Canvas_ui/Root").transform);
    }
    /// <summary>
    /// 检查语言环境是否为中国
    /// </summary>
    /// <returns></returns>
    private bool checkInChina()
    {
        // True only while "hasInit" is still 0 and the system language is Chinese or Simplified
        // Chinese.
        return PlayerPrefs.GetInt("hasInit")==0 &&(Application.systemLanguage == SystemLanguage.Chinese||Application.systemLanguage == SystemLanguage.ChineseSimplified );
    }

    private bool IsConentNet()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;   
        }
        return true;
    }
    // Use this for initialization
    async void Start ()
    {
        // Start is async void, so Unity does not wait for it. The awaits at the end finish on
        // later frames, after the setup above has already run.
        MoreGameManager.GetInstance();

        int startTimes = PlayerPrefs.GetInt("startTimes", 0);
        startTimes = startTimes + 1;
        PlayerPrefs.SetInt("startTimes", startTimes);
        // Counts launches in "startTimes". Only the third launch shows the message whose callback
        // opens the rating page.
        if (startTimes == 3)
        {
            showMessage(otherInfo.getInfo(230), otherInfo.getInfo(192), goToPJ);
        }
        GameManager.payManager = ADManager.GetInstance<PayManager>.Instance();
        Application.targetFrameRate = 30;
        DontDestroyOnLoad(this.gameObject);
        // When 是否是审核包 is true, the network timer and location lookup below are skipped.
        if(是否是审核包)
        {
            return;
        }
        // Keeps the id so that showNoNetPanel can ignore callbacks from other timers.
        NetTimeId=timerManager.GetInstance().addTimer(2, 1, showNoNetPanel);
        
        // Looks up the IP first, then the location code for that IP.
        LocationCode=await NetworkManager.GetLocationCode(await NetworkManager.GetIP());
    }

    /// <summary>
    /// Runs both GameTool event queues once per fixed physics step.
    /// </summary>
    void FixedUpdate()
    {
        GameTool.Event.processInEvents();
        GameTool.Event.processOutEvents();
    }
    /// <summary>
    /// True only when both "lookVedio" and "hasPJ" are saved as 1.
    /// </summary>
    public static bool CanShowFirstTip()
    {
        int haveLookVedio = PlayerPrefs.GetInt("lookVedio", 0);
        int havePJ = PlayerPrefs.GetInt("hasPJ", 0);
        if (haveLookVedio == 1 && havePJ == 1)
        {
            return true;
        }
        return false;
    }


    #region 记录游戏数据
	/// <summary>
	/// 获得当前章数文字
	/// </summary>
	/// <returns></returns>
	public string GetCurSceneTX(){
		// Keyed by the stored level, e.g. "curSceneTX_4" while "curLevel" is 4.
		return PlayerPrefs.GetString("curSceneTX_"+GetCurLevel(),string.Empty);
	}
	/// <summary>
	/// 设置当前章数文字
	/// </summary>
	/// <param name="numb">Numb.</param>
	public void SetCurSceneTX(string numb){
		PlayerPrefs.SetString("curSceneTX_"+GetCurLevel(),numb);
	}


    /// <summary>
    /// 获得当前章数
    /// </summary>
    /// <returns></returns>
    public int GetCurScene()
    {
        // Defaults to scene 1 for a level with nothing saved.
        return PlayerPrefs.GetInt("curScene_" + GetCurLevel(), 1);
    }
    public void SetCurScene(int numb)
    {
        PlayerPrefs.SetInt("curScene_" + GetCurLevel(), numb);
    }
    /// <summary>
    /// 获得当前关卡数
    /// </summary>
    /// <returns></returns>
    public  int GetCurLevel()
    {
        return PlayerPrefs.GetInt("curLevel", 1);
    }
    public  void SetCurLevel(int level)
    {
        PlayerPrefs.SetInt("curLevel", level);
    }

    /// <summary>
    /// 获取是否通关
    /// </summary>
    /// <returns></returns>
    public int GetIsPassOver()
    {
        return PlayerPrefs.GetInt("IsPassOver", 0);
    }
    public void SetIsPassOver()
    {
        PlayerPrefs.SetInt("IsPassOver", 1);
    }

    public int GetIsPassOver_7()
    {
        return PlayerPrefs.GetInt("IsPassOver_7", 0);
    }
    public void SetIsPassOver_7()
    {
        PlayerPrefs.SetInt("IsPassOver_7", 1);
    }






    /// <summary>
    /// Refreshes the level-select panel if one exists, then closes the waiting overlay.
    /// </summary>
    public void BuylevelUnlock()
    {
        if (seleLevelPanel.instance != null)
        {
            seleLevelPanel.instance.Unlock();
        }
        PanelManager.GetInstance().closeWaiting();
    }

    /// <summary>
    /// Unlocks cur_level+1, not level+1, then loads level. Callers must therefore set cur_level to
    /// the level just finished.
    /// </summary>
    public static void passLevel(int level)
    {
        TDGManager.GetInstance().OnCompleted("第" + level + "关游戏");
        UnlockLevel(cur_level + 1);
        GetInstance().loadLevel(level);
    }
    /// <summary>
    /// Unlocks cur_level+1 like passLevel, but loads the Passloading scene without changing
    /// cur_level.
    /// </summary>
    public static void passLevel_sly3(int level)
    {
        UnlockLevel(cur_level + 1);
        Application.LoadLevelAsync("Passloading");
    }
    /// <summary>
    /// Records the start, hides the banner and saves the level both in cur_level and in "curLevel"
    /// before loading the loading scene.
    /// </summary>
    public void loadLevel(int level)
    {
        TDGManager.GetInstance().OnBegin("第" + level + "关游戏");
        adm.HideBanner();
        // With Max_level at 19, loadLevel(20) sets "IsPassOver" to 1 and still goes on to load
        // level 20.
        if (level > Max_level)
        {
            SetIsPassOver();
        }
        
        cur_level = level;
        SetCurLevel(cur_level);
        Application.LoadLevelAsync("loading");
    }

    /// <summary>
    /// Does nothing when 是否是审核包 is true. Otherwise shows the banner, plus an interstitial on odd
    /// levels from 5 up: levels 5 and 7 get one, 6 does not.
    /// </summary>
    public void loadOver()
    {
        if(是否是审核包)
        {
            return;
        }
        adm.ShowBanner();
        if (cur_level >= 5 && cur_level%2 == 1)
        {
            adm.ShowIntersect();
        }
    }

    /// <summary>
    /// Cancels any running ad timer before starting a new one, so only one repeating timer at a
    /// time drives showNextAD.
    /// </summary>
    public void upDataADTime()
    {
        if (TimerID != 0)
        {
            timerManager.GetInstance().cancelTimer(TimerID);
        }
        TimerID=timerManager.GetInstance().addTimer(showADTimes, showADTimes, showNextAD);
    }
    
    /// <summary>
    /// Cancels the ad timer and resets the id to 0. A callback still queued then fails the id check
    /// in showNextAD.
    /// </summary>
    public void levelGameScene()
    {
        if (TimerID != 0)
        {
            timerManager.GetInstance().cancelTimer(TimerID);
            TimerID = 0;
        }
    }


    /// <summary>
    /// Shows an interstitial only when the timer id is current and a game scene manager exists.
    /// </summary>
    private void showNextAD(int id,object obj)
    {
        
        if (id != TimerID)
        {
            return;
        }
        if (gameSceneManager.instance == null)
        {
            return;
        }

        adm.ShowIntersect();
    }
    private IEnumerator requestNextAD()
    {
        yield return new WaitForSeconds(10);
    }
    /// <summary>
    /// Advances "curPassLevel" only when cur_level is exactly one past it. Example: stored 3 and
    /// cur_level 4 gives 4; replaying level 2 leaves it at 3.
    /// </summary>
    public void clear()
    {
        int max = PlayerPrefs.GetInt("curPassLevel", 0);
        if (max+1 == cur_level)
        {
            PlayerPrefs.SetInt("curPassLevel", cur_level);
        }
    }

    public void heidAD()
    {
    }

    public void showHeidAD()
    {
    }
    
    public Sprite loadUISprite(string path)
    {
        return Resources.Load<Sprite>(path);
    }
    public Sprite loadUISpriteByCruLevel( string name)
    {
        return Resources.Load<Sprite>(cur_level + "/" + name);
    }
    #endregion

    #region 付费内容
    /// <summary>
    /// 获得是否已经评价
    /// </summary>
    /// <returns></returns>
    public static bool GetPJState()
    {
        int state = PlayerPrefs.GetInt("hasPJ", 0);
        if (state == 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows the waiting overlay for at most 30 seconds while the purchase runs.
    /// </summary>
    public static void BuyAD()
    {
        GetInstance().showWaiting(30);
        payManager.Buyproduct("remove_ad");
    }

    public static void SetPJState()
    {
        PlayerPrefs.SetInt("hasPJ", 1);
    }


	public static int GetLevelState(int level)
	{
		return PlayerPrefs.GetInt("levelUnlock" + level, 0);
	}
    /// <summary>
    /// 解锁关卡
    /// </summary>
    /// <param name="level"></param>
	public static void UnlockLevel(int level)
	{
		PlayerPrefs.SetInt("levelUnlock" + level, 1);
	}


	/// <summary>
	/// Per-level flag "allTips{level}". It unlocks every help page of that level.
	/// </summary>
	public bool GetAllTips(int level)
	{
		int tips = PlayerPrefs.GetInt("allTips" + level, 0);
		if (tips == 1)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Saves "ads" as 1, then closes the waiting overlay and hides the ad background through
	/// deleADS.
	/// </summary>
	public void RestoreAds()
	{
        PanelManager.GetInstance().closeWaiting();
        PlayerPrefs.SetInt("ads", 1);
		deleADS();
	}

	public void deleADS()
	{
        PanelManager.GetInstance().closeWaiting();
		if (uiManager.instance != null)
		{
			uiManager.instance.HeidADBG();
		}
	}

	/// <summary>
	/// Reads the first-page key "Tips1_{level}", the same key format GetLevelTips uses for page 1.
	/// </summary>
	public bool GetFristTips(int level)
	{
        
		int tipsStates;
        // For level 1 an unsaved key counts as 1, so its first page is open by default.
        if (level == 1) //新手建议
        {
            tipsStates = PlayerPrefs.GetInt("Tips1_" + level, 1);
        }
        else
        {
            tipsStates = PlayerPrefs.GetInt("Tips1_" + level, 0);
        }
		
		if (tipsStates == 1)
		{
			return true;
		}

		return false;
	}

	public bool GetAllTip_allGame()
	{
		int tips = PlayerPrefs.GetInt("allTip", 0);
		if (tips == 1)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Reads the "Tips{page}_{level}" key, the same one SetbuyPageCount reads.
	/// </summary>
	public bool GetLevelTips(int level,int page)
	{
		
		int tips = PlayerPrefs.GetInt("Tips" + (page) + "_" + level, 0);
		if (tips == 1)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Opens help at once if the current level is covered by its own all-tips flag, its first page
	/// or the game-wide flag. Otherwise it spends 5 gold to unlock page 1, or opens the store if
	/// there is too little.
	/// </summary>
	public void reqHelp12()
	{
		int level = cur_level;
		
		if (GetAllTips(level) || GetFristTips(level) || GetAllTip_allGame())
		{
			if (helpPanelOBJ == null)
			{
				helpPanelOBJ = PanelManager.GetInstance().LoadOther("help/helpPanel", GameObject.Find("Canvas_ui/Root").transform) as GameObject;
			}
			return;
		}
        // Example: 7 gold leaves 2 saved. addGold then refreshes listeners and the label from the
        // stored value.
        if (getGoldCount() >= 5)
        {
            int temp = getGoldCount() - 5;
            PlayerPrefs.SetInt("goldCount", temp);

            addGold(temp);
            PlayerPrefs.SetInt("Tips1_" + level, 1);
            reqHelp();
		}
		else
		{
			showStore();
			return;
		}
	}
	/// <summary>
	/// Opens the help panel only if helpPanelOBJ does not refer to a live one.
	/// </summary>
	public void reqHelp()
	{
		if (helpPanelOBJ == null)
		{
			helpPanelOBJ = PanelManager.GetInstance().LoadOther("help/helpPanel", GameObject.Find("Canvas_ui/Root").transform) as GameObject;
		}
	}
    /// <summary>
    /// Buy重新检验
    /// </summary>
    public void reqHelp11()
    {
        // Unlike reqHelp12, this does not check the game-wide flag, and with too little gold it
        // starts buying the current level's hint instead of opening the store.
        if (GetAllTips(cur_level)||GetFristTips(cur_level))
        {
            if (helpPanelOBJ == null)
            {
                helpPanelOBJ = PanelManager.GetInstance().LoadOther("help/helpPanel", GameObject.Find("Canvas_ui/Root").transform) as GameObject;
            }
            return;
        }
        

        if (getGoldCount() >= 5)
        {
            int temp = getGoldCount() - 5;
            PlayerPrefs.SetInt("goldCount", temp);

            addGold(temp);
            PlayerPrefs.SetInt("Tips1_" + cur_level, 1);
            reqHelp();
        }
        else
        {
            buyHelp();
            return;
        }
    }

	public void showStore()
	{
		PanelManager.GetInstance().LoadOther("Prefabs/public/storePanel", GameObject.Find("Canvas_ui/Root").transform);
	}
    /// <summary>
    /// 付费入口
    /// </summary>
    /// <param name="productName"></param>
    public  void BuyProduct(string productName)
    {
        // Shows a waiting overlay that closes itself after 30 seconds if nothing closes it first.
        GetInstance().showWaiting(30);
        payManager.Buyproduct(productName);
    }
    /// <summary>
    /// 购买当前关卡提示
    /// </summary>
	public  void buyHelp()
	{
        // The product name comes from PayManager for the stored "curLevel", not for cur_level.
        GetInstance().showWaiting(30);
        print(GetInstance().GetCurLevel());
        payManager.Buyproduct(PayManager.GetProductName(GetInstance().GetCurLevel()));

	}

    /// <summary>
    /// 购买全部提示
    /// </summary>
	public void buyAllHelp()
	{
		GetInstance().showWaiting(30);
        payManager.Buyproduct("all_tips2");
	}

    /// <summary>
    /// 购买失败
    /// </summary>
	public void Failed()
	{
		// Closes the overlay through PanelManager and also destroys any panel made by showWaiting.
		GetInstance().closeWaiting();
        closeWaiting_();
	}
	/// <summary>
	/// 购买当前关卡提示
	/// </summary>
	public void Buyhelp()
	{
        GetInstance().closeWaiting();
		reqHelp();
	}
	/// <summary>
	/// 获取金币数目
	/// </summary>
	/// <returns></returns>
	public int getGoldCount()
	{
		// Defaults to 0 when nothing is saved.
		return PlayerPrefs.GetInt("goldCount", 0);
	}
	/// <summary>
	/// 设置金币
	/// </summary>
	/// <param name="addCount"></param>
	public void setGoldCount(int addCount)
	{
		// Adds addCount, which may be negative, to the saved gold with no lower bound. It then
		// fires the gold listeners and refreshes the home panel. AddGold below does the same
		// steps.
		int goldns = PlayerPrefs.GetInt("goldCount", 0);
		goldns = addCount + goldns;
		PlayerPrefs.SetInt("goldCount", goldns);
		addGold(getGoldCount());
		if (homePanel.instance != null)
		{
			homePanel.instance.upDataGold();
		}
	}
	/// <summary>
	/// 获得Tips数量
	/// </summary>
	/// <returns></returns>
	public int getTipsCount()
	{
		// 9999 while nothing is saved.
		return PlayerPrefs.GetInt("TipsCount", 9999);
	}

    /// <summary>
    /// Tips数量改变
    /// </summary>
    /// <param name="addCount"></param>
    public void ChangeTipsCount(int addCount)
    {
        // Adds addCount to the saved count, which starts from 999999 when the key is unset, then
        // fires tipsCountChange.
        int tisps = PlayerPrefs.GetInt("TipsCount", 999999);
        tisps = addCount + tisps;
        PlayerPrefs.SetInt("TipsCount", tisps);
        if (tipsCountChange != null) {
            tipsCountChange();
        }
    }

	/// <summary>
	/// 增加金币
	/// </summary>
	/// <param name="addCount"></param>
	public void AddGold(int addCount)
	{
		int goldns = PlayerPrefs.GetInt("goldCount", 0);
		goldns = addCount + goldns;
		PlayerPrefs.SetInt("goldCount", goldns);
		addGold(getGoldCount());
		if (homePanel.instance != null)
		{
			homePanel.instance.upDataGold();
		}
	}


	/// <summary>
	/// Fires the gold listeners. Inside a game scene with cur_level not 0, it also writes "X" plus
	/// the saved gold into the button label found by path. Finally it closes the waiting overlay.
	/// </summary>
	public void addGold(int gold)
	{
        if (goldChangeCall!=null) {
            goldChangeCall();
        }
		if (cur_level != 0 && gameSceneManager.instance != null)
		{
			GameObject.Find("Canvas_ui/Root/uiPanel/mask/root/Button_Gold/Text").GetComponent<Text>().text = "X" + GetInstance().getGoldCount();
		}
        PanelManager.GetInstance().closeWaiting();
	}
	/// <summary>
	/// 获得Tip数量
	/// </summary>
	/// <returns></returns>
	public int getTipCount()
	{
		// A separate counter from "TipsCount". It starts at 1 when unset; setTipCount and AddTip
		// add to it the same way.
		return PlayerPrefs.GetInt("tipCount", 1);
	}

	/// <summary>
	/// 设置Tip数量
	/// </summary>
	/// <param name="addCount"></param>
	public void setTipCount(int addCount)
	{
		int tipns = PlayerPrefs.GetInt("tipCount", 1);
		tipns = addCount + tipns;
		PlayerPrefs.SetInt("tipCount", tipns);
	}
	/// <summary>
	/// 增加Tip数量
	/// </summary>
	/// <param name="addCount"></param>
	public void AddTip(int addCount)
	{
        int tipns = PlayerPrefs.GetInt("tipCount", 1);
        tipns = addCount + tipns;
        PlayerPrefs.SetInt("tipCount", tipns);
	}

	/// <summary>
	/// 关闭等待界面
	/// </summary>
	public void closeWaiting()
	{
		PanelManager.GetInstance().closeWaiting();
		closeWaiting_();
	}

	/// <summary>
	/// 显示加载面板
	/// </summary>
	/// <param name="second">Second.</param>
	public  void showWaiting(int second)
	{
		// Does nothing in the macOS editor. Any earlier overlay is destroyed first, so only one
		// exists at a time.
		if(Application.platform == RuntimePlatform.OSXEditor)
		{
			return;
		}
		closeWaiting_();
            
		GameObject waiting = Resources.Load("Prefabs/public/waiting") as GameObject;
		waiting = GameObject.Instantiate(waiting);
		// Outside a game scene and the level select, the overlay goes under Canvas_scene;
		// otherwise it goes under Canvas_ui/Root.
		if (gameSceneManager.instance == null && seleLevelPanel.instance == null)
		{
			waiting.transform.SetParent(GameObject.Find("Canvas_scene").transform, false);
		}
		else
		{
			waiting.transform.SetParent(GameObject.Find("Canvas_ui/Root").transform, false);
		}
		waiting.gameObject.SetActive(true);
		waitingPanel = waiting;
		// A second of 0 leaves the overlay open until closeWaiting or closeWaiting_ runs.
		if (second != 0)
		{
			StartCoroutine(closeCoro(second));
		}
	}

	/// <summary>
	/// 返回主页
	/// </summary>
	public void returnToHome()
	{
		// Same scene change as goHome, but without the failure report, the banner hiding or a
		// target scene name.
		cur_level = 122;
		Application.LoadLevelAsync("loading");
	}

	/// <summary>
	/// Destroys the panel made by showWaiting and clears the field so later checks see no overlay.
	/// </summary>
	public void closeWaiting_()
	{
		if (waitingPanel != null)
		{
			Destroy(waitingPanel);
			waitingPanel = null;
		}
	}

    //角色的动作步数，全局共享    
    /// <summary>
    /// 获取角色动作步数
    /// </summary>
    /// <param name="avatarType"></param>
    /// <returns></returns>
    public static int GetStep(int avatarType)
    {
        // Step count per avatar type, shared by all levels, starting at 1.
        return PlayerPrefs.GetInt("step" + avatarType, 1);
    }

    /// <summary>
    /// 设置动作步数
    /// </summary>
    /// <param name="count"></param>
    /// <param name="avatarType"></param>
    public static void SetStep(int count, int avatarType)
    {
        PlayerPrefs.SetInt("step" + avatarType, count);
    }
   

    /// <summary>
    /// 显示一句话提示
    /// </summary>
    /// <param name="id"></param>
    public void showTip(int id)
    {
        // Reuses one tip panel, creating it only when none is held, then shows text id on it.
        if (tipPanelOBJ == null)
        {
            tipPanelOBJ = PanelManager.GetInstance().LoadOther("Prefabs/public/tipPanel", GameObject.Find("Canvas_ui/Root").transform);
        }
        tipPanelOBJ.GetComponent<showTipPanel>().showTalk(id);
    }

    /// <summary>
    /// 显示自定义的Tips
    /// </summary>
    /// <param name="id"></param>
    public void showTip(int id,float showTime, showTipPanel_new.OverCallback cb=null)
    {
        // Shares tipPanelOBJ with the other overload, so whichever prefab was created first is
        // reused. The component it needs may then be missing.
        if (tipPanelOBJ == null)
        {
            tipPanelOBJ = PanelManager.GetInstance().LoadOther("Prefabs/public/tipPanel_new", GameObject.Find("Canvas_ui/Root").transform);
        }
        tipPanelOBJ.GetComponent<showTipPanel_new>().showTalk(id,showTime,cb);
    }

	
	/// <summary>
	/// 设置关卡解锁
	/// </summary>
	public static void SetPassLevel(int level)
	{
		// Separate from UnlockLevel: this sets "isPassLevel{level}", which GetPassLevel reads.
		PlayerPrefs.SetInt("isPassLevel" + level, 1);
	}

	public static bool GetPassLevel(int level)
	{
		int pass = PlayerPrefs.GetInt("isPassLevel" + level, 0);
		if (pass == 1)
		{
			return true;
		}
		return false;
	}

    public delegate void talkOverCallback();
    /// <summary>
    /// 播放文字对白
    /// </summary>
    /// <param name="id"></param>
    public void showTalk(int id, readMessagePanel.talkOverCallback CB = null,string root= "Canvas_talk/Root")
    {
        print(11);
        // Closes and destroys any current talk panel first. Unity only removes destroyed objects
        // at the end of the frame, and the new panel is created from a 0.1 second timer.
        if (talkPanelOBJ != null)
        {
            talkPanelOBJ.GetComponent<readMessagePanel>().close();
            Destroy(talkPanelOBJ);
            talkPanelOBJ = null;
        }
        print(22);
        // The root path is looked up when the timer fires, so that canvas must exist then.
        timerManager.GetInstance().addTimer(0.1f, (int timerID, object userData) =>
        {
            print(33);
            talkPanelOBJ = PanelManager.GetInstance().LoadOther("Prefabs/public/talkPanel", GameObject.Find(root).transform);
            talkPanelOBJ.GetComponent<readMessagePanel>().showTalk(id, CB);
        });
    }

    /// <summary>
    /// 播放选择对白
    /// </summary>
    public void showSele(int id, readSeleInfoPanel.seleOverCallback CB = null,int seleNumb=4)
    {
        // Unlike showTalk, this overwrites SelePanelOBJ without closing any earlier selection
        // panel.
        SelePanelOBJ = PanelManager.GetInstance().LoadOther("Prefabs/public/selePanel", GameObject.Find("Canvas_talk/Root").transform);
            SelePanelOBJ.GetComponent<readSeleInfoPanel>().showTalk(id,CB, seleNumb);
    }

    /// <summary>
    /// 显示更新
    /// </summary>
    public void showUpdataSJ()
    {
        // A live update panel blocks a new one. Once it is destroyed, Unity's == null makes the
        // check pass again.
        if (UpdataSJ != null)
        {
            return;
        }
        UpdataSJ = PanelManager.GetInstance().LoadOther("Prefabs/public/UpdataSJ", GameObject.Find("Canvas_ui/Root").transform);

    }

    /// <summary>
    /// Opens the sleep panel, then after time seconds shows tip id. The id travels as timer user
    /// data.
    /// </summary>
    public void showSelep(int id,float time)
    {
        PanelManager.GetInstance().LoadOther("Prefabs/public/sleepPanel", GameObject.Find("Canvas_ui/Root").transform);
        timerManager.GetInstance().addTimer(time, showTipOBJ, id);
    }

    private void showTipOBJ(int id, object obj)
    {
        // The user data is the id given in showSelep, unboxed back to int.
        showTip((int)obj);
    }
    /// <summary>
    /// Only closes the overlay if it is still the one that existed when this coroutine started.
    /// </summary>
    IEnumerator closeCoro(int second)
    {
        GameObject panel = waitingPanel;//只关闭本次显示的等待界面
        yield return new WaitForSeconds(second);
        if (waitingPanel == panel) closeWaiting_();
    }

    public  void goToWB()
    {
        Application.OpenURL("http://weibo.com/examplestudio");
    }
    /// <summary>
    /// 评价
    /// </summary>
    public void goToPJ()
    {
        // isChinaAPP picks which rating page opens.
        if (isChinaAPP)
        {
            Application.OpenURL("https://www.taptap.com/app/APP_ID");
        }
        else
        {
            Application.OpenURL("market://details?id=com.example.game");
        }
    }
    /// <summary>
    /// 更多游戏
    /// </summary>
    public void moGame()
    {
        if (isChinaAPP)
        {
            Application.OpenURL("http://www.studio.example");
        }
        else
        {
            Application.OpenURL("http://www.studio.example");
        }
    }


    /// <summary>
    /// Sets name to 1 and appends it to the comma list "allEvent". Calling twice appends the name
    /// twice, which deleAllEvent tolerates.
    /// </summary>
    public void setEventIsOk(string name)
    {
        string allEvent = PlayerPrefs.GetString("allEvent", string.Empty);
        if (allEvent == string.Empty)
        {
            allEvent = name;
        }
        else
        {
            allEvent = allEvent + "," + name;
        }
        PlayerPrefs.SetString("allEvent", allEvent);
        PlayerPrefs.SetInt(name, 1);
    }


    public bool GetEventIsOk(string name)
    {
        return PlayerPrefs.GetInt(name, 0) == 0 ? false : true;
    }

    /// <summary>
    /// Deletes each key in the "allEvent" list, then the list itself, so GetEventIsOk returns false
    /// again for those names.
    /// </summary>
    public void deleAllEvent()
    {
        string allEvent = PlayerPrefs.GetString("allEvent", string.Empty);
        string[] AllKeys = allEvent.Split(',');
        for (int i = 0; i < AllKeys.Length; i++)
        {
            PlayerPrefs.DeleteKey(AllKeys[i]);
        }
        PlayerPrefs.DeleteKey("allEvent");
    }
    //toscreen，显示那个场景上；talkId需淡入的字符串，st1，淡入后出现的字符串；
    public void showDead(int toscreen, int talkId,string st1,float time)
    {
        // Places the black screen under Canvas_scene/PanelRoot and hands the arguments to
        // BlackScreen.show unchanged.
        GameObject blackScreen = PanelManager.GetInstance().LoadOther("Prefabs/public/BlackScreen", GameObject.Find("Canvas_scene/PanelRoot").transform);
        blackScreen.GetComponent<BlackScreen>().show(toscreen, talkId, st1,time);
    }
    public void showCJ(string cjName)
    {
        // Records the achievement and ignores whether it was new.
        regestKey(cjName);
    }
    public void showCLP(string cjName)
    {
        // The panel appears only the first time an id is registered, because regestCLPKey returns
        // false for repeats.
        if (regestCLPKey(cjName))
        {
            GameObject clpPanel = PanelManager.GetInstance().LoadOther("Prefabs/public/CLPPanel", GameObject.Find("Canvas_talk/Root").transform);
            clpPanel.GetComponent<getCLPPanel>().show(cjName);
        }
    }
    /// <summary>
    /// Returns true only when it adds a new id to "allclpItems". With an empty list the id is
    /// stored without a leading comma.
    /// </summary>
    private bool regestCLPKey(string id_string)
    {

        string allClips = PlayerPrefs.GetString("allclpItems", string.Empty);
        // Matching is by whole id in the comma list.
        if (Array.IndexOf(allClips.Split(','), id_string) >= 0)
        {
            return false;
        }
        if (allClips == string.Empty)
        {
            allClips = id_string;
        }
        else
        {
            allClips = allClips + "," + id_string;
        }
        PlayerPrefs.SetString("allclpItems", allClips);
        return true;
    }
    //event标识
    public void regestEndEventKey(string id_string)
    {
        // Adds id_string to "EndEventKey" once, using the same append rule, with nothing returned.
        string oldText = PlayerPrefs.GetString("EndEventKey", string.Empty);
        if (Array.IndexOf(oldText.Split(','), id_string) >= 0)
        {
            return;
        }
        if (oldText == string.Empty)
        {
            oldText = id_string;
        }
        else
        {
            oldText = oldText + "," + id_string;
        }
        PlayerPrefs.SetString("EndEventKey", oldText);
    }


	/// <summary>
	/// Returns true only when it adds a new id to "CJManagerText".
	/// </summary>
	private bool regestKey(string id_string)
	{
		
		string oldText = PlayerPrefs.GetString("CJManagerText",string.Empty);
		// Same rule as regestCLPKey: an id already in the comma list is skipped.
		if (Array.IndexOf(oldText.Split(','), id_string) >= 0)
		{
			return false;
		}
        if (oldText == string.Empty)
        {
            oldText = id_string;
        }
        else
        {
            oldText = oldText + "," + id_string;
        }
		PlayerPrefs.SetString("CJManagerText",oldText);
		return true;
	}


	public void lookVedioAD()
	{
		// Counts rewarded-video views. Reaching 2, 4 or 6 grants the matching achievement, and any
		// other count grants nothing.
		int lookAD = PlayerPrefs.GetInt("lookVedioAD_time", 0);
		lookAD ++;
		PlayerPrefs.SetInt("lookVedioAD_time", lookAD);
		if (lookAD == 2)
		{
			// showCJ records the achievement (regestKey).
			GetInstance().showCJ("天降提示");
		}
		else if (lookAD == 4)
		{
			GetInstance().showCJ("神仙救我");
		}
		else if (lookAD == 6)
		{
			GetInstance().showCJ("视频达人");
		}
	}
    #endregion
}
