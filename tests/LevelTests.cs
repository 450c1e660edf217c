/*
 * Plays level 1 end to end through GameScene's pointer helpers. The level starts with three
 * bullets, and the checks cover winning, losing on the last bullet and a level that ends only
 * once.
 */
using UnityEngine;
using Xunit;
using static Xunit.Assert;

public class LevelTests
{
    static MrGamePanel P => MrUIManager.Instance.mrGamePanel;
    /// <summary>
    /// Hit aims at level 1's enemy and Miss well away from it. The tests depend on these two
    /// points.
    /// </summary>
    static readonly Vector2 Miss = new Vector2(5, -5), Hit = new Vector2(0, 3);

    [Fact]
    public void ShotKillsEnemyAndWins()
    {
        World.Game();
        True(MrGameController.isStart);
        Contains("LevelStart Level1", TJGsa.records);
        True(MrAudioManager.Instance.bgAudio.isPlaying);
        // One shot from three leaves 2 bullets, which is the three-star, +30 "Perfect" result.
        GameScene.Shoot(Hit);
        True(GameScene.Enemy.isDead);
        Equal(2, P.bulletCount);
        True(P.winDialog.gameObject.activeSelf);
        Equal("+30", P.winDialog.getCoinsValue.text);
        Equal("Perfect", P.winDialog.titleImage.sprite.name);
        Equal(3, GameConstant.getLevelStarsNumberStatus(1));
        Empty(Host.Errors);
    }

    [Fact]
    public void LastBulletOnLostAndWonLevel()
    {
        World.Game();
        GameScene.Shoot(Miss);
        GameScene.Shoot(Miss);
        // Two misses don't end the level. The third empties the gun, logs the fail event under the
        // name shown and opens only the lose dialog.
        False(P.loseDialog.gameObject.activeSelf);
        GameScene.Shoot(Miss);
        Equal(0, P.bulletCount);
        Contains("LevelFail Level1B", TJGsa.records);
        True(P.loseDialog.gameObject.activeSelf);
        False(P.winDialog.gameObject.activeSelf);
        Empty(Host.Errors);
        // If the last bullet hits, the level is won, not failed: no fail event, one star and 10
        // gold for 0 bullets left.
        World.Game();
        GameScene.Shoot(Miss);
        GameScene.Shoot(Miss);
        GameScene.Shoot(Hit);
        True(P.winDialog.gameObject.activeSelf);
        False(P.loseDialog.gameObject.activeSelf);
        DoesNotContain("LevelFail Level1B", TJGsa.records);
        Equal(1, GameConstant.getLevelStarsNumberStatus(1));
        Equal(10, GameConstant.getGold());
        Empty(Host.Errors);
    }

    /// <summary>
    /// Presses in one frame and releases in the next, then returns without waiting for the bullet
    /// to arrive, so several shots can be in flight at once.
    /// </summary>
    static void Tap(Vector2 aim)
    {
        GameScene.Point(aim, true);
        Host.Frame();
        GameScene.Point(aim, false);
        Host.Frame();
    }

    [Fact]
    public void LevelEndsOnceAndStopsTheGun()
    {
        // All three shots leave before the first one lands. Although the enemy dies, the lose
        // dialog is the one that shows after 2 s, with no finish event, gold or stars.
        World.Game();
        Tap(Hit);
        Tap(new Vector2(0, -9));
        Tap(new Vector2(0, -9));
        Host.Run(2);
        True(GameScene.Enemy.isDead);
        True(P.loseDialog.gameObject.activeSelf);
        False(P.winDialog.gameObject.activeSelf);
        DoesNotContain("LevelFinish Level1", TJGsa.records);
        Equal(0, GameConstant.getGold());
        Equal(0, GameConstant.getLevelStarsNumberStatus(1));
        // After a level is won, another tap fires nothing: the count stays 2 and no bullet exists.
        World.Game();
        GameScene.Shoot(Hit);
        Tap(Hit);
        Equal(2, P.bulletCount);
        Empty(MrGameController.Instance.currentLevelObj.GetComponentsInChildren<MrBullet>());
        Empty(Host.Errors);
    }
}
