/*
 * Two tests build a fresh scene, start the game manager and step the host loop, then check how
 * launches are counted in PlayerPrefs. On the third launch a rating box appears, and its ok button
 * opens a store link and closes the box. With no network, exactly one no-network panel appears.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The game starts as the first scene joins it.
public class StartTests
{
    [Fact]
    public void ThirdLaunchOpensRatingBoxAndLocationComesFromServer()
    {
        Transform ui = Scene.New();
        new GameObject("UmengAnalytics").AddComponent<UmengAnalytics>();
        // A stored count of 2 makes this start the third, which is the launch that shows the
        // rating box.
        PlayerPrefs.SetInt("startTimes", 2);
        GameManager game = GameManager.GetInstance();
        // The test fails if the location code is still empty when the wait of 15 ends.
        Assert.True(Host.RunUntil(() => game.LocationCode != string.Empty, 15));

        Assert.Equal("US", game.LocationCode);
        Assert.Equal(3, PlayerPrefs.GetInt("startTimes"));
        Assert.NotNull(GameManager.payManager);
        Assert.True(AdvertismentManager.RVReady); // TopOn started by the host's boot
        Assert.Equal("Rate us", GameManager.messageShowObj.transform.Find("title").GetComponent<UnityEngine.UI.Text>().text);
        Host.Click(GameManager.messageShowObj.transform.Find("ok").gameObject);
        Assert.Contains("market://details?id=com.example.game", Application.openedURLs);
        Assert.True(GameManager.messageShowObj == null);
    }

    [Fact]
    public void OtherLaunchesOpenNoRatingBoxAndNoNetworkOpensOnePanel()
    {
        Transform ui = Scene.New();
        // With no stored count this start is the first, so no rating box is expected.
        Application.internetReachability = NetworkReachability.NotReachable;
        GameManager.GetInstance();
        Host.Run(5);

        Assert.Equal(1, PlayerPrefs.GetInt("startTimes"));
        Assert.True(GameManager.messageShowObj == null);
        // Prefix matching also counts a clone-suffixed name, so a second panel fails the test.
        Assert.Equal(1, Enumerable.Range(0, ui.childCount).Count(i => ui.GetChild(i).name.StartsWith("NoNetPanel")));
    }
}
