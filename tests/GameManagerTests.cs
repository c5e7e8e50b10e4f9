/*
 * Drives GameManager through its public calls on a scene built by the Scene helpers, then checks
 * what it leaves in PlayerPrefs, the scene tree, Umeng.Analytics.Sent, Store.Requests and
 * Application's recorded loads and URLs. Each test begins with Start. Frames are advanced with
 * Host.Step or Host.Run and taps are made with Host.Click. Static GameManager fields such as
 * cur_level, helpPanelOBJ, waitingPanel and messageShowObj are read directly, so each assertion
 * depends on the calls made before it in the same test.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// GameManager's public calls in the scene the game would hold, then the rules they rest on.
public class GameManagerTests
{
    /// <summary>
    /// A positive level opens that level's game scene and records it as current; zero opens a fresh
    /// scene. The one Host.Step lets Start callbacks run before the test calls anything.
    /// </summary>
    static GameManager Start(int level = 0)
    {
        if (level > 0) Scene.Game(level); else Scene.New();
        GameManager gm = GameManager.GetInstance();
        if (level > 0) gm.SetCurLevel(level); // loadLevel saves the level before the game scene opens
        Host.Step(); // Start: PayManager
        return gm;
    }

    /// <summary>
    /// Find returns null on a missing path, and GetComponent can return null, so a wrong path or
    /// missing Text fails the test with a NullReferenceException rather than a false assertion.
    /// </summary>
    static string Text(GameObject panel, string path) => panel.transform.Find(path).GetComponent<Text>().text;

    /// <summary>
    /// Looks only at direct children and matches by prefix, so a name with any suffix after the
    /// prefix is still counted.
    /// </summary>
    static int Count(string parent, string prefix)
    {
        Transform p = GameObject.Find(parent).transform;
        return Enumerable.Range(0, p.childCount).Count(i => p.GetChild(i).name.StartsWith(prefix));
    }

    /// <summary>
    /// The &amp;&amp; checks the name first, so only events with that name are indexed by "Level";
    /// such an event without that attribute would throw instead of returning false.
    /// </summary>
    static bool Sent(string name, string level) =>
        Umeng.Analytics.Sent.Any(e => e.Name == name && e.Attributes["Level"] == level);

    [Fact]
    public void LevelsSaveUnlockAskForScenesAndReachAnalytics()
    {
        GameManager gm = Start();
        // The level events asserted below are checked only after this component is on the scene.
        new GameObject("UmengAnalytics").AddComponent<UmengAnalytics>();
        gm.clear(); // level 1 passed: the furthest passed level
        Assert.Equal(1, PlayerPrefs.GetInt("curPassLevel"));

        // One call sets both the static cur_level and the saved level, and records the loading
        // scene.
        gm.loadLevel(3);
        Assert.Equal(3, GameManager.cur_level);
        Assert.Equal(3, gm.GetCurLevel());
        Assert.Equal("loading", Application.loadedLevel);
        Assert.True(Sent("LevelEnter", "第3关游戏"));

        gm.clear();
        Assert.Equal(1, PlayerPrefs.GetInt("curPassLevel")); // level 3 is not the next in order
        // Marks level 4 as state 1, sends LevelPass and makes 4 the current level, as the three
        // assertions show.
        GameManager.passLevel(4);
        Assert.Equal(1, GameManager.GetLevelState(4));
        Assert.True(Sent("LevelPass", "第4关游戏"));
        Assert.Equal(4, gm.GetCurLevel());

        // Same marking as passLevel, but the scene recorded is Passloading instead of loading.
        GameManager.passLevel_sly3(5);
        Assert.Equal(1, GameManager.GetLevelState(5));
        Assert.Equal("Passloading", Application.loadedLevel);

        Assert.Equal(0, gm.GetIsPassOver());
        // Loading level 20 flips the pass-over flag from 0 to 1.
        gm.loadLevel(20);
        Assert.Equal(1, gm.GetIsPassOver());

        // Marking level 2 passed leaves level 3 unmarked.
        GameManager.SetPassLevel(2);
        Assert.True(GameManager.GetPassLevel(2));
        Assert.False(GameManager.GetPassLevel(3));
        gm.SetCurScene(2);
        gm.SetCurSceneTX("II");
        Assert.Equal(2, gm.GetCurScene());
        Assert.Equal("II", gm.GetCurSceneTX());

        // goHome sets cur_level to 122, keeps the target scene name and sends LevelFail with a
        // Cause attribute.
        gm.goHome("seleLevel");
        Assert.Equal(122, GameManager.cur_level);
        Assert.Equal("seleLevel", GameManager.wantGoToSceneName);
        Assert.Contains(Umeng.Analytics.Sent, e => e.Name == "LevelFail" && e.Attributes["Cause"] == "主动返回首页");
        // Cleared so the next assertion proves that returnToHome itself loaded the loading scene,
        // not the earlier loadLevel.
        Application.loadedLevel = null;
        gm.returnToHome();
        Assert.Equal("loading", Application.loadedLevel);
    }

    [Fact]
    public void HelpPagesAreMarkedReadAndBoughtPagesListed()
    {
        GameManager gm = Start(3);
        int calls = 0;
        gm.AddEvent_buyPage(() => calls++);

        // Level 3 has seven help pages.
        Assert.Equal(7, gm.setHelpMaxPage(3));
        gm.setHaveOverPage();
        // Page numbers are 1-based and the list is 0-based: page 2 is index 1.
        gm.changeCurPage(2);
        Assert.True(gm.hasOverPage[1]);
        gm.setHaveOverPage(); // read back from the save
        Assert.Equal(new[] { false, true, false, false, false, false, false }, gm.hasOverPage);

        // The key Tips2_3 marks page 2 of level 3 as bought, so SetbuyPageCount lists page 2 and
        // raises the buyPage event once.
        PlayerPrefs.SetInt("Tips2_3", 1);
        gm.SetbuyPageCount();
        Assert.Equal(new[] { 2 }, gm.buyPageCount);
        Assert.Equal(1, calls);
        Assert.True(gm.GetLevelTips(3, 2));
        Assert.False(gm.GetLevelTips(3, 1));
        Assert.False(gm.GetFristTips(3));
        Assert.True(gm.GetFristTips(1)); // level 1's first tip is a gift

        // The allTip key makes every page count as bought: pages 1 to 7 for level 3.
        PlayerPrefs.SetInt("allTip", 1);
        gm.SetbuyPageCount();
        Assert.Equal(Enumerable.Range(1, 7), gm.buyPageCount);
        Assert.Equal(2, calls);
    }

    [Fact]
    public void HelpPageListIsSizedPerLevel()
    {
        GameManager gm = Start(2);
        gm.setHaveOverPage();
        // Opening page 20 grows the list to 20 entries.
        gm.changeCurPage(20);
        Assert.Equal(20, gm.hasOverPage.Count);

        // Level 12 has three pages, and switching back to level 2 reads page 20 back as read from
        // the save.
        GameManager.cur_level = 12;
        gm.setHaveOverPage();
        Assert.Equal(new[] { false, false, false }, gm.hasOverPage);
        GameManager.cur_level = 2;
        gm.setHaveOverPage();
        Assert.True(gm.hasOverPage[19]);
    }

    [Fact]
    public void HintBuysFirstTipForFiveCoinsElseOpensStoreOrPurchase()
    {
        GameManager gm = Start(3);
        // 12 coins minus the 5 the first tip costs leaves 7, which also shows on the gold button
        // label.
        gm.AddGold(12);
        gm.reqHelp12();
        Assert.Equal(7, gm.getGoldCount());
        Assert.True(gm.GetFristTips(3));
        Assert.Equal("X7", Text(GameObject.Find("Canvas_ui/Root/uiPanel/mask/root/Button_Gold"), "Text"));
        Assert.Equal(GameObject.Find("Canvas_ui/Root"), GameManager.helpPanelOBJ.transform.parent.gameObject);

        gm.loadLevel(4);
        // setGoldCount adds its argument: 7 - 3 = 4, one short of the tip price.
        gm.setGoldCount(-3); // 4 coins
        // With 4 coins the hint opens the store panel instead of spending.
        gm.reqHelp12();
        Assert.Equal(1, Count("Canvas_ui/Root", "storePanel"));
        // reqHelp11 asks the store for this level's tips product without spending coins, and opens
        // a waiting panel until the answer arrives.
        gm.reqHelp11();
        Assert.Equal(4, gm.getGoldCount());
        Assert.Equal(new[] { "tips_level4" }, Store.Requests);
        Assert.True(GameManager.waitingPanel != null);
    }

    [Fact]
    public void FirstTipIsFreeToOwnersAndCostsFiveCoins()
    {
        GameManager gm = Start(1);
        gm.AddGold(5);
        // Coins stay at 5 because nothing is charged.
        gm.reqHelp12(); // level 1's first tip is a gift
        Assert.Equal(5, gm.getGoldCount());
        Assert.True(GameManager.helpPanelOBJ != null);

        // Destroyed so that each later non-null check sees a newly opened panel.
        Object.Destroy(GameManager.helpPanelOBJ);
        GameManager.cur_level = 2;
        // The allTips2 key makes level 2's tips owned, so reqHelp11 opens the panel at no cost.
        PlayerPrefs.SetInt("allTips2", 1);
        gm.reqHelp11();
        Assert.Equal(5, gm.getGoldCount());
        Assert.True(GameManager.helpPanelOBJ != null);

        Object.Destroy(GameManager.helpPanelOBJ);
        // Level 3 owns nothing and 5 coins are enough, so reqHelp11 spends them on the first tip;
        // the empty Store.Requests shows no purchase was asked for.
        GameManager.cur_level = 3;
        gm.reqHelp11();
        Assert.Equal(0, gm.getGoldCount());
        Assert.True(gm.GetFristTips(3));
        Assert.True(GameManager.helpPanelOBJ != null);
        Assert.Empty(Store.Requests);
    }

    [Fact]
    public void CoinsAndTipCountsNotifyListenersAndLabel()
    {
        GameManager gm = Start(1);
        // Builds a home panel with a gold label and a homePanel component, so gold changes can be
        // seen on it too.
        Transform home = Scene.Child(GameObject.Find("Canvas_ui/Root").transform, "home");
        Scene.Child(home, "gold/Text").gameObject.AddComponent<Text>();
        home.gameObject.AddComponent<homePanel>();
        int gold = 0, tips = 0;
        // Kept in a variable so DeleEvent_gold removes the same delegate instance that was added.
        GameManager.GoldChangeCall onGold = () => gold++;
        gm.AddEvent_gold(onGold);
        gm.AddEvent_tip(() => tips++);

        // Two gold changes give two notifications; 10 - 3 = 7.
        gm.AddGold(10);
        gm.setGoldCount(-3);
        Assert.Equal(7, gm.getGoldCount());
        Assert.Equal(2, gold);
        Assert.Equal("X7", Text(GameObject.Find("Canvas_ui/Root/uiPanel/mask/root/Button_Gold"), "Text"));
        Assert.Equal("7", Text(home.gameObject, "gold/Text"));
        gm.DeleEvent_gold(onGold);
        gm.AddGold(1);
        Assert.Equal(2, gold);

        // With no saved TipsCount the count reads 9999.
        Assert.Equal(9999, gm.getTipsCount());
        PlayerPrefs.SetInt("TipsCount", 3);
        // 3 saved plus 2 gives 5, with one tip notification.
        gm.ChangeTipsCount(2);
        Assert.Equal(5, gm.getTipsCount());
        Assert.Equal(1, tips);

        Assert.Equal(1, gm.getTipCount());
        gm.AddTip(2);
        // setTipCount adds as well: 1 + 2 + 1 = 4.
        gm.setTipCount(1);
        Assert.Equal(4, gm.getTipCount());
    }

    [Fact]
    public void PurchasesWaitThenDeliverWhenStorePays()
    {
        GameManager gm = Start(3);
        // An ADBG child is added so its removal after the ad purchase can be checked.
        Scene.Child(GameObject.Find("Canvas_ui/Root").transform, "ADBG");

        // Store clears PayNext on every purchase, so it is set again before each one. Store
        // answers on a later frame, and the Host.Run calls let those answers arrive.
        Store.PayNext = true;
        GameManager.BuyAD();
        Assert.Equal(GameObject.Find("Canvas_ui/Root"), GameManager.waitingPanel.transform.parent.gameObject);
        Host.Run(0.2f);
        Assert.Equal(1, PlayerPrefs.GetInt("ads"));
        Assert.Null(GameObject.Find("Canvas_ui/Root/ADBG"));
        Assert.True(GameManager.waitingPanel == null);

        Store.PayNext = true;
        gm.buyHelp();
        Host.Run(0.2f);
        Assert.True(gm.GetAllTips(3));
        Assert.True(GameManager.helpPanelOBJ != null);
        Assert.True(GameManager.waitingPanel == null);

        Store.PayNext = true;
        gm.buyAllHelp();
        Host.Run(0.2f);
        Assert.True(gm.GetAllTip_allGame());
        // Product ids in request order: remove_ad, this level's tips, then all tips.
        Assert.Equal(new[] { "remove_ad", "tips_level3", "all_tips2" }, Store.Requests);
    }

    [Fact]
    public void PurchaseIsDeliveredOnlyWhenPaid()
    {
        GameManager gm = Start(3);
        // All three purchases are asked for before any answer arrives; none is paid, since PayNext
        // is not set.
        gm.BuyProduct("remove_ad");
        gm.buyHelp();
        gm.buyAllHelp();
        Assert.True(GameManager.waitingPanel != null);
        Host.Run(0.2f);

        Assert.True(GameManager.waitingPanel == null); // closed by Failed
        // After the failures no waiting panel is left under the root.
        Assert.Equal(0, Count("Canvas_ui/Root", "waiting"));
        Assert.Equal(0, PlayerPrefs.GetInt("ads"));
        Assert.False(gm.GetAllTips(3));
        Assert.False(gm.GetAllTip_allGame());
        Assert.True(GameManager.helpPanelOBJ == null);
    }

    [Fact]
    public void RecordsEventsKeysStepsRatingAndAds()
    {
        GameManager gm = Start();
        gm.setEventIsOk("door");
        gm.setEventIsOk("key");
        Assert.True(gm.GetEventIsOk("key"));
        gm.deleAllEvent();
        Assert.False(gm.GetEventIsOk("door"));
        Assert.False(gm.GetEventIsOk("key"));

        // A repeated key is not added again; keys are kept comma-joined in first-registration
        // order.
        gm.regestEndEventKey("e1");
        gm.regestEndEventKey("e2");
        gm.regestEndEventKey("e1");
        Assert.Equal("e1,e2", PlayerPrefs.GetString("EndEventKey"));

        // An unset step reads 1. SetStep takes the value first and the index second.
        Assert.Equal(1, GameManager.GetStep(2));
        GameManager.SetStep(3, 2);
        Assert.Equal(3, GameManager.GetStep(2));

        Assert.False(GameManager.GetPJState());
        GameManager.SetPJState();
        Assert.True(GameManager.GetPJState());
        // Returns false until lookVedio is saved as 1.
        Assert.False(GameManager.CanShowFirstTip());
        PlayerPrefs.SetInt("lookVedio", 1);
        Assert.True(GameManager.CanShowFirstTip());

        Scene.Child(GameObject.Find("Canvas_ui/Root").transform, "ADBG");
        // RestoreAds marks ads bought, removes ADBG and closes the waiting panel opened here.
        gm.showWaiting(0);
        gm.RestoreAds();
        Assert.Equal(1, PlayerPrefs.GetInt("ads"));
        Assert.Null(GameObject.Find("Canvas_ui/Root/ADBG"));
        Assert.True(GameManager.waitingPanel == null);
    }

    [Fact]
    public void VideosEarnAchievementsAndPiecesShowTheirPanel()
    {
        GameManager gm = Start();
        // The achievement text is checked after the third view, and again after the seventh, when
        // it holds three comma-joined entries.
        for (int i = 1; i <= 7; i++)
        {
            gm.lookVedioAD();
            if (i == 3) Assert.Equal("天降提示", PlayerPrefs.GetString("CJManagerText"));
        }
        Assert.Equal("天降提示,神仙救我,视频达人", PlayerPrefs.GetString("CJManagerText"));

        // The piece panel is the first child of Canvas_talk/Root and shows the piece id. A tap
        // destroys it, and the == null check relies on destroyed objects comparing equal to null.
        gm.showCLP("clp3");
        GameObject panel = GameObject.Find("Canvas_talk/Root").transform.GetChild(0).gameObject;
        Assert.Equal("clp3", Text(panel, "name"));
        Host.Click(panel);
        Assert.True(panel == null);
    }

    [Fact]
    public void CollectedPieceIsRegisteredOnce()
    {
        GameManager gm = Start();
        gm.showCLP("clp1");
        gm.showCLP("clp2");
        // A repeated piece id opens no third panel and is saved only once.
        gm.showCLP("clp1");
        Assert.Equal(2, Count("Canvas_talk/Root", "CLPPanel"));
        Assert.Equal("clp1,clp2", PlayerPrefs.GetString("allclpItems"));
    }

    [Fact]
    public void MessageBoxRunsItsCallbackAndUnlockBoxCloses()
    {
        GameManager gm = Start();
        int ok = 0;
        // A tap on ok runs the callback once and clears messageShowObj.
        gm.showMessage("Title", "Body", () => ok++);
        GameObject box = GameManager.messageShowObj;
        Assert.Equal("Body", Text(box, "text"));
        Host.Click(box.transform.Find("ok").gameObject);
        Assert.Equal(1, ok);
        Assert.True(GameManager.messageShowObj == null);

        // The unlock box puts the level number into its message.
        gm.showUnLockBox(4);
        box = GameManager.messageShowObj;
        Assert.Equal("Level 4 is locked. Pass the level before it first.", Text(box, "text"));
        Host.Click(box.transform.Find("ok").gameObject);
        Assert.True(box == null);
    }

    [Fact]
    public void MessageBoxIsNotStacked()
    {
        GameManager gm = Start();
        int first = 0, second = 0;
        // While one box is open, later showMessage and showUnLockBox calls add nothing: one child
        // stays, with the first title, and only the first callback runs.
        gm.showMessage("A", "a", () => first++);
        gm.showMessage("B", "b", () => second++);
        gm.showUnLockBox(2);
        Assert.Equal(1, GameObject.Find("Canvas_ui/Root").transform.childCount);
        Assert.Equal("A", Text(GameManager.messageShowObj, "title"));
        Host.Click(GameManager.messageShowObj.transform.Find("ok").gameObject);
        Assert.Equal((1, 0), (first, second));
    }

    [Fact]
    public void TipsTalkAndChoicePanelsCallBack()
    {
        GameManager gm = Start();
        // Tip 26's text is shown, and the panel has closed itself by the end of the 2.1 s run.
        gm.showTip(26);
        Assert.Equal("Reward", Text(GameManager.tipPanelOBJ, "text"));
        Host.Run(2.1f);
        Assert.True(GameManager.tipPanelOBJ == null);

        int over = 0;
        // With count 1 the text takes that number, and the callback runs once the panel closes
        // within 1.1 s.
        gm.showTip(336, 1, () => over++);
        Assert.Equal("You got 1 hint.", Text(GameManager.tipPanelOBJ, "text"));
        Host.Run(1.1f);
        Assert.Equal(1, over);
        Assert.True(GameManager.tipPanelOBJ == null);

        int talked = 0;
        gm.showTalk(1, () => talked++);
        // The talk panel is read only after a short run.
        Host.Run(0.2f);
        GameObject talk = GameManager.talkPanelOBJ;
        Assert.Equal("Hello? Is anybody here?", Text(talk, "text"));
        // The second line is shown after two taps, and the third tap ends the talk: the callback
        // runs once and the panel is destroyed.
        Host.Click(talk);
        Host.Click(talk);
        Assert.Equal("Sorry. How do I get out of this room?", Text(talk, "text"));
        Assert.Equal(0, talked);
        Host.Click(talk);
        Assert.Equal(1, talked);
        Assert.True(talk == null);

        int choice = 0;
        // Two options: sele3 is hidden, and tapping sele2 passes 2 to the callback and closes the
        // panel.
        gm.showSele(900, c => choice = c, 2);
        GameObject sele = GameManager.SelePanelOBJ;
        Assert.Equal("Which door do you open?", Text(sele, "text"));
        Assert.False(sele.transform.Find("sele3").gameObject.activeSelf);
        Host.Click(sele.transform.Find("sele2").gameObject);
        Assert.Equal(2, choice);
        Assert.True(sele == null);
    }

    [Fact]
    public void BlackScreenWaitingAndOtherPanelsOpen()
    {
        GameManager gm = Start();
        // The black panel fills in its text and st labels within 1.1 s, is destroyed after another
        // second, and sets cur_scene to 2.
        gm.showDead(2, 26, "Day 2", 2);
        GameObject black = GameObject.Find("Canvas_scene/PanelRoot").transform.GetChild(0).gameObject;
        Host.Run(1.1f);
        Assert.Equal("Reward", Text(black, "text"));
        Assert.Equal("Day 2", Text(black, "st"));
        Host.Run(1);
        Assert.True(black == null);
        Assert.Equal(2, GameManager.cur_scene);

        // A second showWaiting(1) adds no second panel, and the panel closes itself within 1.1 s;
        // showWaiting(0) stays until closeWaiting.
        gm.showWaiting(1);
        gm.showWaiting(1);
        Assert.Equal(1, Count("Canvas_scene", "waiting"));
        Host.Run(1.1f);
        Assert.True(GameManager.waitingPanel == null);
        gm.showWaiting(0);
        gm.closeWaiting();
        Assert.Equal(0, Count("Canvas_scene", "waiting"));

        // Each panel opens once: the repeated showUpdataSJ adds none, and showFristPay after
        // firstPay is saved adds none. showSelep also opens a tip panel with tip 26's text.
        gm.showStore();
        gm.showUpdataSJ();
        gm.showUpdataSJ();
        gm.showVoicePanel();
        gm.showFristPay();
        PlayerPrefs.SetInt("firstPay", 1);
        gm.showFristPay();
        gm.showSelep(26, 1);
        Host.Run(1.1f);
        foreach (string p in new[] { "storePanel", "UpdataSJ", "voicePanel", "FirstPayPanel", "sleepPanel", "tipPanel" })
            Assert.Equal(1, Count("Canvas_ui/Root", p));
        Assert.Equal("Reward", Text(GameManager.tipPanelOBJ, "text"));

        // The three calls open their URLs in this order.
        gm.goToPJ();
        gm.goToWB();
        gm.moGame();
        Assert.Equal(new[] { "market://details?id=com.example.game", "http://weibo.com/examplestudio", "http://www.studio.example" }, Application.openedURLs);
    }
}
