/*
 * Pushes a hinged board when a Bullet hits it, scaling the push by how far the hit lands from the
 * hinge's connected body.
 */
using UnityEngine;

public class MrBlockRotate : MonoBehaviour
{
    public HingeJoint2D hinge;
    public Rigidbody2D rigid;
    public float widValue;
    private Vector2 connectTrans;
    public float force;
    private float percent;

    // Start is called before the first frame update
    private void Start()
    {
        // The reach is half the collider width after scale plus the distance between the two
        // centres; for example, width 2, scale 1 and centres 1 apart give 2.
        var size = GetComponent<BoxCollider2D>().size.x * transform.localScale.x;
        // Captured once here and not updated afterwards, so later hits measure from the connected
        // body's starting position.
        connectTrans = hinge.connectedBody.transform.position;
        var distance = (new Vector2(transform.position.x, transform.position.y) - new Vector2(connectTrans.x, connectTrans.y)).magnitude;
        widValue = size * 0.5f + distance;
        Debug.Log("转板长度：" + widValue+"尺寸："+size);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Bullet"))
        {
            Debug.DrawRay(collision.contacts[0].point, collision.contacts[0].normal,Color.red);
            var hitOffset = collision.contacts[0].point - connectTrans;
            var distanceValue = hitOffset.magnitude;
            // percent is the hit distance over the reach. Below 0.3 the push is halved again, from
            // 0.3 to 1 it grows with distance, and past 1 the full force applies; for example,
            // force 100 at percent 0.2 gives 10.
            percent = distanceValue / widValue;
            if (percent <= 1)
            {
                if (percent < 0.3)
                {
                    rigid.AddForce(collision.contacts[0].normal * force * percent * 0.5f);
                }
                else
                {
                    rigid.AddForce(collision.contacts[0].normal * force * percent);
                }
            }
            else
            {
                rigid.AddForce(collision.contacts[0].normal * force);
            }
            Debug.Log("受力："+ collision.contacts[0].normal * force * percent);
        }
    }
}
