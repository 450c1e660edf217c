/*
 * A trigger on a child of a StandEnemy: a shuriken entering passes its damage to the parent's
 * removeProtection.
 */
using UnityEngine;

public class ShieldShotCheck : MonoBehaviour {

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.tag == Tag.playerShuriken.ToString())
        {
            // Nothing happens when the parent has no StandEnemy.
            if (transform.parent.gameObject.GetComponent<StandEnemy>() != null)
            {
                transform.parent.gameObject.GetComponent<StandEnemy>().removeProtection(other.gameObject.GetComponent<PlayerShuriken>().damage);
            }
        }
    }

    /// <summary>
    /// This has no tag check, so any collider leaving re-enables body and head detection.
    /// </summary>
    void OnTriggerExit2D(Collider2D other)
    {
        if (transform.parent.gameObject.GetComponent<StandEnemy>() != null)
        {
            transform.parent.gameObject.GetComponent<StandEnemy>().enableBodyAndHeadDetect();
        }
    }
}
