/*
 * Drives the game scene's lose dialog, win dialog and coin shop from level 1, which World.Game
 * loads fresh for each test. Lose and Win put the game panel into one dialog and run simulated
 * time until its show animation ends, so positions and labels are read at rest. Gold, stars and
 * the selected level are read back through GameConstant and LevelSelectController. Analytics
 * events and toasts are matched as whole strings in TJGsa.records and Host.Log.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Xunit.Assert;

public class DialogTests
{
    /// <summary>
    /// These properties look the singletons up on every use, so after GameScene.Load they return
    /// the reloaded scene's instances and not stale ones.
    /// </summary>
    static MrGamePanel P => MrUIManager.Instance.mrGamePanel;
    static GameController G => GameController.ins;

    /// <summary>
    /// Gold is added before the skip panel opens, so the coin label shows that amount. The
    /// one-second run lets the slide-in finish before anchored positions are compared.
    /// </summary>
    static DialogLoseUIPanel Lose(int gold)
    {
        GameConstant.addGold(gold);
        P.DisplaySkipPanel();
        Host.Run(1);
        return P.loseDialog;
    }

    /// <summary>
    /// The bullets left when the panel opens pick the result, as the tests show: 2 gives three
    /// stars and +30 ("Perfect"), 1 gives two stars and +20 ("Great"), and 0 gives one star and
    /// +10. The 1.6-second run lets the star animation finish.
    /// </summary>
    static DialogWinLose Win(int bullets)
    {
        P.bulletCount = bullets;
        P.DisplayWinPanel();
        Host.Run(1.6f);
        return P.winDialog;
    }

    [Fact]
    public void LoseDialogSkipsForGold()
    {
        World.Game();
        var d = Lose(600);
        // Expected resting anchored heights of the no-shoot banner and the lose panel once the
        // slide-in has ended.
        Equal(266.5f, d.noShootRecttrans.anchoredPosition.y, 3);
        Equal(970f, d.loseRecttrans.anchoredPosition.y, 3);
        Equal("600", d.coinText.text);
        True(G.buyBulletTips.activeSelf);
        False(G.failHelp.activeSelf);
        // A skip costs 500 gold, so 600 leaves 100. It records level 1 with one star and logs the
        // gold-skip event, and level 2 starts 0.1 s later.
        d.OnSkipClick();
        Equal(100, GameConstant.getGold());
        Equal(1, GameConstant.getLevelStarsNumberStatus(1));
        Contains("Event gold_skip name=使用金币跳过", TJGsa.records);
        Host.Run(0.1f);
        Contains("LevelStart Level2", TJGsa.records);
        Empty(Host.Errors);
    }

    [Fact]
    public void SkipNeeds500KeepsStars()
    {
        World.Game();
        // Two stars are stored first to show that a skip never lowers a better result. With 499
        // gold the skip is refused with a toast, and the dialog stays open. One more coin makes
        // exactly 500, which is enough and leaves 0.
        GameConstant.setLevelStarsNumberStatus(1, 2);
        var d = Lose(499);
        d.OnSkipClick();
        Contains("Toast: 金币不足", Host.Log);
        Equal(499, GameConstant.getGold());
        True(d.gameObject.activeSelf);
        GameConstant.addGold(1);
        d.OnSkipClick();
        Equal(0, GameConstant.getGold());
        Equal(2, GameConstant.getLevelStarsNumberStatus(1));
        Equal(2, LevelSelectController.selectedLevel);
        Empty(Host.Errors);
    }

    [Fact]
    public void AdSkipOnlyOnReward()
    {
        World.Game();
        var d = Lose(0);
        // With no reward ad ready, a toast appears and the level does not move on. Once an ad is
        // ready, the same click grants one star, moves to level 2 and hides the dialog.
        TJAds.rewardReady = false;
        d.OnFreeButtonClick();
        Contains("Toast: 暂无广告", Host.Log);
        Equal(1, LevelSelectController.selectedLevel);
        TJAds.rewardReady = true;
        d.OnFreeButtonClick();
        Equal(1, GameConstant.getLevelStarsNumberStatus(1));
        Equal(2, LevelSelectController.selectedLevel);
        False(d.gameObject.activeSelf);
    }

    [Fact]
    public void BuyTipOnceHelpFromThirdLoss()
    {
        World.Game();
        // Starting the game-over counter at 1 makes the next loss the second, which still shows
        // the buy tip. After a reload, the following loss is the third and shows the fail help
        // instead.
        PlayerPrefs.SetInt("GameOverTimes", 1);
        Lose(0);
        True(G.buyBulletTips.activeSelf);
        False(G.failHelp.activeSelf);
        // Reloading makes G resolve to the new controller. One frame lets that scene start before
        // the next loss.
        GameScene.Load();
        Host.Frame();
        Lose(0);
        False(G.buyBulletTips.activeSelf);
        True(G.failHelp.activeSelf);
    }

    [Fact]
    public void BuyCountsLabelUp()
    {
        World.Game();
        var d = Lose(100);
        d.OnBuyButtonClick();
        True(G.shopPanel.gameObject.activeSelf);
        // The shop video grants 50 to 100 coins, as ShopVideoAddsCoins checks, so 100 gold becomes
        // 150 to 200.
        G.shopPanel.videoBtn.onClick.Invoke();
        int g = GameConstant.getGold();
        InRange(g, 150, 200);
        // One frame in, the label is still counting: it reads at least the old 100 and less than
        // the new total. After 1.1 s it shows the full amount.
        Host.Frame();
        InRange(int.Parse(d.coinText.text), 100, g - 1);
        Host.Run(1.1f);
        Equal(g.ToString(), d.coinText.text);
    }

    [Fact]
    public void LoseCloseButtons()
    {
        World.Game();
        var d = Lose(0);
        // The close button hides the panel within 0.5 s. OnCloseLoseUI puts timeScale back to 1
        // even when it was slowed, and the Main scene is active on the next frame.
        d.OnClosePanelBtnClick();
        Host.Run(0.5f);
        False(d.panel.activeSelf);
        Time.timeScale = 0.5f;
        d.OnCloseLoseUI();
        Equal(1f, Time.timeScale);
        Host.Frame();
        Equal("Main", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WinDialogShowsStars()
    {
        World.Game();
        // One bullet left gives two stars: star 1 is drawn at full scale, star 2 stays hidden, and
        // the ad button for three stars is offered.
        var w = Win(1);
        Equal("+20", w.getCoinsValue.text);
        Equal("Great", w.titleImage.sprite.name);
        True(w.starts[1].GetComponent<Image>().enabled);
        Equal(1f, w.starts[1].localScale.x, 3);
        False(w.starts[2].GetComponent<Image>().enabled);
        True(w.watchAdsGet_3_stars.gameObject.activeSelf);
        w.OnClose();
        Host.Frame();
        Equal("Main", SceneManager.GetActiveScene().name);
        Empty(Host.Errors);
    }

    [Fact]
    public void WinAdRewards()
    {
        World.Game();
        // The three-star ad upgrades a zero-bullet win to three stars and pays the three-star 30,
        // then shows the coin ad. Watching that adds 90 more (30 → 120) and hides it.
        var w = Win(0);
        w.OnWatchAdsGet_3_Stars();
        Equal(3, GameConstant.getLevelStarsNumberStatus(1));
        Equal(30, GameConstant.getGold());
        Equal("+30", w.getCoinsValue.text);
        True(w.getCoinsGo.activeSelf);
        w.OnWatchAdsGetCoins();
        Equal(120, GameConstant.getGold());
        False(w.getCoinsGo.activeSelf);
        Empty(Host.Errors);
    }

    [Fact]
    public void ThreeStarsAndRateGuideOnFifthGame()
    {
        World.Game();
        // What the same day of an earlier month left under the old day-of-month keys.
        PlayerPrefs.SetInt("TodayGameTimes" + System.DateTime.Now.Day, 7);
        // Five three-star wins must pass with the guide hidden before it shows on the fifth, even
        // though a counter of 7 sits under today's day-of-month key.
        PlayerPrefs.SetString("PopRateWeGameTime", System.DateTime.Now.Day.ToString());
        for (int i = 0; i < 5; i++)
        {
            False(G.guidePanel.activeSelf);
            Win(3);
        }
        True(G.guidePanel.activeSelf);
        // A three-star win offers no ad for three stars and logs the three-star event.
        False(P.winDialog.watchAdsGet_3_stars.gameObject.activeSelf);
        Contains("Event threestar_clear name=三星通关", TJGsa.records);
        // Once hidden, the guide does not return on a sixth win.
        G.guidePanel.SetActive(false);
        Win(3);
        False(G.guidePanel.activeSelf);
    }

    [Fact]
    public void ShopVideoAddsCoins()
    {
        World.Game();
        var s = G.shopPanel;
        int got = 0;
        // Show takes a callback for the coin amount. After 0.5 s the panel rests at y 0 and the
        // backdrop has faded in to alpha 0.4.
        s.Show(n => got = n);
        Host.Run(0.5f);
        Equal(0f, s.recttrans.anchoredPosition.y, 3);
        Equal(0.4f, s.bgImg.color.a, 3);
        s.videoBtn.onClick.Invoke();
        InRange(got, 50, 100);
        Equal(got, GameConstant.getGold());
        Host.Run(0.5f);
        False(s.gameObject.activeSelf);
        // When the reward is skipped, the second callback, which would set -1, is never called,
        // and gold stays at the first reward. So a skipped ad pays nothing.
        TJAds.rewardSkipped = true;
        s.Show(n => got = -1);
        s.videoBtn.onClick.Invoke();
        InRange(got, 50, 100);
        Equal(got, GameConstant.getGold());
        Empty(Host.Errors);
    }

    [Fact]
    public void ShopWithoutAdAndClose()
    {
        World.Game();
        var s = G.shopPanel;
        int got = 0;
        // Without an ad, a toast appears, no callback runs and no gold is added. The panel then
        // closes itself within 0.5 s.
        TJAds.rewardReady = false;
        s.Show(n => got = n);
        s.videoBtn.onClick.Invoke();
        Contains("Toast: 暂无广告", Host.Log);
        Equal(0, got + GameConstant.getGold());
        Host.Run(0.5f);
        False(s.gameObject.activeSelf);
        // Show also works without a callback, and the close button hides the panel.
        s.Show();
        s.closeBtn.onClick.Invoke();
        Host.Run(0.5f);
        False(s.gameObject.activeSelf);
    }
}
