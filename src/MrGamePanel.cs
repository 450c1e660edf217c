using UnityEngine;

/// <summary>
/// The level's bullets, and the end of the level: the win dialog or the lose (skip) dialog.
/// </summary>
public class MrGamePanel : MonoBehaviour
{
    public int bulletCount = 3;
    public DialogWinLose winDialog;
    public DialogLoseUIPanel loseDialog;

    public bool IsCanShoot()
    {
        return bulletCount > 0;
    }

    public void UseBullet(MrBullet bullet)
    {
        bulletCount--;
        // The bullet that uses the last slot reports the fail when it is gone.
        if (bulletCount == 0)
        {
            bullet.isLastOne = true;
        }
    }

    public void DisplaySkipPanel()
    {
        MrGameController.isStart = false;
        PlayerPrefs.SetInt("GameOverTimes", PlayerPrefs.GetInt("GameOverTimes", 0) + 1);
        MrAdManager.Instance.EnableCommentPanel();
        loseDialog.gameObject.SetActive(true);
    }

    /// <summary>
    /// 3 stars with two or more bullets left, 2 with one, 1 with none; 10 coins a star.
    /// </summary>
    public void DisplayWinPanel()
    {
        MrGameController.isStart = false;
        int level = MrGameController.currentLevelId;
        int stars = bulletCount >= 2 ? 3 : bulletCount + 1;
        int coins = stars * 10;
        GameConstant.addGold(coins);
        if (stars > GameConstant.getLevelStarsNumberStatus(level))
        {
            GameConstant.setLevelStarsNumberStatus(level, stars);
        }
        MrAdManager.LevelFinish("Level" + level);
        MrAdManager.Instance.EnableCommentPanel();
        winDialog.gameObject.SetActive(true);
        winDialog.InitDialogWinLose(stars, level, coins);
    }
}
