/*
 * Tests for the claw machine, the draggable blocks, the press-order panels, the dialogue, the door
 * and the animated bot. Each test builds inactive objects with the Scene helpers, adds the
 * component under test and fills its fields before activating it, because enabling is what starts
 * the component. It then drives the component with Host clicks, presses, drags, contacts and timed
 * runs. The asserts read back object visibility, positions, saved info strings and GetCanOp.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The claw machine, the drag blocks and the panels of no one level (press orders, dialogue, door, animator).
public partial class PuzzleTests
{
    /// <summary>
    /// Scene.Child creates any missing step of the path, so this returns a new object when the path
    /// does not exist yet.
    /// </summary>
    static GameObject Go(Transform t, string path) => Scene.Child(t, path).gameObject;

    // Level 7, scene 2 ("scene2" with op buttons 4 and 5 closed), a coin dispenser and the claw machine.
    static g7_wawaji Claw(out GameObject coinBtn)
    {
        Transform root = Scene.Game(7);
        // cur_scene is set before scene2 is built, so the claw's op-button changes are made for
        // scene 2.
        GameManager.cur_scene = 2;
        Transform scene = Scene.Child(GameObject.Find("Canvas_scene").transform, "scene2");
        scene.gameObject.AddComponent<scenePanel_common>();
        // Both op buttons start inactive, so Op(n) finds a button only if the claw reopened it.
        Go(scene, "opBtn4").SetActive(false);
        Go(scene, "opBtn5").SetActive(false);
        // The dispenser is activated straight away so that Play can take a coin from it before
        // touching the claw.
        GameObject coin = Scene.Panel(root, "g7_getcoin", "coin", "btn");
        var gc = coin.AddComponent<g7_getcoin>();
        gc.coin = coin.transform.Find("coin"); gc.btn = coin.transform.Find("btn");
        coinBtn = gc.btn.gameObject;
        coin.SetActive(true);
        // Paths such as "left/on" also create an "on" child under each control.
        GameObject p = Scene.Panel(root, "g7_wawaji", "left/on", "right/on", "ok/on", "gan1", "gan2", "light", "putCoin", "return");
        var w = p.AddComponent<g7_wawaji>();
        Transform t = p.transform;
        w.left = t.Find("left"); w.right = t.Find("right"); w.ok = t.Find("ok"); w.putCoin = t.Find("putCoin");
        w.gan1 = t.Find("gan1"); w.gan2 = t.Find("gan2"); w.light = t.Find("light");
        w.items = Scene.Child(t, "items");
        foreach (string n in new[] { "sun", "car", "monster", "rainbow" }) Go(w.items, n).AddComponent<Image>();
        // Both arm parts start at (-175, 395), the rest position the no-coin test expects to find
        // unchanged.
        w.gan1.localPosition = w.gan2.localPosition = new Vector3(-175, 395);
        w.light.gameObject.SetActive(false);
        return w;
    }

    // Takes a coin, puts it in, holds "right" 2.4 s (x from -175 to about 65: over the car), then grabs.
    static void Play(g7_wawaji w, GameObject coinBtn)
    {
        // A tap on the dispenser adds "g7_coin" to the saved inventory, and the item bar gets an
        // entry of the same name.
        Host.Click(coinBtn);
        Assert.True(SQLManager.GetInstance().GetInventory().Contains("g7_coin"));
        // Clicking the bar entry selects the coin, so the putCoin click that follows uses it.
        Host.Click(GameObject.Find("Canvas_ui/Root/uiPanel/itemRoot/root/Viewport/root/g7_coin"));
        Host.Click(w.putCoin.gameObject);
        Host.Run(0.6f);
        Host.Press(w.right.gameObject);
        Host.Run(2.4f);
        Host.Release(w.right.gameObject);
        Host.Click(w.ok.gameObject);
        Host.Run(1f);
        Assert.False(w.transform.Find("return").gameObject.activeSelf); // hidden while the claw works
        // The 4 s cover the claw's descent, grab and return, after which the asserts read the
        // finished state.
        Host.Run(4);
    }

    /// <summary>
    /// This returns null for an inactive button, as the asserts on opBtn4 show.
    /// </summary>
    static GameObject Op(int n) => GameObject.Find("Canvas_scene/scene2/opBtn" + n);

    [Fact]
    public void ClawWinsThePrizeUnderIt()
    {
        g7_wawaji w = Claw(out GameObject coinBtn);
        w.gameObject.SetActive(true);
        // The 0.1 s run lets the enabled panel set itself up before any input arrives.
        Host.Run(0.1f);
        Play(w, coinBtn);

        // Only the prize under the claw is taken: the car goes and the sun stays.
        Assert.False(w.items.Find("car").gameObject.activeSelf);
        Assert.True(w.items.Find("sun").gameObject.activeSelf);
        Assert.NotNull(Op(5));
        Assert.Null(Op(4));
        // Won prizes are saved as a comma-terminated list under the key "g7_wawaji".
        Assert.Equal("car,", w.GetOtherInfo("g7_wawaji", ""));
        Assert.False(SQLManager.GetInstance().GetInventory().Contains("g7_coin"));
        Assert.False(w.light.gameObject.activeSelf);
        // The arm comes back to x = -175 after the grab.
        Assert.Equal(-175f, w.gan1.localPosition.x, 3);
        Assert.True(w.transform.Find("return").gameObject.activeSelf);

        w.gameObject.SetActive(false); // saved prizes stay gone on the next enable
        // Forcing the car visible means the following re-enable has to hide it again from the
        // saved list.
        w.items.Find("car").gameObject.SetActive(true);
        w.gameObject.SetActive(true);
        Assert.False(w.items.Find("car").gameObject.activeSelf);
    }

    [Fact]
    public void ClawWithoutCoinNeitherMovesNorGrabs()
    {
        g7_wawaji w = Claw(out _);
        w.gameObject.SetActive(true);
        Host.Run(0.1f);
        // Without a coin, holding right for 1 s and then pressing ok leaves the arm where it is
        // and saves nothing.
        Host.Press(w.right.gameObject);
        Host.Run(1);
        Host.Release(w.right.gameObject);
        Host.Click(w.ok.gameObject);
        Host.Run(5);

        Assert.Equal(new Vector3(-175, 395), w.gan1.localPosition);
        Assert.Equal("", w.GetOtherInfo("g7_wawaji", ""));
        Assert.True(w.items.Find("car").gameObject.activeSelf);
    }

    [Fact]
    public void ClawOverTheCarTakesTheMonsterOnceTheCarIsWon()
    {
        g7_wawaji w = Claw(out GameObject coinBtn);
        // Seeding "car," before enabling makes the same run over the car take the monster, reopen
        // opBtn4 and append to the list.
        w.SetOtherInfo("g7_wawaji", "car,");
        w.gameObject.SetActive(true);
        Host.Run(0.1f);
        Play(w, coinBtn);

        Assert.False(w.items.Find("monster").gameObject.activeSelf);
        Assert.NotNull(Op(4));
        Assert.Equal("car,monster,", w.GetOtherInfo("g7_wawaji", ""));
    }

    [Fact]
    public void BlocksFollowTheDragFreezeAndReportContacts()
    {
        Transform root = Scene.Game(8);
        GameObject p = Scene.Panel(root, "g8_move", "a", "b");
        var m = p.AddComponent<g8_move>();
        m.cubes = new[] { p.transform.Find("a"), p.transform.Find("b") };
        // Each block needs a Rigidbody2D whose constraints the drag switches, and a g8_trigger to
        // report contacts.
        foreach (Transform c in m.cubes) { c.gameObject.AddComponent<Rigidbody2D>(); c.gameObject.AddComponent<g8_trigger>(); }
        m.cubes[0].localPosition = new Vector3(10, 20);
        p.SetActive(true);
        Host.Run(0.1f);

        GameObject a = m.cubes[0].gameObject;
        // The first drag point sets the grab. The block then moves by the pointer's change:
        // (10,20) + ((200,50) - (100,100)) = (110,-30).
        Host.Drag(a, new Vector2(100, 100));
        Host.Drag(a, new Vector2(160, 130));
        // Rotation stays frozen while the drag is in progress, and FreezeAll is set once the drag
        // ends.
        Assert.Equal(RigidbodyConstraints2D.FreezeRotation, a.GetComponent<Rigidbody2D>().constraints);
        Host.Drag(a, new Vector2(200, 50));
        Host.EndDrag(a);
        Assert.Equal(new Vector3(110, -30), m.cubes[0].localPosition);
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, a.GetComponent<Rigidbody2D>().constraints);

        // "control" is private, so it is read by reflection. Contact with the other block clears
        // it, and ending the contact sets it again.
        FieldInfo control = typeof(g8_move).GetField("control", BindingFlags.NonPublic | BindingFlags.Instance);
        Host.Contact(a, m.cubes[1].gameObject, true);
        Assert.False((bool)control.GetValue(m));
        Host.Contact(a, m.cubes[1].gameObject, false);
        Assert.True((bool)control.GetValue(m));
    }

    // A panel whose buttons are children named by the given names, with one marker per button under "shows".
    static T Buttons<T>(string names, out Transform[] btns, out Transform[] shows) where T : baseGuizi
    {
        // The panel sits under a level-3 game scene and is named after the puzzle type.
        GameObject p = Scene.Panel(Scene.Game(3), typeof(T).Name);
        btns = new Transform[names.Length]; shows = new Transform[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            // Each character of names is one button name, so "123" builds buttons "1", "2" and
            // "3".
            btns[i] = Scene.Child(p.transform, names[i].ToString());
            shows[i] = Scene.Child(p.transform, "shows/" + names[i]);
            // Markers start fully transparent, so any visible alpha comes from a press.
            shows[i].gameObject.AddComponent<Image>().color = new Color(1, 1, 1, 0);
        }
        // The component is added last, after its children exist, and the panel is still inactive
        // so the caller can set fields first.
        return p.AddComponent<T>();
    }

    static void Tap(Transform[] btns, string order, float wait = 0)
    {
        // Each character clicks the button with that name, then runs wait seconds. A character
        // with no matching button leaves Find with null and throws.
        foreach (char c in order) { Host.Click(System.Array.Find(btns, b => b.name == c.ToString()).gameObject); Host.Run(wait); }
    }

    [Fact]
    public void PressesFlashAndTheAnswerSolvesOnce()
    {
        var s = Buttons<shunxuAnime>("123", out Transform[] btns, out Transform[] shows);
        // shunxuAnime takes the markers' common parent rather than the array.
        s.btns = btns; s.shows = shows[0].parent; s.answer = "312";
        s.gameObject.SetActive(true);
        Host.Run(0.1f);

        Tap(btns, "3");
        Host.Run(0.2f);
        // Pressing "3" flashes marker index 2. It is near full alpha at 0.2 s and back to 0 by 0.5
        // s.
        Assert.True(shows[2].GetComponent<Image>().color.a > 0.9f);
        Assert.False(btns[0].gameObject.activeSelf); // no presses during the flash
        Host.Run(0.3f);
        Assert.Equal(0f, shows[2].GetComponent<Image>().color.a);
        Tap(btns, "2", 0.5f);
        Assert.True(s.GetCanOp());
        // The press sequence 3,2,3,1,2 ends in "312", which solves the puzzle even after the
        // earlier presses. After solving, the buttons are shown again.
        Tap(btns, "312", 0.5f);
        Assert.False(s.GetCanOp());
        Assert.True(btns[0].gameObject.activeSelf);
    }

    [Fact]
    public void EachButtonOnceInTheRightOrderSolves()
    {
        var s = Buttons<shunxuAnxia>("ABC", out Transform[] btns, out Transform[] shows);
        s.btns = btns; s.shows = shows; s.answer = "BCA";
        s.gameObject.SetActive(true);
        Host.Run(0.1f);

        // The second B changes nothing: B and C stay lit as the first two of "BCA", and A is still
        // unlit.
        Tap(btns, "BBC");
        Assert.True(shows[1].gameObject.activeSelf && shows[2].gameObject.activeSelf && !shows[0].gameObject.activeSelf);
        Assert.True(s.GetCanOp());
        Tap(btns, "A");
        Assert.False(s.GetCanOp());
    }

    [Fact]
    public void ShunxuAnxiaWrongOrderResetsAll()
    {
        var s = Buttons<shunxuAnxia>("ABC", out Transform[] btns, out Transform[] shows);
        s.btns = btns; s.shows = shows; s.answer = "BCA";
        s.gameObject.SetActive(true);
        Host.Run(0.1f);

        // A is not B, the first of the answer. The whole set is left dark and the puzzle still
        // accepts presses.
        Tap(btns, "ACB");
        Assert.All(shows, t => Assert.False(t.gameObject.activeSelf));
        Assert.True(s.GetCanOp());
        Tap(btns, "BCA");
        Assert.False(s.GetCanOp());
    }

    [Fact]
    public void DialogueShowsItsLinesThenSolves()
    {
        GameObject p = Scene.Panel(Scene.Game(1), "talk", "me/Text", "other2/Text");
        Text me = Go(p.transform, "me/Text").AddComponent<Text>();
        Text other = Go(p.transform, "other2/Text").AddComponent<Text>();
        ((RectTransform)other.transform).sizeDelta = new Vector2(200, 40);
        var t = p.AddComponent<talk>();
        t.talkID = 1;
        p.SetActive(true);
        // Enabling the dialogue moves the panel under Canvas_talk/Root, and disabling it returns
        // the panel to PanelRoot.
        Assert.Equal(GameObject.Find("Canvas_talk/Root").transform, p.transform.parent);
        Host.Run(1);
        Host.Click(p); // ignored while the line is typed
        Host.Run(1.5f);
        Assert.Equal("Hello? Is anybody here?", me.text);

        Host.Click(p);
        Host.Run(0.5f);
        // When the other speaker talks, the "me" bubble is hidden.
        Assert.False(me.transform.parent.gameObject.activeSelf);
        Assert.Equal("Shh! Keep your voice down.", other.text);
        Assert.Equal(14, other.fontSize); // shrunk until it fits, then 2 more
        Assert.Equal(Vector3.one, other.transform.parent.localScale);

        Host.Click(p);
        Host.Run(4.5f);
        Assert.False(other.transform.parent.gameObject.activeSelf);
        Assert.Equal("Sorry. How do I get out of this room?", me.text);
        // After the last line the dialogue is still unsolved. Only the click that follows solves
        // it.
        Assert.True(t.GetCanOp());
        Host.Click(p);
        Host.Run(0.5f);
        Assert.False(t.GetCanOp());
        p.SetActive(false);
        Assert.Equal("PanelRoot", p.transform.parent.name);

        // Dialogue 2: the same speaker twice running, in a bubble too small for any font size.
        GameObject q = Scene.Panel(GameObject.Find("Canvas_scene/PanelRoot").transform, "talk2", "me/Text", "other2/Text");
        Go(q.transform, "me/Text").AddComponent<Text>();
        Text said = Go(q.transform, "other2/Text").AddComponent<Text>();
        ((RectTransform)said.transform).sizeDelta = new Vector2(0, 0);
        q.AddComponent<talk>().talkID = 2;
        q.SetActive(true);
        Host.Run(1);
        Host.Click(q);
        Host.Run(1);
        Assert.Equal("It is somewhere in this room.", said.text);
        // When the same speaker talks twice in a row, the bubble stays shown at scale one.
        Assert.True(said.transform.parent.gameObject.activeSelf);
        Assert.Equal(Vector3.one, said.transform.parent.localScale);
        Assert.Equal(1, said.fontSize); // stops shrinking at 3, less the margin
    }

    [Fact]
    public void DoorOpensHoldsAndCloses()
    {
        Scene.New();
        var m = new GameObject("men").AddComponent<MenClick>();
        // This door travels 300 units up in 1 s each way.
        m.start = new Vector2(0, 0); m.end = new Vector2(0, 300); m.time = 1;
        // The single step runs the component's startup, which sets MenClick.instance.
        Host.Step();
        Assert.Same(m, MenClick.instance);
        MenClick.instance.openMen();
        Host.Run(0.5f);
        // Halfway through the 1 s opening, after 0.5 s, y is 300 × 0.5 = 150.
        Assert.Equal(150f, m.transform.localPosition.y, 1);
        Host.Run(1.6f);
        Assert.Equal(300f, m.transform.localPosition.y, 3); // held open for 1.2 s
        Host.Run(0.6f);
        // The door is open from 1 s until 2.2 s. At 2.7 s it is 0.5 s into closing, so y is back
        // at 150, and by 3.3 s it is home at zero.
        Assert.Equal(150f, m.transform.localPosition.y, 1);
        Host.Run(0.6f);
        Assert.Equal(Vector3.zero, m.transform.localPosition);
    }

    [Fact]
    public void OpenAndCloseSetTheAnimatorTrigger()
    {
        Scene.New();
        var go = new GameObject("bot");
        Animator anim = go.AddComponent<Animator>();
        var b = go.AddComponent<BotAnimationControl>();
        Host.Step();
        b.Open();
        Assert.Equal(new[] { "Open" }, anim.triggers);
        b.Close();
        // After Close the animator's recorded triggers hold only "Close".
        Assert.Equal(new[] { "Close" }, anim.triggers);
    }
}
