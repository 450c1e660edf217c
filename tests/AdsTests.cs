/*
 * Tests for the Ads wrapper and MrAdManager against the TJ stub. Results are read from the lines
 * the stub writes to Host.Log, from TJGsa.records and from callbacks the tests pass in. Stub
 * switches such as TJCfg.adOpen, TJAds.rewardReady and TJIap.paid choose which callback fires, and
 * Host.Run advances time to check banner timing.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Xunit.Assert;

public class AdsTests
{
    const string B = "TJAds.ShowBanner BOTTOM", F = "TJAds.ShowBanner FullScreen_SS_loading";
    /// <summary>
    /// Counts exact matches, so a banner shown twice counts twice.
    /// </summary>
    static int N(string s) => Host.Log.FindAll(l => l == s).Count;

    [Fact]
    public void AdsShowAndPay()
    {
        World.Game();
        var a = Ads.ins;
        True(a.HasAds);
        Host.Run(1.1f);
        Equal(1, N(B));
        a.ShowNormal();
        Contains("TJAds.ShowNormal BOTTOM", Host.Log);
        bool r = false, ok = false, no = false;
        a.ShowReward(() => r = true);
        // TJIap.paid is false by default, so the stub fires the not-rewarded event and only the
        // second callback runs.
        a.OnPayCallBack(6, "c", "d", () => ok = true, () => no = true);
        True(r && no);
        False(ok);
        Empty(Host.Errors);
    }

    [Fact]
    public void AdsOffNoAdPaidAndBanner()
    {
        World.Scene(() => { TJCfg.adOpen = false; GameScene.Add<Ads>("Ads"); });
        bool r = false;
        Ads.ins.ShowReward(() => r = true);
        Ads.ins.ShowNormal();
        Host.Run(2);
        False(Ads.ins.HasAds || r);
        DoesNotContain(Host.Log, l => l.StartsWith("TJAds.Show"));
        World.Scene(() => GameScene.Add<Ads>("Ads"));
        TJAds.rewardReady = false;
        TJIap.paid = true;
        bool ok = false, no = false;
        Ads.ins.ShowReward(() => r = true);
        Ads.ins.OnPayCallBack(6, "c", "d", () => ok = true, () => no = true);
        False(r || no);
        True(ok);
        Contains("Toast: 暂无广告", Host.Log);
        // Banner timing: none at 0.9 s, one at 1.1 s, still one at 60.9 s and two at 61.1 s, so
        // the first banner comes after about a second and the next about a minute later.
        Host.Run(0.9f);
        Equal(0, N(B));
        Host.Run(0.2f);
        Equal(1, N(B));
        Host.Run(59.8f);
        Equal(1, N(B));
        Host.Run(0.2f);
        Equal(2, N(B));
    }

    [Fact]
    public void AnalyticsEvents()
    {
        World.Game();
        MrAdManager.LevelFinish("L2");
        MrAdManager.LevelFail("L3");
        MrAdManager.Event("e");
        MrAdManager.Event("f", "k", "v");
        GameController.ins.Statistics("g", "n");
        // Order matters here: "LevelStart Level1" comes from World.Game starting the first level,
        // and Statistics stores its value under the key name.
        Equal(new[] { "LevelStart Level1", "LevelFinish L2", "LevelFail L3", "Event e", "Event f k=v", "Event g name=n" }, TJGsa.records);
    }

    [Fact]
    public void AdManagerCallsTipsQuit()
    {
        World.Game();
        var m = MrAdManager.Instance;
        bool r = false;
        m.ShowInsert();
        m.ShowIncent(() => r = true);
        m.CloseHuTui();
        m.ShowBanner();
        m.ShowTips("a");
        Host.Run(1.5f);
        True(r);
        Contains("TJAds.ShowNormal BOTTOM", Host.Log);
        False(m.hutuiImg.gameObject.activeSelf);
        True(m.tipsTxt.gameObject.activeSelf);
        Equal("a", m.tipsTxt.text);
        // At 1.5 s the tip is partway through fading; by 3.1 s it is hidden.
        InRange(m.tipsTxt.color.a, 0.1f, 0.9f);
        Host.Run(1.6f);
        Equal(1, N(F));
        False(m.tipsTxt.gameObject.activeSelf);
        Host.Key(KeyCode.Escape, true);
        Host.Frame();
        True(Host.Quitting);
        Empty(Host.Errors);
    }

    [Fact]
    public void AdManagerRules()
    {
        World.Game();
        var m = MrAdManager.Instance;
        bool r = false;
        TJAds.rewardReady = false;
        m.ShowIncent(() => r = true);
        False(r);
        Contains("Toast: 暂无广告，请稍后尝试", Host.Log);
        m.ShowBanner();
        // Calling ShowBanner twice must start only one full-screen cycle: one banner by 3.1 s,
        // still one at 65.9 s, a second by 66.2 s, and none more in the 70 s after CloseBanner.
        m.ShowBanner();
        Host.Run(3.1f);
        Equal(1, N(F));
        Host.Run(62.8f);
        Equal(1, N(F));
        Host.Run(0.3f);
        Equal(2, N(F));
        m.CloseBanner();
        Host.Run(70);
        Equal(2, N(F));
        m.ShowTips("a");
        // A tip asked for while one is showing is dropped; after 2.1 s a new one shows at full
        // opacity.
        m.ShowTips("b");
        Equal("a", m.tipsTxt.text);
        Host.Run(2.1f);
        m.ShowTips("c");
        Equal("c", m.tipsTxt.text);
        True(m.tipsTxt.gameObject.activeSelf);
        Equal(1f, m.tipsTxt.color.a);
    }

    [Fact]
    public void AdManagerOffDoesNothing()
    {
        MrAdManager m = null;
        World.Scene(() => { m = GameScene.Add<MrAdManager>("M"); m.hutuiImg = GameScene.Add<Image>("H"); });
        bool r = false;
        m.ShowInsert();
        m.ShowIncent(() => r = true);
        m.ShowBanner();
        m.CloseHuTui();
        Host.Run(4);
        False(r);
        True(m.hutuiImg.gameObject.activeSelf);
        DoesNotContain(Host.Log, l => l.StartsWith("TJAds") || l.StartsWith("打开"));
    }
}
