/*
 * Breaks off a shield on a Prison_Enemy. Either a hit from a listed tag or a bomb call tells
 * prisonScript, spawns shieldPrefab debris pushed by the impact, and destroys the shield.
 */
using UnityEngine;

public class ShieldCollisionCheck : MonoBehaviour
{
    public Prison_Enemy prisonScript;
    public GameObject shieldPrefab;
    private float base_high = 2.2f;

	void OnCollisionEnter2D(Collision2D coll)
    {
        string tagstr = coll.gameObject.tag;
        if (tagstr == Tag.playerShuriken.ToString()||tagstr == "metalBox" || tagstr == "woodenBox" || tagstr == "woodenBar" || tagstr == "woodenBarWithSteel" || tagstr == "metalBall")
        {
            prisonScript.ShieldCollisionWasHit();
            GameObject debris = Instantiate(shieldPrefab);
            // The debris push is relative velocity ×30 here and bomb power ×10 in WasHitByBomb.
            debris.GetComponent<Rigidbody2D>().AddForce(coll.relativeVelocity * 30);
            debris.transform.position = transform.position;
            // Debris lifetime in seconds grows with height: at y = 1 it is 1 + 2.2 + 0.8 = 4 s.
            Destroy(debris, transform.position.y + this.base_high + 0.8f);
            Destroy(gameObject);
        }
    }

    public void WasHitByBomb(Vector2 power)
    {
        prisonScript.killedByDynamite(power);
        GameObject debris = Instantiate(shieldPrefab);
        debris.GetComponent<Rigidbody2D>().AddForce(power * 10);
        debris.transform.position = transform.position;
        Destroy(debris, transform.position.y + this.base_high + 0.8f);
        Destroy(gameObject);
    }
}
