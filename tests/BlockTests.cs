/*
 * Physics tests for the level's blocks, buttons and props. They step Host time over scenes built
 * with World.Scene, or over the full game from World.Game. Body and Btn make tagged moving circles
 * and button setups, and World.Send feeds hand-made collisions to a block so its response numbers
 * can be checked directly.
 */
using UnityEngine;
using Xunit;
using static Xunit.Assert;
using static GameScene;
using static UnityEngine.Host;
using B = MrButton.ButtonType;

public class BlockTests
{
    /// <summary>
    /// Makes a tagged body with Rigidbody2D and CircleCollider2D at (x, y) moving at v, used as a
    /// bullet or a ball.
    /// </summary>
    static GameObject Body(string tag, float x, float y, Vector2 v)
    {
        var g = Make(tag, null, typeof(Rigidbody2D), typeof(CircleCollider2D));
        g.tag = tag;
        g.transform.position = new Vector3(x, y);
        g.GetComponent<Rigidbody2D>().velocity = v;
        return g;
    }

    /// <summary>
    /// Puts a trigger button under a parent at (x, -3) and a Ball 1.2 below it moving up at 2, so
    /// the rising ball presses the button.
    /// </summary>
    static MrButton Btn(B t, GameObject target, float x)
    {
        var b = Add<MrButton>("Btn", Make("P").transform);
        b.transform.parent.position = new Vector3(x, -3);
        b.buttonType = t;
        b.targetObj = target;
        b.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        Body("Ball", x, -4.2f, Vector2.up * 2);
        return b;
    }

    [Fact]
    public void HiddenBlockOpensByButton()
    {
        MrBlockHide h = null;
        World.Scene(() =>
        {
            h = Block<MrBlockHide>("H", null, new Vector3(3, 3), new Vector2(1, 1));
            h.lineRenderer = h.gameObject.AddComponent<LineRenderer>();
            h.spriteRenderer = h.GetComponent<SpriteRenderer>();
            h.collider2dComponent = h.GetComponent<Collider2D>();
            h.rigid = h.GetComponent<Rigidbody2D>();
            h.TerrainLineObj = Make("T", h.transform);
            Btn(B.blockHide, h.gameObject, 0);
        });
        Frame();
        // Before the press the line is shown, the sprite, collider and terrain line are hidden,
        // and the body is kinematic; the press must flip each of these.
        False(!h.lineRenderer.enabled || h.spriteRenderer.enabled || h.collider2dComponent.enabled || h.TerrainLineObj.activeSelf || h.rigid.bodyType != RigidbodyType2D.Kinematic);
        Run(0.5f);
        True(!h.lineRenderer.enabled && h.spriteRenderer.enabled && h.collider2dComponent.enabled && h.TerrainLineObj.activeSelf && h.rigid.bodyType == RigidbodyType2D.Dynamic);
    }

    [Fact]
    public void WeightBlockPushedNormalNot()
    {
        MrBlockNormal w = null, n = null;
        World.Scene(() =>
        {
            w = Block<MrBlockNormal>("W", null, Vector3.zero, new Vector2(1, 1));
            w.blockType = MrBlockNormal.BlockType.WeightBlock;
            n = Block<MrBlockNormal>("N", null, new Vector3(0, 4), new Vector2(1, 1));
            w.force = n.force = 100;
            Body("Bullet", -1.5f, 0, new Vector2(5, 0));
            Body("Bullet", -1.5f, 4, new Vector2(5, 0));
        });
        Run(0.5f);
        // With equal force 100 and bullets at speed 5, only the weight block moves, at 2 along x.
        Equal(new Vector2(2, 0), w.GetComponent<Rigidbody2D>().velocity);
        Equal(Vector2.zero, n.GetComponent<Rigidbody2D>().velocity);
    }

    [Fact]
    public void SwingingBoardPushedByReachShare()
    {
        MrBlockRotate r = null;
        World.Scene(() =>
        {
            r = Block<MrBlockRotate>("R", null, Vector3.zero, new Vector2(2, 0.2f));
            r.transform.localScale = new Vector3(2, 1, 1);
            r.rigid = r.GetComponent<Rigidbody2D>();
            (r.hinge = r.gameObject.AddComponent<HingeJoint2D>()).connectedBody = Add<Rigidbody2D>("Pin");
            r.hinge.connectedBody.transform.position = new Vector3(-2, 0);
            r.force = 100;
            Body("Bullet", 1, 0.7f, new Vector2(0, -5));
        });
        // The bullet falling at 5 onto the board must leave it at -1.5 vertical speed, to two
        // decimals.
        Run(0.2f);
        Equal(-1.5f, r.rigid.velocity.y, 2);
        float Push(float x, string tag = "Bullet")
        {
            // Velocity is zeroed before each hand-made hit, so the reading is that hit's push
            // alone.
            r.rigid.velocity = Vector2.zero;
            World.Send(r, "OnCollisionEnter2D", new Collision2D
            {
                gameObject = new GameObject { tag = tag },
                contacts = new[] { new ContactPoint2D { point = new Vector2(x, 0), normal = Vector2.up } }
            });
            return r.rigid.velocity.y;
        }
        // With the pin at x = -2, hits at x = -1, 0 and 6 give 0.25, 1 and 2; a contact that is
        // not a bullet gives none.
        Equal(0.25f, Push(-1), 4);
        Equal(1, Push(0), 4);
        Equal(2, Push(6), 4);
        Equal(0, Push(0, "Enemy"));
    }

