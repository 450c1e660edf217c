/*
 * Shows a block first as a drawn outline and later as a solid physics body, and offers two tools
 * run from the editor context menu. Start puts the block in the outline state: the line renderer
 * shows, while the sprite, collider and TerrainLineObj are off and the body is kinematic.
 * OpenBlock reverses every one of these settings. CalculatorCrossPoint builds the outline ahead of
 * time from the PolygonCollider2D paths, with one LineRenderer per path. Each corner of a path is
 * placed where its two neighbouring edges cross after both have been shifted by half the line
 * width.
 */
using UnityEngine;

public class MrBlockHide : MonoBehaviour
{
    public LineRenderer lineRenderer;
    public GameObject TerrainLineObj;
    public SpriteRenderer spriteRenderer;
    public Collider2D collider2dComponent;
    public Rigidbody2D rigid;
    public Material lineMat;
    /// <summary>
    /// When true, the edges are not shifted, so the outline runs right on the collider's edges
    /// instead of beside them.
    /// </summary>
    public bool IsMiddle;
    /// <summary>
    /// Line width of the outline; half of it is the distance each edge is moved off the collider
    /// path.
    /// </summary>
    public float colliderWidth = 0.05f;
    private PolygonCollider2D collider2d;
    private LineRenderer[] line;
    private Vector2[] collider2dPoints;
    private Vector3[] collider2dRealPoints;
    // Start is called before the first frame update
    private void Start()
    {
        TerrainLineObj.SetActive(false);
        lineRenderer.enabled = true;
        spriteRenderer.enabled = false;
        collider2dComponent.enabled = false;
        rigid.bodyType = RigidbodyType2D.Kinematic;
    }

    /// <summary>
    /// Switches from the outline state set in Start to the live state; the body turns Dynamic, so
    /// gravity and hits now move it.
    /// </summary>
    public void OpenBlock()
    {
        TerrainLineObj.SetActive(true);
        lineRenderer.enabled = false;
        spriteRenderer.enabled = true;
        collider2dComponent.enabled = true;
        rigid.bodyType = RigidbodyType2D.Dynamic;
    }
    /// <summary>
    /// 输出顶点
    /// </summary>
    [ContextMenu("网格坐标")]
    private void MeshPointCalculator()
    {
        // Run from the context menu: logs each vertex of the shared mesh to four decimals, or logs
        // a message when the object has no MeshFilter.
        if (GetComponent<MeshFilter>())
        {
            var mesh = GetComponent<MeshFilter>().sharedMesh;
            for (int i = 0; i < mesh.vertices.Length; i++)
            {
                Debug.Log(mesh.vertices[i].ToString("F4"));
            }
        }
        else
        {
            Debug.Log("No Mesh");
            return;
        }
        
    }

