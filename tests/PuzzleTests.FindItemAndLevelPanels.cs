/*
 * Tests for the game-scene puzzles: the find chains, the cube, the next-level panels, the lock,
 * clothes, coin box, sliding blocks and the prize panel. Game(level) builds the scene and runs its
 * first frame, so the item bar and the save exist before any panel is added. Give imitates a
 * puzzle's reward by filling both the bar and the saved inventory, which the asserts read back
 * through Names(Bar) and Inventory(). Reenter keeps the save folder across a fresh engine, so a
 * test can check what a new scene restores.
 */
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Puzzle panels in the game scene, driven by taps, presses and contacts: FindItem and the panels of levels 4 to 7 and 14.
public partial class PuzzleTests
{
    static Transform Bar => GameObject.Find("Canvas_ui/Root/uiPanel/itemRoot/root/Viewport/root").transform;
    static Transform FindBar => GameObject.Find("Canvas_ui/Root/uiPanel/FindRoot/root").transform;
    /// <summary>
    /// Child names come back in sibling order, which is the order the bar lists its entries.
    /// </summary>
    static string[] Names(Transform t) => Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).name).ToArray();
    static string[] Inventory() => SQLManager.GetInstance().GetInventory().Cast<string>().ToArray();
    /// <summary>
    /// activeSelf ignores whether the parents are active, so this reports the object's own flag.
    /// </summary>
    static bool Shown(Component p, string path) => p.transform.Find(path).gameObject.activeSelf;

    // The game scene at level, its first frame run (gameSceneManager.Start prepares the level).
    static Transform Game(int level = 2)
    {
        Transform root = Scene.Game(level);
        Host.Step();
        return root;
    }

    /// <summary>
    /// The default 0.6 s wait covers the panels' short animations before the next assert.
    /// </summary>
    static void Tap(Component p, string path, float wait = 0.6f)
    {
        Host.Click(p.transform.Find(path).gameObject);
        Host.Run(wait);
    }

    // An item got as the puzzles give one: its item-bar entry and the inventory record.
    static void Give(string name)
    {
        // The first argument is null, and a count of 1 is added to the bar. The second call
        // records the item as got for the current level.
        gameSceneManager.instance.getItem(null, name, 1);
        SQLManager.GetInstance().ChangeGetItemState(name, GameManager.cur_level, true);
    }

    static FindItem Finder(Transform root, string[] l1, string[] l2, string[] l3)
    {
        // Children, item order and the three chains all follow l1, then l2, then l3.
        string[] all = l1.Concat(l2).Concat(l3).ToArray();
        FindItem f = Scene.Panel(root, "find", all).AddComponent<FindItem>();
        f.itemList1 = l1; f.itemList2 = l2; f.itemList3 = l3; f.save = "s";
        f.items = all.Select(n => f.transform.Find(n)).ToArray();
        // Empty link and help arrays mean the finder opens nothing else unless a test sets them.
        f.openOtherOpItem = new string[0]; f.openOtherOp = new GameObject[0]; f.isOverGet = new bool[0];
        f.HelpPage1 = f.HelpPage2 = f.HelpPage3 = new int[0];
        return f;
    }

    [Fact]
    public void FindItemChainsShowInTheFindBarOpenTheLinkAndHandOverTheItems()
    {
        Transform root = Game();
        FindItem f = Finder(root, new[] { "a", "b" }, new[] { "c" }, new[] { "d" });
        GameObject box = Scene.Panel(root, "box");
        box.AddComponent<Image>();
        baseGuizi link = box.AddComponent<baseGuizi>();
        link.saveOpenInfoKey = "box"; link.isCanClose = true;
        f.openOtherOpItem = new[] { "c" }; f.openOtherOp = new[] { box };
        f.gameObject.SetActive(true);
        Host.Run(0.6f);
        // The find bar shows the first item of each chain, and the second chain's icon, "c", takes
        // slot 1.
        Assert.Equal(new[] { "a", "c", "d" }, Names(FindBar));
        // An icon not yet found has its red channel at 0.3. A found item's icon has red 1, as the
        // restore test shows.
        Assert.Equal(0.3f, FindBar.GetChild(0).GetComponent<Image>().color.r, 3);

        Tap(f, "b"); // not the next of its chain
        Assert.True(Shown(f, "b"));
        Tap(f, "a");
        Assert.False(Shown(f, "a"));
        // Once "a" is found, slot 0 moves on to the next in its chain, "b".
        Assert.Equal("b", FindBar.GetChild(0).name);
        Tap(f, "c"); // first tap opens the linked panel only
        Assert.True(box.activeSelf && Shown(f, "c"));
        // The linked box opens at full scale, and its opened state is saved under its key "box".
        Assert.Equal(1f, box.transform.localScale.x, 3);
        Assert.True(SQLManager.GetInstance().GetOPState("box", 2, 1));
        // The second tap on "c" is what collects it.
        Tap(f, "c");
        Tap(f, "b", 1.2f); // each finished chain checks 1 s later; "d" is still there for both checks
        Assert.True(f.GetCanOp()); // "d" still to find
        Tap(f, "d", 2);

        // Only the last item of each chain is handed over, named with "GC" appended. "a" is never
        // given.
        Assert.Equal(new[] { "bGC", "cGC", "dGC" }, Inventory());
        Assert.Equal(new[] { "bGC", "cGC", "dGC" }, Names(Bar));
        Assert.False(f.GetCanOp());
    }

    [Fact]
    public void FindItemRestoresItsSavedChainOnTheNextEnable()
    {
        Transform root = Game();
        string[] none = new string[0], ab = { "a", "b" };
        FindItem f = Finder(root, ab, none, none);
        f.gameObject.SetActive(true);
        Tap(f, "a");
        // The saved string keeps one comma-separated field per chain, holding its next item, with
        // empty fields for empty chains.
        Assert.Equal("b,,", f.GetOtherInfo("findItem2s", ""));

        Object.Destroy(f.gameObject); // the scene is left and loaded again
        f = Finder(root, ab, none, none);
        f.gameObject.SetActive(true);
        // The step lets the new finder read the saved string before the asserts.
        Host.Step();
        Assert.False(Shown(f, "a"));
        Assert.Equal("b", FindBar.GetChild(0).name);
        // The icon slot of an empty chain is fully transparent.
        Assert.Equal(0f, FindBar.GetChild(1).GetComponent<Image>().color.a);
        Tap(f, "b", 1.5f);
        // A finished chain is saved as "WC" in its field.
        Assert.Equal("WC,,", f.GetOtherInfo("findItem2s", ""));
        Assert.Equal(new[] { "bGC" }, Inventory());

        Object.Destroy(f.gameObject);
        f = Finder(root, ab, none, none);
        f.gameObject.SetActive(true);
        Host.Step();
        Assert.False(Shown(f, "a") || Shown(f, "b"));
        Assert.Equal("bGC", FindBar.GetChild(0).name);
        // On the third enable, both items stay hidden and the slot shows the handed-over "bGC" in
        // full colour.
        Assert.Equal(1f, FindBar.GetChild(0).GetComponent<Image>().color.r);
    }

    [Fact]
    public void MoveCubeSolvedWhenEveryPieceSitsTurnedInItsSlot()
    {
        Transform root = Game();
        // Slots 1 and 2 hold pieces 1 and 2, slots 3 and 4 hold pieces 4 and 3, and slots 5 to 9
        // are empty.
        GameObject p = Scene.Panel(root, "cube", "btns/1/1/hl", "btns/2/2/hl", "btns/3/4/hl", "btns/4/3/hl",
            "btns/5", "btns/6", "btns/7", "btns/8", "btns/9", "pan");
        g14_moveCube c = p.AddComponent<g14_moveCube>();
        c.btns = p.transform.Find("btns"); c.pan = p.transform.Find("pan");
        c.shows = Enumerable.Range(0, 4).Select(i => Scene.Child(p.transform, "shows/" + i)).ToArray();
        foreach (Transform s in c.shows) { Scene.Child(s, "green"); Scene.Child(s, "red"); }
        p.SetActive(true);
        Host.Step();
        bool[] Green() => c.shows.Select(s => s.Find("green").gameObject.activeSelf).ToArray();
        // At the start only slot 1 shows green.
        Assert.Equal(new[] { true, false, false, false }, Green());

        Tap(c, "btns/2"); Tap(c, "btns/5"); // not next to it
        // Slot 5 is not next to slot 2, so piece 2 stays put and slot 2 keeps its one child.
        Assert.Equal(1, c.btns.Find("2").childCount);

        // Each piece turns +90 by going 6 -> 9, the disc back, 8 out; piece 3 waits in 7.
        foreach (string m in "45 56 R 69 R 87 34 45 56 R 69 R 23 34 45 56 82 23 34 78 82 23 R 69 R 82".Split(' '))
        {
            if (m == "R") { Tap(c, "pan"); continue; }
            // Each pair selects the piece in the first slot with a plain click, then taps the
            // target slot with the 0.6 s wait. "R" taps the disc.
            Host.Click(c.btns.Find(m.Substring(0, 1)).gameObject);
            Tap(c, "btns/" + m[1]);
        }

        // GetChild(i) on btns is slot i+1 because the slots were created in order 1 to 9.
        Assert.Equal(new[] { "1", "2", "3", "4" }, Enumerable.Range(0, 4).Select(i => c.btns.GetChild(i).GetChild(0).name));
        Assert.Equal(new[] { true, true, true, true }, Green());
        Assert.False(c.GetCanOp());
    }

    [Fact]
    public void NextLevelButtonTapAndNextLevelStartPassTheLevel()
    {
        Transform root = Game(3);
        GameObject skip = Scene.Panel(root, "skip");
        skip.AddComponent<g4_nextlevel>();
        GameObject next = Scene.Panel(root, "next");
        next.AddComponent<nextLevel>();
        skip.SetActive(true);
        Host.Run(1);
        // Being enabled for 1 s does not pass level 4 by itself: the tap below is needed.
        Assert.Equal(0, GameManager.GetLevelState(4));

        Host.Click(skip);
        Assert.Equal(1, GameManager.GetLevelState(4));
        Assert.Equal(4, GameManager.cur_level);
        Assert.Equal(4, PlayerPrefs.GetInt("curLevel"));
        // The tap also saves curLevel and loads the "loading" scene.
        Assert.Equal("loading", Application.loadedLevel);

        next.SetActive(true);
        // nextLevel passes the level after the current one as soon as it starts, here moving from
        // 4 to 5.
        Host.Step();
        Assert.Equal(1, GameManager.GetLevelState(5));
        Assert.Equal(5, GameManager.cur_level);
    }

    static g5_mensuo Lock(Transform root)
    {
        g5_mensuo m = Scene.Panel(root, "lock", "1", "2", "3").AddComponent<g5_mensuo>();
        m.btns = new[] { "1", "2", "3" }.Select(n => m.transform.Find(n)).ToArray();
        // The buttons start at x = 0, 100, 200 with y = 0, and each ends 300 lower.
        m.startX = new float[] { 0, 100, 200 }; m.startY = new float[3];
        m.endX = m.startX; m.endY = new float[] { -300, -300, -300 };
        m.gameObject.SetActive(true);
        Host.Step();
        return m;
    }

    [Fact]
    public void LockButtonsInNameOrderSolveIt()
    {
        g5_mensuo m = Lock(Game());
        Tap(m, "1");
        Tap(m, "2");
        Assert.True(m.GetCanOp());
        // Each correct button is hidden once pressed.
        Assert.False(Shown(m, "1") || Shown(m, "2"));
        Tap(m, "3");
        Assert.False(Shown(m, "3"));
        Assert.False(m.GetCanOp());
    }

    [Fact]
    public void LockWrongButtonResetsAll()
    {
        g5_mensuo m = Lock(Game());
        Tap(m, "1");
        Tap(m, "3");
        Assert.True(Shown(m, "1"));
        // The wrong "3" puts button 1 back at its start position and shows it again.
        Assert.Equal(new Vector3(0, 0, 0), m.btns[0].localPosition);
        Tap(m, "2"); // counting starts again at 1
        Assert.Equal(new Vector3(0, 0, 0), m.btns[0].localPosition);
        // "2" is wrong as a first press, so both buttons stay at their start.
        Assert.Equal(new Vector3(100, 0, 0), m.btns[1].localPosition);
        Tap(m, "1"); Tap(m, "2"); Tap(m, "3");
        Assert.False(m.GetCanOp());
    }

    // The op-button record g6 writes (the game has no read of it).
    static long? CanOpen(string name)
    {
        // The game's own database file in the save folder is read directly. Pooling is off, so
        // disposing really closes the file.
        using var c = new SqliteConnection($"Data Source={Path.Combine(Application.persistentDataPath, "game.db")};Pooling=False");
        c.Open();
        SqliteCommand cmd = c.CreateCommand();
        // Level 2 and scene 1 are fixed here. ExecuteScalar gives null when no row exists, so the
        // result is a null long?.
        cmd.CommandText = "SELECT can FROM canOpen WHERE name = $n AND scene = 1 AND level = 2";
        cmd.Parameters.AddWithValue("$n", name);
        return (long?)cmd.ExecuteScalar();
    }

    static g6_wearCloth Wear(Transform root, string name)
    {
        // The tests read the op-button record under the digit that ends the panel name: "cloth4"
        // gives "4".
        g6_wearCloth w = Scene.Panel(root, name).AddComponent<g6_wearCloth>();
        w.itemsList = new[] { "g6_hat", "g6_coat" };
        w.gameObject.SetActive(true);
        return w;
    }

    [Fact]
    public void WearClothUsesTheListedItemsAndSolves()
    {
        Transform root = Game();
        Give("g6_hat"); Give("g6_coat"); Give("g6_key");
        g6_wearCloth w = Wear(root, "cloth4");
        Host.Run(1.5f);
        // After 1.5 s all three items are still held.
        Assert.Equal(3, Inventory().Length);
        Host.Run(0.5f);
        Assert.True(w.gameObject.activeSelf); // one check: the items fly in before it closes
        Host.Run(1.5f);
        // Only the listed items are used, so the key stays in the inventory and on the bar.
        Assert.Equal(new[] { "g6_key" }, Inventory());
        Assert.Equal(new[] { "g6_key" }, Names(Bar));
        Assert.False(w.GetCanOp());
        Assert.False(w.gameObject.activeSelf);
        // When solved, the panel records its button as closed, with can = 0.
        Assert.Equal(0, CanOpen("4"));
    }

    [Fact]
    public void WearClothWithoutEveryItemHidesAndRecordsItsButtonClosed()
    {
        Transform root = Game();
        Give("g6_hat");
        g6_wearCloth w = Wear(root, "cloth5");
        Host.Run(2);
        // With only the hat held, the panel hides itself, records its button closed and stays
        // unsolved. The hat is kept.
        Assert.False(w.gameObject.activeSelf);
        Assert.Equal(0, CanOpen("5"));
        Assert.True(w.GetCanOp());
        Assert.Equal(new[] { "g6_hat" }, Inventory());

        Give("g6_coat"); // enabled again with every item
        w.gameObject.SetActive(true);
        Host.Run(2);
        Transform ui = uiManager.instance.transform;
        Assert.Equal(2, Enumerable.Range(0, ui.childCount).Count(i => ui.GetChild(i).name == "daoju")); // one copy an item
        Host.Run(1.5f);
        Assert.False(w.GetCanOp());
        Assert.Empty(Inventory());
    }

    // The game scene left and entered again on the same save.
    static Transform Reenter(int level)
    {
        string save = Application.persistentDataPath;
        Transform root = Scene.Game(level);
        // Scene.Game assigns a new save folder, so the old one is put back before the step that
        // lets the scene read it.
        Application.persistentDataPath = save;
        Host.Step();
        return root;
    }

    [Fact]
    public void ANewGameSceneBarHoldsTheSavedItemsAndWearClothUsesThem()
    {
        Game(6);
        Give("g6_hat"); Give("g6_coat");
        Transform root = Reenter(6);
        // The new scene's bar is rebuilt from the saved items in the order they were given.
        Assert.Equal(new[] { "g6_hat", "g6_coat" }, Names(Bar));
        g6_wearCloth w = Wear(root, "cloth4");
        Host.Run(3.5f);
        Assert.False(w.GetCanOp());
        Assert.Empty(Names(Bar));
        Reenter(6);
        // Items used by the clothes are gone from the save, so a later scene does not show them.
        Assert.Empty(Names(Bar)); // used items are not put back
    }

    [Fact]
    public void GetCoinGivesOneCoinAtATime()
    {
        Transform root = Game();
        g7_getcoin g = Scene.Panel(root, "coinBox", "coin", "btn").AddComponent<g7_getcoin>();
        g.coin = g.transform.Find("coin"); g.btn = g.transform.Find("btn");
        g.gameObject.SetActive(true);
        Host.Step();
        Assert.True(g.GetCanOp());
        Tap(g, "btn");
        // The second tap gives nothing while a coin is held.
        Tap(g, "btn");
        Assert.Equal(new[] { "g7_coin" }, Names(Bar));
        Assert.Equal(new[] { "g7_coin" }, Inventory());
        // GetCanOp is false while a coin is held.
        Assert.False(g.GetCanOp());
        gameSceneManager.instance.useItem("g7_coin", true); // spent in the claw machine
        Assert.Empty(Inventory());
        // Once the coin is used, a tap gives a new one.
        Tap(g, "btn");
        Assert.Equal(new[] { "g7_coin" }, Inventory());
    }

    [Fact]
    public void SlidingBlocksMoveTurnAndSolveOnFourContactsAtOnce()
    {
        Transform root = Game();
        string[] blocks = { "1", "2", "3", "4" };
        GameObject p = Scene.Panel(root, "slide", blocks.SelectMany(b => new[] { b + "/hl", b + "/t" })
            .Concat(new[] { "left", "right", "disc/a", "disc/b", "disc/c", "disc/d" }).ToArray());
        g7_huakuai h = p.AddComponent<g7_huakuai>();
        h.items = blocks.Select(b => p.transform.Find(b)).ToArray();
        h.left = p.transform.Find("left"); h.right = p.transform.Find("right"); h.zhuanPan = p.transform.Find("disc");
        // The arrows start hidden. Selecting a block shows them.
        h.left.gameObject.SetActive(false); h.right.gameObject.SetActive(false);
        GameObject[] t = blocks.Select(b => { Transform tr = p.transform.Find(b + "/t"); tr.gameObject.AddComponent<g7_trigger>(); return tr.gameObject; }).ToArray();
        p.SetActive(true);
        Host.Step();

        Tap(h, "1");
        Assert.True(Shown(h, "1/hl") && h.right.gameObject.activeSelf);
        Host.Press(h.right.gameObject);
        Host.Run(0.5f);
        Host.Release(h.right.gameObject);
        Host.Run(0.5f);
        // Holding right for 0.5 s moves block 1 to x = 50.
        Assert.Equal(50f, h.items[0].localPosition.x, 0);
        // Selecting block 3 clears block 1's highlight.
        Tap(h, "3");
        Assert.False(Shown(h, "1/hl"));
        Host.Press(h.left.gameObject);
        Host.Run(0.3f);
        Host.Release(h.left.gameObject);
        // The left arrow moves block 3 down to y = -30 and leaves x unchanged.
        Assert.Equal(-30f, h.items[2].localPosition.y, 0);
        Assert.Equal(0f, h.items[2].localPosition.x);
        Tap(h, "disc", 1.1f);
        // After the tap and 1.1 s, the disc stands at 270 degrees.
        Assert.Equal(270f, h.zhuanPan.localEulerAngles.z, 2);

        Transform disc = h.zhuanPan;
        // Block i's trigger touches disc child i. Block 3 then leaves, so three are touching and
        // the puzzle is unsolved. Its return makes four and solves it.
        Host.Contact(t[0], disc.GetChild(0).gameObject, true);
        Host.Contact(t[1], disc.GetChild(1).gameObject, true);
        Host.Contact(t[2], disc.GetChild(2).gameObject, true);
        Host.Contact(t[2], disc.GetChild(2).gameObject, false);
        Host.Contact(t[3], disc.GetChild(3).gameObject, true);
        Assert.True(h.GetCanOp()); // three touching
        Host.Contact(t[2], disc.GetChild(2).gameObject, true);
        Assert.False(h.GetCanOp());
    }

    static g7_toGirl Girl(Transform root)
    {
        string[] prizes = { "g7_car", "g7_sun", "g7_rainbow", "g7_monster" };
        GameObject p = Scene.Panel(root, "girl", prizes.Select(n => "prizes/" + n).Concat(new[] { "btn", "hint" }).ToArray());
        g7_toGirl g = p.AddComponent<g7_toGirl>();
        // The hint object is shown when the button is pressed with nothing selected.
        g.btn = p.transform.Find("btn"); g.itemRoot = p.transform.Find("prizes"); g.nothingToPutOpen = p.transform.Find("hint");
        g.nothingToPutOpen.gameObject.SetActive(false);
        foreach (string n in prizes)
        {
            g.itemRoot.Find(n).gameObject.AddComponent<Image>();
            g.itemRoot.Find(n).gameObject.SetActive(false);
        }
        p.SetActive(true);
        Host.Step();
        return g;
    }

    [Fact]
    public void ToGirlTheCarSolvesOtherPrizesOnlyShowAndGivenOnesAreSaved()
    {
        Transform root = Game();
        Give("g7_sun"); Give("g7_car");
        g7_toGirl g = Girl(root);
        Tap(g, "btn"); // nothing selected
        Assert.True(Shown(g, "hint"));
        Host.Click(Bar.Find("g7_sun").gameObject);
        // A prize other than the car is shown and leaves the inventory, but does not solve the
        // panel.
        Tap(g, "btn");
        Assert.True(Shown(g, "prizes/g7_sun"));
        Assert.Equal(new[] { "g7_car" }, Inventory());
        Assert.True(g.GetCanOp());
        Host.Click(Bar.Find("g7_car").gameObject);
        Tap(g, "btn");
        Assert.True(Shown(g, "prizes/g7_car"));
        Assert.Empty(Inventory());
        Assert.False(g.GetCanOp());
        // The saved list puts the car before the sun, even though the sun was given first.
        Assert.Equal("g7_car,g7_sun,", g.GetOtherInfo("g7_toGirl", ""));

        Object.Destroy(g.gameObject);
        g = Girl(root);
        // A new panel shows the saved prizes and keeps the others hidden.
        Assert.True(Shown(g, "prizes/g7_car") && Shown(g, "prizes/g7_sun"));
        Assert.False(Shown(g, "prizes/g7_rainbow"));
    }
}
