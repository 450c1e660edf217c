/*
 * Moves a rigidbody back and forth between its starting position and targetPos at a steady speed.
 * Each physics step moves the body by speed*fixedDeltaTime along targetDir with MovePosition. The
 * direction flips once the body is farther than the path length from either end.
 */
using UnityEngine;

/// <summary>
/// 物理运动组件 在移动的block方块上挂载了之后使用刚体控制可以更好的模拟推动功能
/// </summary>
public class MrPhysicsAnim : MonoBehaviour
{
    public Rigidbody2D myRigidbody;
    /// <summary>
    /// 终点位置
    /// </summary>
    public Vector3 targetPos;
    private Vector3 startPos;

    /// <summary>
    /// 速度
    /// </summary>
    public float speed;

    private Vector2 pos;
    private Vector3 targetDir;
    /// <summary>
    /// 目标距离
    /// </summary>
    private float moveLength;
    private float targetFirstDelta;
    private float targetEndDelta;
    private bool isArriveEnd;//是否包含终点
    private bool isArriveFirst;//是否包含开始点

    // Start is called before the first frame update
    private void Start()
    {
        startPos = transform.position;
        targetDir = (targetPos - startPos).normalized;
        moveLength = (targetPos - startPos).magnitude;
        Debug.Log("距离：" + moveLength+"初始："+ startPos.y+"终点：" + targetPos);
        // A Rigidbody2D on this object replaces the assigned myRigidbody; without one, the
        // assigned field is used.
        if (GetComponent<Rigidbody2D>())
        {
            myRigidbody = GetComponent<Rigidbody2D>();
        }
    }

    private void FixedUpdate()
    {
        // Passing one end makes the distance to the other end exceed moveLength; for example, with
        // ends 4 apart, reaching 4.1 from the start triggers the flip.
        targetFirstDelta = (startPos - transform.position).magnitude;
        targetEndDelta = (targetPos - transform.position).magnitude;
        //到达目标点
        if (targetFirstDelta > moveLength && !isArriveEnd)
        {
            //如果超过了运动的长度 就重新反向
            targetDir *= -1;
            // The two flags alternate, so each end flips the direction only once per pass, and the
            // body does not keep flipping while it is still past that end.
            isArriveEnd = true;
            isArriveFirst = false;
        }
        if (targetEndDelta > moveLength && !isArriveFirst)
        {
            targetDir *= -1;
            isArriveFirst = true;
            isArriveEnd = false;
        }
        // Speed is in units per second; with speed 2 and the default 0.02 s step, each move is
        // 0.04 units.
        pos = transform.position + targetDir * speed * Time.fixedDeltaTime;
        myRigidbody.MovePosition(pos);
    }
}
