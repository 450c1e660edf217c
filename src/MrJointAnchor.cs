using UnityEngine;

/// <summary>
/// Logs the hinge's connected anchor at start.
/// </summary>
public class MrJointAnchor : MonoBehaviour
{
    public Transform JointRoot;
    public Rigidbody2D rigid;
    public HingeJoint2D hinge;

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log(hinge.connectedAnchor);
    }
}
