/*
 * Draws a LineRenderer outline along each path of this object's PolygonCollider2D and can later
 * swap props while hiding that outline. CalculatorCrossPoint, run from the component's context
 * menu, gives each path a LineRenderer. For every vertex it shifts the incoming and outgoing edges
 * sideways by half of colliderWidth and puts the line point where the two shifted edges cross.
 * ActiveProp needs no setup; it only toggles objects.
 */
using UnityEngine;

public class MrPropHide : MonoBehaviour
{

	public GameObject targetProp;
	public GameObject hideProp;

    public LineRenderer lineRenderer;
    public Material lineMat;

    public bool IsMiddle;
	private PolygonCollider2D collider2d;
	private LineRenderer[] line;
	private Vector2[] collider2dPoints;
	private Vector3[] collider2dRealPoints;
    public float colliderWidth = 0.05f;


    /// <summary>
    /// Hides the outline, shows targetProp and hides hideProp; each reference is skipped when null.
    /// </summary>
    public void ActiveProp()
    {
        if(lineRenderer != null)
        {
            lineRenderer.enabled = false;
        }
        if (targetProp != null)
        {
            targetProp.SetActive(true);
        }
        if (hideProp != null)
        {
            hideProp.SetActive(false);
        }
    }


	[ContextMenu("绘制边缘直线")]
	private void CalculatorCrossPoint ()
	{
		if (this.GetComponent<PolygonCollider2D> ()) {
			collider2d = this.GetComponent<PolygonCollider2D> ();
		} else {
			// With no PolygonCollider2D, nothing is built or drawn.
			Debug.Log ("无碰撞器");
			return;
		}

		// One renderer per collider path, filled in by the loop below.
		line = new LineRenderer[collider2d.pathCount];


		for (int j = 0; j < collider2d.pathCount; j++) {
			// Path 0 uses a LineRenderer on this object, adding one if there is none.
			if (j == 0) {
				if (this.GetComponent<LineRenderer> ()) {
					line [j] = this.GetComponent<LineRenderer> ();
				} else {
					line [j] = this.gameObject.AddComponent<LineRenderer> ();

				}
			} else {
				// Other paths get new child objects, so each run adds another set of them.
				line [j] = new GameObject ("MeshLine" + j, typeof(LineRenderer)).GetComponent<LineRenderer> ();
				line [j].transform.parent = this.transform;
				line [j].transform.localPosition = Vector3.back * 0.1f;
				line [j].transform.localScale = Vector3.one;
			}

		}

		for (int j = 0; j < collider2d.pathCount; j++) {
			collider2dPoints = collider2d.GetPath (j);
            double k1, b1, k2, b2;
            double y3 = 1;
            double x3 = 1;
            double y4 = 1;
            double x4 = 1;
            Vector3[] linePositions = new Vector3[collider2dPoints.Length];
            for (int i = 0; i < collider2dPoints.Length; i++) {
				// The indices wrap, so the polygon closes: with 4 points, vertex 3 pairs with next
				// 0, and vertex 0 pairs with previous 3.
				int index = i + 1 < collider2dPoints.Length ? i + 1 : 0;
                int index2 = i - 1 >= 0 ? i - 1 : (collider2dPoints.Length - 1);
                Vector2 vec2 = this.collider2dPoints [i] - this.collider2dPoints [index];
				// For a 2D vector (x,y), crossing with forward gives (y,−x), a perpendicular to
				// the edge.
				Vector3 zz = Vector3.Cross (vec2, Vector3.forward);
				Vector2 v1 = zz.normalized;


                Vector2 pointA;
                Vector2 pointB;


                // IsMiddle sets the shift to zero, so the line runs on the path itself.
                float offsetScale = 1;
                if(IsMiddle)
                {
                    offsetScale = 0;
                }

                // Path 0 shifts to one side and the other paths to the opposite side.
                if (j == 0) {
                    // The offset is divided by localScale per axis so the shift is the same in
                    // scaled units on both axes.
                    pointA = collider2dPoints[i] + offsetScale * (v1 * colliderWidth * 0.5f) / (Vector2)this.transform.localScale;
                    pointB = collider2dPoints[index] + offsetScale * (v1 * colliderWidth * 0.5f) / (Vector2)this.transform.localScale;
                } else {
                    pointA = collider2dPoints[i] - offsetScale * (v1 * colliderWidth * 0.5f) / (Vector2)this.transform.localScale;
                    pointB = collider2dPoints[index] - offsetScale * (v1 * colliderWidth * 0.5f) / (Vector2)this.transform.localScale;
                }

				double a = pointA.x;
				double b = pointA.y; 
				double c = pointB.x;				
				double d = pointB.y;
				// A vertical edge (a == c) divides by zero here; the branches below do not use k1
				// or b1 in that case.
				k1 = (b - d) / (a - c);
				b1 = (a * d - c * b) / (a - c);
                if(a == c)
                {
                    x3 = a;
                    Debug.Log("求出该直线方程为: x = " + a + "原点坐标：" + pointA + "-" + pointB);
                }
                else
                {
                    y3 = k1 * x3 + b1;
                    Debug.Log("求出该直线方程为: y = " + k1 + "x + " + b1 + "原点坐标：" + pointA + "-" + pointB);
                }
              

             
                Vector2 vec2_2 = this.collider2dPoints[i] - this.collider2dPoints[index2];
                // vec2_2 points the other way along its edge than vec2 does, so crossing with back
                // instead of forward keeps both normals on the same side.
                Vector3 zz_2 = Vector3.Cross(vec2_2, Vector3.back);
                Vector2 v2 = zz_2.normalized;
                Vector2 pointA_2;
                Vector2 pointB_2;
                if (j == 0) {
                    pointA_2 = collider2dPoints[i] + offsetScale * (v2 * colliderWidth * 0.5f) / (Vector2)this.transform.localScale;
                    pointB_2 = collider2dPoints[index2] + offsetScale * (v2 * colliderWidth * 0.5f) / (Vector2)this.transform.localScale;
                }

                else
                {
                    pointA_2 = collider2dPoints[i] - offsetScale * (v2 * colliderWidth * 0.5f) / (Vector2)this.transform.localScale;
                    pointB_2 = collider2dPoints[index2] - offsetScale * (v2 * colliderWidth * 0.5f) / (Vector2)this.transform.localScale;
                }
                

                double x_1 = pointA_2.x;
                double y_1 = pointA_2.y;
                double x_2 = pointB_2.x;
                double y_2 = pointB_2.y;
                k2 = (y_1 - y_2) / (x_1 - x_2);
                b2 = (x_1 * y_2 - x_2 * y_1) / (x_1 - x_2);
                if(x_1 == x_2)
                {
                    x4 = x_2;
                    Debug.Log("求出该直线方程为: x = " + x_2 + "原点坐标：" + pointA_2 + "-" + pointB_2);
                }
                else
                {
                    y4 = k2 * x4 + b2;
                    Debug.Log("求出该直线方程为: y = " + k2 + "x + " + b2 + "原点坐标：" + pointA_2 + "-" + pointB_2);
                }
             
                double final_x, final_y;
                
                // Example with a shift of 0.025: edge (0,1)→(0,0) becomes x = 0.025, edge
                // (0,0)→(1,0) becomes y = 0.025, and the second branch gives the corner (0.025,
                // 0.025).
                if (a == c && x_1 != x_2) {
                    final_x = a;
                    final_y = k2 * final_x + b2;
                }
                else if (a != c && x_1 == x_2)
                {
                    final_x = x_1;
                    final_y = k1 * final_x + b1;
                }
                else if (a == c || k1 == k2) {
                    // Parallel edges (a straight run through the corner) meet at the shifted corner itself.
                    final_x = a;
                    final_y = b;
                }
                else {
                    // Crossing of y = k1·x + b1 and y = k2·x + b2 is x = (b2 − b1) / (k1 − k2).
                    final_x = (b2 - b1) / (k1 - k2);
                    final_y = k2 * final_x + b2;
                }
                Debug.Log("交点坐标：" + final_x + "----" + final_y); 
                // All points get z = −1.
                linePositions[i] = new Vector3((float)final_x, (float)final_y, -1);
            }

            line[j].material = lineMat;
            line [j].startWidth = line [j].endWidth = colliderWidth;
            // Local space matches the collider's local path points, and loop joins the last point
            // to the first.
            line [j].useWorldSpace = false;
			line [j].loop = true;
			line [j].textureMode = LineTextureMode.Tile;
			line [j].numCornerVertices = 3;
			line [j].positionCount = linePositions.Length;
			line [j].SetPositions (linePositions);

			Debug.Log ("绘制完成ID为：" + j);
		}
	}
}