    [Fact]
    public void TntExplodesOnFastImpact()
    {
        World.Game();
        var t = Tnt;
        var rope = t.ropeObj = new GameObject("Rope");
        // Even with a three-second effect, the TNT is expected to last past 1 s and be destroyed
        // by 2 s, while the rope goes at once.
        t.psOjbs[0].duration = 3;
        Shoot(new Vector2(3, 0));
        True(t.psOjbs[0].isPlaying && t.tntEffectCollider.enabled && !rope);
        False(t.GetComponent<SpriteRenderer>().enabled || t.textObj.activeSelf);
        Equal(RigidbodyType2D.Static, t.GetComponent<Rigidbody2D>().bodyType);
        Run(1);
        True(t);
        Run(1);
        False(t);
        Empty(Errors);
    }

    [Fact]
    public void TntSpeedThresholdAndBlastReach()
    {
        World.Game();
        var t = Tnt;
        var t2 = Object.Instantiate(t, new Vector3(5, -1), Quaternion.identity);
        Wood.transform.position = new Vector3(3, 2);
        Frame();
        // A relative speed of 6 must not set it off and 6.01 must, so the threshold is strictly
        // above 6.
        World.Send(t, "OnCollisionEnter2D", new Collision2D { relativeVelocity = new Vector2(0, 6) });
        False(t.tntEffectCollider.enabled);
        World.Send(t, "OnCollisionEnter2D", new Collision2D { relativeVelocity = new Vector2(0, 6.01f) });
        // The blast reaches the second TNT at (5, -1) and the wood at (3, 2) one frame later.
        True(t.tntEffectCollider.enabled && !t2.tntEffectCollider.enabled);
        Frame();
        True(t2.tntEffectCollider.enabled && !Wood.GetComponent<Collider2D>().enabled);
        Empty(Errors);
    }

    [Fact]
    public void ButtonPressedOnce()
    {
        World.Game();
        var p = Add<MrPropHide>("Prop");
        (p.targetProp = new GameObject("T")).SetActive(false);
        var g = new GameObject("Glass");
        var b = Btn(B.closeGlass, g, 0);
        Btn(B.triggerTNT, Tnt.gameObject, 4);
        Btn(B.TNTHide, p.gameObject, -4);
        Btn(B.triggerTNT, Wood.gameObject, -2);
        Run(0.5f);
        True(!g.activeSelf && Tnt.tntEffectCollider.enabled && p.targetProp.activeSelf);
        // The pressed button sits at local x 0.09. A second ball must not press it again, so the
        // glass stays on.
        Equal(0.09f, b.transform.localPosition.x, 4);
        g.SetActive(true);
        Body("Ball", 0, -4.2f, Vector2.up * 2);
        Run(0.5f);
        True(g.activeSelf);
        Empty(Errors);
    }

    [Fact]
    public void PlatformTurnsAtBothEnds()
    {
        MrPhysicsAnim m = null;
        World.Scene(() => { m = Make("M", null, typeof(Rigidbody2D)).AddComponent<MrPhysicsAnim>(); m.targetPos = new Vector3(2, 0); m.speed = 1; });
        Run(1);
        // Positions are compared to one decimal: near 1 after 1 s, 1.5 after 2.5 s and 0.9 after 5
        // s, so at speed 1 it must have turned back from the target at x = 2.
        Equal(1, m.transform.position.x, 1);
        Run(1.5f);
        Equal(1.54f, m.transform.position.x, 1);
        Run(2.5f);
        Equal(0.92f, m.transform.position.x, 1);
    }

    [Fact]
    public void PropRevealedByButton()
    {
        MrPropHide p = null;
        World.Scene(() =>
        {
            p = Make("Prop", null, typeof(LineRenderer)).AddComponent<MrPropHide>();
            p.lineRenderer = p.GetComponent<LineRenderer>();
            (p.targetProp = Make("T")).SetActive(false);
            p.hideProp = Make("H");
            Btn(B.PropHide, p.gameObject, 0);
        });
        Run(0.5f);
        True(p.targetProp.activeSelf && !p.hideProp.activeSelf && !p.lineRenderer.enabled);
    }

    [Fact]
    public void WoodBreaksOnBulletHit()
    {
        World.Game();
        var w = Wood;
        var rope = w.ropeObj = new GameObject("Rope");
        var r = w.GetComponent<Rigidbody2D>();
        r.velocity = Vector2.up;
        Body("Bullet", -3, -1, Vector2.up * 5);
        Run(0.2f);
        False(w.GetComponent<Collider2D>().enabled || w.GetComponent<SpriteRenderer>().enabled || rope);
        // After the hit the wood must stop, turn kinematic and play its effect; it still exists at
        // 4.9 s and is destroyed by 5.1 s.
        True(r.bodyType == RigidbodyType2D.Kinematic && r.velocity == Vector2.zero && w.effects[0].isPlaying);
        Run(4.7f);
        True(w);
        Run(0.2f);
        False(w);
    }
}
