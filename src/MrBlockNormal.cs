/*
 * Reacts to hits from objects tagged Bullet. A Normal block ignores them, while a WeightBlock is
 * pushed by force along the first contact's normal, applied at the contact point so the push can
 * also turn it.
 */
using UnityEngine;

public class MrBlockNormal : MonoBehaviour
{
    public enum BlockType
    {
        Normal,
        WeightBlock
    }

    public BlockType blockType;

    /// <summary>
    /// Multiplier on the unit contact normal; only WeightBlock uses it.
    /// </summary>
    public float force;
    public Transform anchorTrans;
    public float distance;
    

    private Rigidbody2D rigid;
    private Vector3 distanceVec;

    private void Awake()
    {
        rigid = GetComponent<Rigidbody2D>();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Bullet"))
        {
            Debug.DrawRay(collision.contacts[0].point, collision.contacts[0].normal,Color.red);

            switch (blockType)
            {
                case BlockType.Normal:
                    break;
                case BlockType.WeightBlock:
                   
                    rigid.AddForceAtPosition(collision.contacts[0].normal * force, collision.contacts[0].point);
                    break;
                default:
                    break;
            }
        }
    }
}
