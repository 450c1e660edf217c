using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays one level as the Unity host would: builds the scene, then shoots at the aim point given on
/// the command line (world x and y; by default the enemy) until the level is won or lost.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var aim = args.Length >= 2
            ? new Vector2(float.Parse(args[0], CultureInfo.InvariantCulture), float.Parse(args[1], CultureInfo.InvariantCulture))
            : new Vector2(0, 3);
        Host.Reset();
        GameScene.Launch();
        Host.Frame();
        var panel = MrUIManager.Instance.mrGamePanel;
        while (!panel.winDialog.gameObject.activeSelf && !panel.loseDialog.gameObject.activeSelf && panel.IsCanShoot())
            GameScene.Shoot(aim);
        bool won = panel.winDialog.gameObject.activeSelf;
        var enemies = MrGameController.Instance.currentLevelObj.GetComponentsInChildren<MrEnemy>();
        Console.WriteLine((won ? "won" : "lost") + ": enemies dead " + enemies.Count(e => e.isDead) + "/" + enemies.Length
            + ", dialog " + (won ? panel.winDialog.name : panel.loseDialog.gameObject.activeSelf ? panel.loseDialog.name : "none")
            + ", gold " + GameConstant.getGold());
    }
}
