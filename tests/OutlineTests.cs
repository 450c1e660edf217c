/*
 * Checks the two hide scripts, which draw a PolygonCollider2D's paths as LineRenderer outlines.
 * Poly builds the collider with the given paths and uniform scale, adds the script, and sets its
 * IsMiddle field by reflection. Corners compares one line's points, which always sit at z -1.
 */
using System;
using UnityEngine;
using Xunit;
using static Xunit.Assert;

public class OutlineTests
{
    static Component Poly(Type t, float scale, bool middle, params Vector2[][] paths)
    {
        var c = GameScene.Add<PolygonCollider2D>("P");
        c.pathCount = paths.Length;
        for (int i = 0; i < paths.Length; i++) c.SetPath(i, paths[i]);
        c.transform.localScale = new Vector3(scale, scale, 1);
        var s = c.gameObject.AddComponent(t);
        // Both script types have a field with this name, so reflection sets it without a shared
        // type.
        t.GetField("IsMiddle").SetValue(s, middle);
        return s;
    }

    static void Corners(Component s, int line, Vector2[] want)
    {
        var l = s.GetComponentsInChildren<LineRenderer>()[line];
        Equal(want.Length, l.positionCount);
        for (int i = 0; i < want.Length; i++) Equal(new Vector3(want[i].x, want[i].y, -1), l.GetPosition(i));
    }

    [Fact]
    public void ToolDrawsOutlinesAndLogsMesh()
    {
        Component h = null, p = null;
        World.Scene(() =>
        {
            var sq = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
            h = Poly(typeof(MrBlockHide), 1, false, sq);
            p = Poly(typeof(MrPropHide), 1, false, sq);
            h.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(1, 2, 3) } };
        });
        // The mesh tool logs each vertex with four decimals.
        World.Send(h, "MeshPointCalculator");
        Contains("(1.0000, 2.0000, 3.0000)", Host.Log);
        foreach (var s in new[] { h, p })
        {
            // For a unit square, the line is looped, in local space and 0.05 wide, and the corner
            // at (0, 0) moves inward by half the width, to (0.025, 0.025).
            World.Send(s, "CalculatorCrossPoint");
            var l = s.GetComponent<LineRenderer>();
            True(l.loop && !l.useWorldSpace && l.startWidth == 0.05f && l.positionCount == 4);
            Equal(new Vector3(0.025f, 0.025f, -1), l.GetPosition(0));
            }
    }

    [Theory]
    [InlineData(typeof(MrBlockHide))]
    [InlineData(typeof(MrPropHide))]
    public void CornersShiftByHalfWidth(Type t)
    {
        Component a = null, m = null, h = null;
        World.Scene(() =>
        {
            // The inset is half the width in world units, divided by scale: 0.025 / 2 = 0.0125.
            // IsMiddle keeps the corners on the path. With two paths, diamond tips move in by
            // 0.025·√2, while the inner square moves outward by 0.025.
            a = Poly(t, 2, false, Sq(0, 1));
            m = Poly(t, 2, true, Sq(0, 1));
            h = Poly(t, 1, false, D(2), Sq(-0.5f, 0.5f));
        });
        foreach (var s in new[] { a, m, h }) World.Send(s, "CalculatorCrossPoint");
        Corners(a, 0, Sq(0.0125f, 0.9875f));
        Corners(m, 0, Sq(0, 1));
        Corners(h, 0, D(2 - 0.025f * MathF.Sqrt(2)));
        Corners(h, 1, Sq(-0.525f, 0.525f));
        // The second path's line goes on a child placed 0.1 in front.
        Equal(new Vector3(0, 0, -0.1f), h.transform.GetChild(0).localPosition);
        Vector2[] Sq(float u, float v) => new[] { new Vector2(u, u), new Vector2(v, u), new Vector2(v, v), new Vector2(u, v) };
        Vector2[] D(float d) => new[] { new Vector2(d, 0), new Vector2(0, d), new Vector2(-d, 0), new Vector2(0, -d) };
    }
}
