/*
 * Checks MoreGameManager's download of the game and home lists and icons over HTTP, and the panels
 * it builds from them. Downloaded starts the manager through GameManager and runs frames until the
 * downLodeOver event reports success and home info is present. The last test points
 * HttpClient.DefaultProxy at an unused port so both downloads fail. The static raised list is
 * cleared in each setup, and the handler is removed in finally blocks, so one test's subscription
 * does not reach another's.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// More games, the lists and icons downloaded from the server stand-in, and their panels.
public class MoreGameTests
{
    /// <summary>
    /// Static because downLodeOver is static; it holds each result in the order raised.
    /// </summary>
    static readonly List<bool> raised = new List<bool>();
    static void Raised(bool ok) => raised.Add(ok);

    // A fresh scene with the home panel; GameManager starts MoreGameManager, which downloads both lists.
    static MoreGameManager Downloaded()
    {
        Scene.New();
        // homePanel must exist before the downloads start, since showHomeAD puts its strip under
        // it.
        Scene.Child(GameObject.Find("Canvas_scene/PanelRoot").transform, "homePanel");
        raised.Clear();
        // Subscribed before the manager starts, so the first result is not missed.
        MoreGameManager.downLodeOver += Raised;
        try
        {
            GameManager.GetInstance();
            Host.Step();
            Assert.NotNull(GameObject.Find("MoreGameManager"));
            MoreGameManager m = MoreGameManager.GetInstance();
            Assert.True(Host.RunUntil(() => raised.Contains(true) && m.isHaveInfo_home, 15));
            // Exactly one success is raised, while the unreachable case below raises two failures.
            Assert.Equal(new[] { true }, raised);
            return m;
        }
        finally { MoreGameManager.downLodeOver -= Raised; }
    }

    [Fact]
    public void GamePanelShowsOneItemPerIconTapsOpenUrlsAndCloseSlidesItAway()
    {
        MoreGameManager m = Downloaded();
        // game/config.txt: 601|1, 628|2 (own), 615|3, "broken line|4"; home: 628|1 (own), 611|2, 623|3, 640|4, "broken line".
        Assert.Equal(new[] { "1", "3" }, m.urlList.Keys.OrderBy(k => k));
        Assert.Equal(new[] { 1, 3 }, m.iconInfo.Keys.OrderBy(k => k));
        m.showGameAD();
        Transform panel = GameObject.Find("Canvas_ui/Root/gameMoreGame").transform;
        Transform content = panel.Find("root/Scroll View/Viewport/Content");

        Assert.Equal("More games", panel.Find("root/biaoti").GetComponent<Text>().text);
        Assert.Equal(2, content.childCount);
        Transform first = content.GetChild(0).Find("1"), second = content.GetChild(1).Find("3");
        Assert.Same(m.iconInfo[1], first.GetComponent<Image>().sprite);
        Assert.Equal("Play", second.Find("goto/Text").GetComponent<Text>().text);

        // Tapping the icon and tapping the goto button both open store URLs built from the listed
        // game numbers.
        Host.Click(first.gameObject);
        Host.Click(second.Find("goto").gameObject);
        Assert.Equal(new[] { "market://details?id=com.example.game601", "market://details?id=com.example.game615" }, Application.openedURLs);

        // Close first slides root down, below y = 0 after 0.1 s, and the panel is destroyed by 0.3
        // s.
        Host.Click(panel.Find("root/close").gameObject);
        Host.Run(0.1f);
        Assert.True(panel.Find("root").localPosition.y < 0);
        Host.Run(0.2f);
        Assert.True(panel == null);
    }

    [Fact]
    public void HomeStripGoesUnderHomePanelAndItsIconsOpenUrls()
    {
        MoreGameManager m = Downloaded();
        // The home list drops the own game at 1 and the broken line, leaving 2, 3 and 4.
        Assert.Equal(new[] { "2", "3", "4" }, m.urlList_icon.Keys.OrderBy(k => k));
        Assert.Equal(new[] { 2, 3, 4 }, m.iconInfo_icon.Keys.OrderBy(k => k));
        m.showHomeAD();
        Transform content = GameObject.Find("Canvas_scene/PanelRoot/homePanel/homeMoreGame/root/Scroll View/Viewport/Content").transform;

        Assert.Equal(3, content.childCount);
        Transform last = content.GetChild(2).Find("4");
        Assert.Same(m.iconInfo_icon[4], last.GetComponent<Image>().sprite);
        Host.Click(last.gameObject);
        Assert.Equal(new[] { "market://details?id=com.example.game640" }, Application.openedURLs);
    }

    [Fact]
    public void WithTheServerUnreachableNoPanelOpensAndFailureIsRaised()
    {
        Transform ui = Scene.New();
        Transform home = Scene.Child(GameObject.Find("Canvas_scene/PanelRoot").transform, "homePanel");
        raised.Clear();
        MoreGameManager.downLodeOver += Raised;
        // WWW creates an HttpClient per request, so this proxy setting redirects the downloads
        // started below; the old proxy is restored in finally.
        IWebProxy proxy = HttpClient.DefaultProxy;
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:1"); // nothing listens there
        try
        {
            // GetInstance alone starts both downloads here, without GameManager.
            MoreGameManager m = MoreGameManager.GetInstance();
            // Each failed download raises false, so two events are awaited.
            Assert.True(Host.RunUntil(() => raised.Count == 2, 15));
            Assert.Equal(new[] { false, false }, raised);

            m.showGameAD();
            m.showHomeAD();
            // With no lists loaded, neither call adds anything to the ui root or the home panel.
            Assert.Equal(0, ui.childCount);
            Assert.Equal(0, home.childCount);
        }
        finally
        {
            HttpClient.DefaultProxy = proxy;
            MoreGameManager.downLodeOver -= Raised;
        }
    }
}
