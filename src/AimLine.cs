using UnityEngine;
/// <summary>
/// 锚点指示线
/// </summary>
public class AimLine : MonoBehaviour {
    LineRenderer line;
    Vector3 touchPos;

    void Start() {
        line = GetComponent<LineRenderer>(); //获取LineRenderer组件
        line.startColor = Color.red; //颜色红
        line.endColor = Color.red; //末尾颜色红，没有渐变
        line.startWidth = 0.02f; //起点宽度
        line.endWidth = 0.02f; //尾部宽度
    }

    /// <summary>
    /// 从枪到手指
    /// </summary>
    void LateUpdate() {
        // Button 0 also tracks the first touch, so the line shows while the finger is down.
        if (Input.GetMouseButton(0))
        {
            line.enabled = true; //真时显示线条
            // The pointer's point is put at this object's depth.
            touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            touchPos.z = transform.position.z;
            line.SetPosition(0, transform.position); //设置端点0位置为自身位置
            line.SetPosition(1, touchPos); //设置端点1位置为手指位置
        }
        else {
            line.enabled = false; //另外都是假。不显示
        }
    }

}
