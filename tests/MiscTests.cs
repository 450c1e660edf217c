/*
 * Checks single scripts in small scenes that World.Scene builds, which sets fields before Awake as
 * a scene load does. Host.Run and Frame advance time, Find and Make come from GameScene, and Body
 * makes tagged moving circles for scripts to collide with.
 */
using UnityEngine;
using Xunit;
using static Xunit.Assert;
using static GameScene;
using static UnityEngine.Host;

public class MiscTests
{

    /// <summary>
    /// A tagged dynamic circle placed at (x, y) and moving horizontally at vx, used as a
    /// projectile.
    /// </summary>
    static GameObject Body(string tag, float x, float y, float vx)
    {
        var g = Make(tag, null, typeof(Rigidbody2D), typeof(CircleCollider2D));
        g.tag = tag;
        g.transform.position = new Vector3(x, y);
        g.GetComponent<Rigidbody2D>().velocity = new Vector2(vx, 0);
        return g;
    }

    [Fact]
    public void JointAnchorLogged()
    {
        // The hinge's connected anchor is logged in the first frame, with one decimal per
        // component.
        World.Scene(() => (Add<MrJointAnchor>("J").hinge = Add<HingeJoint2D>("H")).connectedAnchor = new Vector2(1.5f, -2));
        Frame();
        Contains("(1.5, -2.0)", Log);
    }

    [Fact]
    public void ExplosionWearOffAndUplift()
    {
        Rigidbody2D b = null;
        World.Scene(() => b = Add<Rigidbody2D>("B"));
        // Velocity is reset before each explosion of force 100, so every result stands alone.
        // Without the upward value, speed falls off with 1 − distance/radius: 0.5 gives 1 along
        // (0.6, 0.8), 0.75 gives 1.5, and distance equal to radius gives 0. The upward overload
        // gives the other values shown.
        Vector2 V(float x, float y, float r, float up = -1)
        {
            b.velocity = Vector2.zero;
            if (up < 0) b.AddExplosionForce(100, new Vector3(x, y), r);
            else b.AddExplosionForce(100, new Vector3(x, y), r, up);
            return b.velocity;
        }
        Equal(new Vector2(0.6f, 0.8f), V(-3, -4, 10));
        Equal(Vector2.zero, V(0, -5, 5));
        Equal(new Vector2(0, 1.5f), V(0, -1, 4));
        Equal(new Vector2(0, 2), V(0, -5, 5, 0));
        Equal(new Vector2(0, 2.5f), V(0, -1, 4, 2));
        Equal(new Vector2(0, 1.5f), V(0, -1, 4, 4));
    }

    [Fact]
    public void ScoreTextRisesAndExpires()
    {
        ScoreText s = null;
        // After 1.1 s the text has risen 0.5 and its z is 0. It still exists at 1.4 s and is
        // destroyed by 1.6 s.
        World.Scene(() => (s = Make("S", null, typeof(TweenPosition)).AddComponent<ScoreText>()).transform.position = new Vector3(1, 2, 3));
        s.setPosition();
        Run(1.1f);
        Equal(new Vector3(1, 2.5f, 0), s.transform.localPosition);
        Run(0.3f);
        True(s);
        Run(0.2f);
        False(s);
    }

    [Fact]
    public void ShieldBrokenByListedTagOrBomb()
    {
        ShieldCollisionCheck s = null, s2 = null;
        World.Scene(() =>
        {
            // Shields at heights 1 and 5 are separate, so only the lower one is in the path of the
            // two bodies.
            s = Shield(1);
            s2 = Shield(5);
            Body("Rock", 1.1f, 1, -5);
            Body("metalBox", -1.5f, 1, 5);
        });
        Run(0.05f);
        True(s && s.prisonScript.hasShield);
        Run(0.15f);
        // The lower shield is destroyed within 0.2 s and its enemy loses protection. Its debris
        // moves at (3, 0) at height 1 and disappears about four seconds later.
        False(s || s.prisonScript.hasShield);
        var d = Find("D1(Clone)")[0];
        Equal(new Vector2(3, 0), d.GetComponent<Rigidbody2D>().velocity);
        Equal(1, d.transform.position.y);
        Run(3.7f);
        True(d);
        Run(0.3f);
        False(d);
        var e = s2.prisonScript;
        // A bomb breaks the shield, kills the enemy and sets the enemy body to (0, 1) and the
        // debris to (0, 10).
        s2.WasHitByBomb(new Vector2(0, 50));
        Frame();
        True(e.isDead && !e.hasShield && !s2);
        Equal(new Vector2(0, 1), e.body.velocity);
        Equal(new Vector2(0, 10), Find("D5(Clone)")[0].GetComponent<Rigidbody2D>().velocity);
        // Each debris prefab is named after its shield's height, so Find can tell the two clones
        // apart.
        ShieldCollisionCheck Shield(float y)
        {
            var c = Make("S", null, typeof(BoxCollider2D)).AddComponent<ShieldCollisionCheck>();
            c.transform.position = new Vector3(0, y);
            c.prisonScript = Add<Prison_Enemy>("E");
            c.prisonScript.body = Add<Rigidbody2D>("B");
            Prefab(c.shieldPrefab = Make("D" + y, null, typeof(Rigidbody2D)));
            return c;
        }
    }

    [Fact]
    public void ShieldShotLowersProtection()
    {
        StandEnemy e = null;
        World.Scene(() =>
        {
            e = Make("E", null, typeof(BoxCollider2D), typeof(CircleCollider2D)).AddComponent<StandEnemy>();
            e.bodyDetect = e.GetComponent<BoxCollider2D>();
            e.headDetect = e.GetComponent<CircleCollider2D>();
            // The shield is a trigger child of the enemy. The shuriken reaches it first and the
            // rock about 0.5 s later, and both carry damage 3.
            Make("S", e.transform, typeof(ShieldShotCheck)).AddComponent<BoxCollider2D>().isTrigger = true;
            foreach (var g in new[] { Body("playerShuriken", -1.2f, 0, 5), Body("Rock", -4, 0, 5) })
                g.AddComponent<PlayerShuriken>().damage = 3;
        });
        Run(0.2f);
        // Only the shuriken lowers protection. It stays -3 after the rock has passed. The hit
        // detectors are off at first and on again by 0.8 s.
        Equal(-3, e.protection);
        False(e.bodyDetect.enabled || e.headDetect.enabled);
        Run(0.6f);
        Equal(-3, e.protection);
        True(e.bodyDetect.enabled && e.headDetect.enabled);
    }

    [Fact]
    public void RotatorTurns()
    {
        Spine.Unity.Examples.Rotator r = null;
        // A speed of 2 for 0.5 s turns 100 degrees, which is 100 degrees per unit of speed per
        // second.
        World.Scene(() => (r = Add<Spine.Unity.Examples.Rotator>("R")).speed = 2);
        Run(0.5f);
        Equal(100, r.transform.localEulerAngles.z, 2);
    }

    [Fact]
    public void CloudsLoopLocalX()
    {
        TweenCloudPosition c = null;
        // The cloud runs from 0 to 4 in 2 s and then starts over, so x is 2 at 1 s and 1 at 2.5 s.
        World.Scene(() => { c = Add<TweenCloudPosition>("C"); c.to = 4; c.interval = 2; });
        Run(1);
        Equal(2, c.transform.localPosition.x, 1);
        Run(1.5f);
        Equal(1, c.transform.localPosition.x, 1);
    }
}
