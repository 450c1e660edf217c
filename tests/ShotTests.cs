/*
 * Covers the aim line, gun aiming and firing, and the rules for bullet lifetime and collision.
 * Bullets lists the bullets alive under the current level object.
 */
using UnityEngine;
using Xunit;
using static Xunit.Assert;
using static GameScene;
using static UnityEngine.Host;

public class ShotTests
{
    static MrGamePanel Panel => MrUIManager.Instance.mrGamePanel;
    static MrBullet[] Bullets() => MrGameController.Instance.currentLevelObj.GetComponentsInChildren<MrBullet>();

    [Fact]
    public void AimLineFollowsHeldPointer()
    {
        LineRenderer l = null;
        World.Scene(() =>
        {
            var c = Add<Camera>("C");
            c.tag = "MainCamera";
            c.transform.position = new Vector3(0, 0, -10);
            (l = Make("A", null, typeof(LineRenderer), typeof(AimLine)).GetComponent<LineRenderer>()).transform.position = new Vector3(1, 2);
        });
        Point(new Vector2(3, 4), true);
        Frame();
        True(l.enabled && l.startWidth == 0.02f && l.endWidth == 0.02f && l.startColor.Equals(Color.red) && l.endColor.Equals(Color.red));
        Equal(new Vector3(1, 2), l.GetPosition(0));
        Equal(new Vector3(3, 4), l.GetPosition(1));
        Point(new Vector2(3, 4), false);
        Frame();
        False(l.enabled);
    }

    [Fact]
    public void GunAimsWhileHeldAndFiresOnRelease()
    {
        World.Game();
        var g = Gun;
        Point(new Vector2(3, 0), true);
        Run(0.1f);
        // The hand's angle is the shot direction's angle plus 90: (1, 2) is 63.435°, so the hand
        // is at 153.435°. The aim line runs from the muzzle to a point 20 units along that
        // direction.
        Equal(153.435f, g.handTrans.eulerAngles.z, 2);
        Vector2 p = g.gunPointTrans.position, d = new Vector2(8.944272f, 17.888544f);
        True(g.line.enabled && g.frontSight.enabled && (Vector2)g.line.GetPosition(0) == p);
        Equal(p + d, (Vector2)g.line.GetPosition(1));
        Point(new Vector2(3, 0), false);
        Frame();
        var b = Single(Bullets());
        // Release fires one bullet from the muzzle with that 20-unit vector as its speed, dropping
        // the count from 3 to 2.
        True(b.speed == d && (Vector2)b.transform.position == p);
        Equal(2, Panel.bulletCount);
        False(g.line.enabled || g.frontSight.enabled);
    }

    [Fact]
    public void GunIgnoresUiAndNearMuzzle()
    {
        World.Game();
        var g = Gun.handTrans;
        // Pointing over UI neither turns the gun nor fires.
        OverUI = true;
        Shoot(new Vector2(3, 0));
        Equal(0, g.eulerAngles.z);
        Equal(3, Panel.bulletCount);
        OverUI = false;
        // A point just off the muzzle does not turn the hand. Slightly farther away, it turns to
        // 90°.
        Point(new Vector2(0.1f, -6), true);
        Frame();
        Equal(0, g.eulerAngles.z);
        Point(new Vector2(0.3f, -6), true);
        Frame();
        Equal(90, g.eulerAngles.z, 3);
        // With no bullets left, releasing fires nothing.
        Panel.bulletCount = 0;
        Point(Vector2.zero, false);
        Frame();
        Empty(Bullets());
        Empty(Errors);
    }

    [Fact]
    public void BulletKillsEnemyAndLeaves()
    {
        World.Game();
        // A hit kills the enemy, throws it up at 17 and removes the bullet, all within 5 s of game
        // time.
        Shoot(new Vector2(0, 3));
        True(Enemy.isDead && Enemy.bloodEffect.isPlaying);
        Equal(17, Enemy.GetComponent<Rigidbody2D>().velocity.y, 3);
        Empty(Bullets());
        True(Time.time < 5);
        Empty(Errors);
    }

    [Fact]
    public void BulletRules()
    {
        World.Game();
        MrBullet New(float x, float y, Vector2 v)
        {
            var b = Object.Instantiate(Gun.bullet, new Vector3(x, y), Quaternion.identity);
            b.speed = v;
            return b;
        }
        var last = New(0, -3, Vector2.zero);
        var hit = New(2, -3, Vector2.zero);
        last.isLastOne = true;
        // A slow bullet by the wood disables the wood's collider in its first frame. Its speed is
        // then held at the magnitude it was given, so a set velocity of 1 returns to 0.1.
        var w = New(-1.84f, 0, new Vector2(-0.1f, 0));
        Frame();
        False(Wood.GetComponent<Collider2D>().enabled);
        w.rigid.velocity = Vector2.up;
        Frame();
        Equal(0.1f, w.rigid.velocity.magnitude, 5);
        // The bullet survives 15 collisions and is destroyed on the 16th.
        for (int i = 1; i <= 16; i++)
        {
            World.Send(hit, "OnCollisionEnter2D", (Collision2D)null);
            Frame();
            Equal(i < 16, hit);
        }
        // The lose dialog waits for the last bullet, which lives more than 4.5 s and is gone by
        // 4.8 s.
        Run(4.5f);
        var lose = Panel.loseDialog.gameObject;
        True(last && !lose.activeSelf);
        Run(0.3f);
        True(!last && lose.activeSelf);
        // A bullet turned upward just below the enemy kills it within 0.03 s, and time slows to
        // 0.5 until it returns to 1 within 0.2 s.
        var bounced = New(0, 1.84f, -Vector2.up);
        Frame();
        bounced.rigid.velocity = Vector2.up;
        Run(0.03f);
        True(Enemy.isDead && Time.timeScale == 0.5f);
        Run(0.2f);
        Equal(1, Time.timeScale);
        Empty(Errors);
    }
}
