/*
 * Tests for the ad manager's rate prompt and redeem codes, driven through MrAdManager.Instance
 * after World.Game builds the game. Prompt progress comes from cleared levels or direct
 * EnableCommentPanel calls, and the daily limit follows the CommentTime key in PlayerPrefs.
 * Relaunch starts a new run while the in-memory PlayerPrefs keeps what was saved.
 */
using System;
using UnityEngine;
using Xunit;
using static Xunit.Assert;

public class AdManagerTests
{
    static MrAdManager M => MrAdManager.Instance;
    static bool Open => M.commitPanel.gameObject.activeSelf;
    static void Games(int n) { for (int i = 0; i < n; i++) M.EnableCommentPanel(); }
    // A new run: the launch scene's objects are gone, the saved data stays.
    static void Relaunch() { UnityEngine.Object.Destroy(LoadingUIForm.ins.gameObject); Host.Frame(); GameScene.Launch(); Host.Frame(); }

    [Fact]
    public void RatePromptOnFourthGame()
    {
        World.Game();
        var m = M;
        for (int i = 0; i < 4; i++)
        {
            False(Open);
            GameScene.Shoot(new Vector2(0, 3));
            GameController.ins.nextLevel();
            Host.Run(0.05f);
        }
        Same(m, M);
        True(Open);
        M.CommitBtnClick();
        Host.Run(0.5f);
        False(Open);
        Equal("market://details?id=com.company.shooter", Host.OpenedUrl);
        Equal(4 * 30 + 500, GameConstant.getGold());
        Empty(Host.Errors);
    }

    [Fact]
    public void RatePromptDailyRules()
    {
        World.Game();
        TJApp.channel = "4399";
        Games(4);
        TJApp.channel = "";
        TJCfg.adOpen = false;
        Games(4);
        TJCfg.adOpen = true;
        Games(3);
        False(Open);
        Games(1);
        M.CommitPanelCloseClick();
        Host.Run(0.5f);
        False(Open);
        Games(8);
        False(Open);
        // Moving the saved rating day back to yesterday and relaunching must let the prompt return
        // after four more games.
        var y = DateTime.Now.AddDays(-1);
        PlayerPrefs.SetString("CommentTime", y.Year + "," + y.Month + "," + y.Day);
        Relaunch();
        Games(4);
        True(Open);
        M.CommitBtnClick();
        Relaunch();
        Games(8);
        False(Open);
        Empty(Host.Errors);
    }

    [Fact]
    public void RedeemCodeOnce()
    {
        World.Game();
        M.RedeemOpenBtnClick();
        True(M.redeemPanel.gameObject.activeSelf);
        M.redeemInput.text = "AHCRXS000123";
        M.RedeemBtnClick();
        Equal(500, GameConstant.getGold());
        Equal("恭喜获得500镑", M.tipsTxt.text);
        // REDEEM holds one y/n flag per code letter A, B and C, as both tests show: "ynn" after an
        // A code, "nyy" after B and C.
        Equal("ynn", PlayerPrefs.GetString("REDEEM"));
        M.RedeemPanelCloseClick();
        Host.Run(0.6f);
        False(M.redeemPanel.gameObject.activeSelf);
        Empty(Host.Errors);
    }

    [Fact]
    public void RedeemRules()
    {
        World.Game();
        // These are refused for eleven or thirteen characters, a number of zero, a non-digit, and
        // a first letter outside A to C.
        foreach (var c in new[] { "AHCRXS00001", "AHCRXS0000012", "AHCRXS000000", "AHCRXS00001a", "DHCRXS000001" })
            False(M.RedeemCode(c));
        Equal(0, GameConstant.getGold());
        Equal("无效的兑换码", M.tipsTxt.text);
        True(M.RedeemCode("BHCRXS999999"));
        // A second B code is refused even with another number, so each letter redeems once; after
        // the relaunch the saved flags still refuse C.
        False(M.RedeemCode("BHCRXS000002"));
        True(M.RedeemCode("CHCRXS000001"));
        Equal("nyy", PlayerPrefs.GetString("REDEEM"));
        Relaunch();
        False(M.RedeemCode("CHCRXS000001"));
        True(M.RedeemCode("AHCRXS000001"));
        Equal(1500, GameConstant.getGold());
        Equal("yyy", PlayerPrefs.GetString("REDEEM"));
        Empty(Host.Errors);
    }
}