    /// <summary>
    /// Run from the context menu; needs a PolygonCollider2D on this object and only logs a message
    /// when there is none.
    /// </summary>
    [ContextMenu("绘制边缘直线")]
    private void CalculatorCrossPoint()
    {
        if (this.GetComponent<PolygonCollider2D>())
        {
            collider2d = GetComponent<PolygonCollider2D>();
        }
        else
        {
            Debug.Log("无碰撞器");
            return;
        }
        // One renderer per collider path: path 0 reuses the LineRenderer on this object or adds
        // one, and each further path gets a new child object at local z -0.1 with unit scale.
        line = new LineRenderer[collider2d.pathCount];
        for (int i = 0; i < collider2d.pathCount; i++)
        {
            if (i == 0)
            {
                if (GetComponent<LineRenderer>())
                {
                    line[i] = GetComponent<LineRenderer>();
                }
                else
                {
                    line[i] = gameObject.AddComponent<LineRenderer>();
                }
            }
            else
            {
                line[i] = new GameObject("MeshLine" + i, typeof(LineRenderer)).GetComponent<LineRenderer>();
                line[i].transform.parent = transform;
                line[i].transform.localPosition = Vector3.back * 0.1f;
                line[i].transform.localScale = Vector3.one;
            }
        }
        //拿到碰撞体的点

        for (int j = 0; j < collider2d.pathCount; j++)
        {
            collider2dPoints = collider2d.GetPath(j);
            double x1, y1, x2, y2;
            double k1, b1;
            double x3 = 1.0, y3 = 1.0;
            double x5, y5, x6, y6;
            double k2, b2;
            double x4 = 1.0, y4 = 1.0;
            //创建新的顶点坐标数组 第一条线的数据 邻近两条线求交点 画出新的边
            Vector3[] linePositions = new Vector3[collider2dPoints.Length];
            for (int i = 0; i < collider2dPoints.Length; i++)
            {
                //获取下一个点
                int nextID = (i + 1) < collider2dPoints.Length ? (i + 1) : 0;
                // Neighbours wrap around, so the path is closed: with 4 points, point 0 has before
                // = 3 and point 3 has next = 0.
                int beforeID = (i - 1) >= 0 ? (i - 1) : collider2dPoints.Length - 1;
                var temp = (collider2dPoints[i] - collider2dPoints[nextID]);
                // Cross with forward turns (p[i] - p[next]) = (x, y) into (y, -x), the left-hand
                // normal of the edge walked from i to next; for (0,0) to (1,0) it gives (0,1).
                var newVec = Vector3.Cross(temp, Vector3.forward);
                var normalVec = (Vector2)(newVec.normalized);
                var offsetScale = 1f;
                if (IsMiddle)
                {
                    offsetScale = 0f;
                }

                Vector2 frontPos;
                Vector2 endPos;
                // Path 0 is shifted along the normal and every other path against it. Dividing by
                // localScale cancels the object's own scale, so with width 0.05 and scale 1 each
                // edge moves 0.025.
                if (j == 0)
                {
                    frontPos = collider2dPoints[i] + offsetScale * (normalVec * colliderWidth * 0.5f) / (Vector2)transform.localScale;
                    endPos = collider2dPoints[nextID] + offsetScale * (normalVec * colliderWidth * 0.5f) / (Vector2)transform.localScale;
                }
                else
                {
                    frontPos = collider2dPoints[i] - offsetScale * (normalVec * colliderWidth * 0.5f) / (Vector2)transform.localScale;
                    endPos = collider2dPoints[nextID] - offsetScale * (normalVec * colliderWidth * 0.5f) / (Vector2)transform.localScale;
                }
                x1 = frontPos.x;
                y1 = frontPos.y;
                x2 = endPos.x;
                y2 = endPos.y;
                //假设方程为 y=kx+b  k=(y1-y2)/(x1-x2) b=(x1*y2-x2*y1)/(x1-x2)
                k1 = ((y1 - y2) / (x1 - x2));
                b1 = (x1 * y2 - x2 * y1) / (x1 - x2);
                if (x1 == x2)
                {
                    x3 = x1;
                    Debug.Log("求出该直线方程为: x = " + x1 + "原点坐标：" + frontPos + "-" + endPos);
                }
                else
                {
                    y3 = k1 * x3 + b1;
                    Debug.Log("求出该直线方程为: y = " + k1 + "x + " + b1 + "原点坐标：" + frontPos + "-" + endPos);
                }

                //往临近的前一个点画第二条线
                var temp2 = (collider2dPoints[i] - collider2dPoints[beforeID]);
                // Cross with back turns (p[i] - p[before]) = (x, y) into (-y, x), again the
                // left-hand normal of that edge walked from before to i, so both shifted edges lie
                // on the same side of the corner.
                var newVec2 = Vector3.Cross(temp2, Vector3.back);
                var normalVec2 = (Vector2)(newVec2.normalized);
                Vector2 frontPos2;
                Vector2 endPos2;
                if (j == 0)
                {
                    frontPos2 = collider2dPoints[i] + offsetScale * (normalVec2 * colliderWidth * 0.5f) / (Vector2)transform.localScale;
                    endPos2 = collider2dPoints[beforeID] + offsetScale * (normalVec2 * colliderWidth * 0.5f) / (Vector2)transform.localScale;
                }
                else
                {
                    frontPos2 = collider2dPoints[i] - offsetScale * (normalVec2 * colliderWidth * 0.5f) / (Vector2)transform.localScale;
                    endPos2 = collider2dPoints[beforeID] - offsetScale * (normalVec2 * colliderWidth * 0.5f) / (Vector2)transform.localScale;
                }
                x5 = frontPos2.x;
                y5 = frontPos2.y;
                x6 = endPos2.x;
                y6 = endPos2.y;
                k2 = ((y5 - y6) / (x5 - x6));
                b2 = (x5 * y6 - x6 * y5) / (x5 - x6);
                if (x5 == x6)
                {
                    x4 = x6;
                    Debug.Log("求出该直线方程为: x = " + x6 + "原点坐标：" + frontPos2 + "-" + endPos2);
                }
                else
                {
                    y4 = k2 * x4 + b2;
                    Debug.Log("求出该直线方程为: y = " + k2 + "x + " + b2 + "原点坐标：" + frontPos2 + "-" + endPos2);
                }
                //求解两直线的交点坐标
                double x, y;

                // If one edge is vertical, plug its x into the other line's equation. Two parallel
                // edges (a straight run through the corner) meet at the shifted corner itself.
                if (x1 == x2 && x5 != x6)
                {
                    x = x1;

                    y = k2 * x + b2;
                }
                else if (x1 != x2 && x5 == x6)
                {
                    // Example: square (0,0),(1,0),(1,1),(0,1), width 0.05, scale 1, point 0. The
                    // next edge shifts to y = 0.025 and the previous edge to the vertical line x =
                    // 0.025, so this branch gives x = 0.025 and y = 0*0.025 + 0.025 = 0.025.
                    x = x5;

                    y = k1 * x + b1;
                }
                else if (x1 == x2 || k1 == k2)
                {
                    x = x1;
                    y = y1;
                }
                else
                {
                    // General case: setting k1*x + b1 equal to k2*x + b2 gives x = (b2 - b1)/(k1 -
                    // k2).
                    x = (b2 - b1) / (k1 - k2);
                    y = k2 * x + b2;
                }


                Debug.Log("交点坐标：" + x + "----" + y);
                // Each corner is stored at z = -1 in the renderer's local space, because
                // useWorldSpace is turned off below.
                linePositions[i] = new Vector3((float)x, (float)y, -1);
            }
            //绘制颜色
            line[j].material = lineMat;
            line[j].startWidth = line[j].endWidth = colliderWidth;
            line[j].useWorldSpace = false;
            // loop joins the last corner back to the first, so the array needs no repeated closing
            // point.
            line[j].loop = true;
            line[j].textureMode = LineTextureMode.Tile;
            line[j].numCornerVertices = 3;
            line[j].positionCount = linePositions.Length;
            line[j].SetPositions(linePositions);
            Debug.Log("绘制完成ID为：" + j);
        }
    }
}
