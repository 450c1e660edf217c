/*
 * Sets up a destructible wood piece. Awake loads a particle effect from Resources as a child and
 * stores its duration. A collision with a Bullet-tagged object calls WoodBomo, which hides and
 * freezes the piece, plays the effect, removes ropeObj and destroys itself once the effect is
 * done.
 */
using UnityEngine;
public class MrWood : MonoBehaviour {

    public ParticleSystem[] effects;
    public GameObject ropeObj;
    private Collider2D collid;
    private Rigidbody2D rigid;
    private SpriteRenderer spriteRenderer;
    float time;

    // Use this for initialization
    void Awake () {
        collid = GetComponent<Collider2D>();
        rigid = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();

        // Replaces any effects set in the inspector with this single spawned effect.
        effects = new ParticleSystem[1];

        ParticleSystem boom = Instantiate<GameObject>(Resources.Load("Effect/DestroyPs") as GameObject, transform).GetComponent<ParticleSystem>();

        effects[0] = boom;

        time = effects[0].main.duration;
    }
	
	void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Bullet"))
        {
            WoodBomo();
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log(collision.name);
    }

    public void WoodBomo()
    {
        this.collid.enabled = false;

        this.rigid.velocity = Vector2.zero;
        // Kinematic with zero velocity stops the piece moving while the effect plays.
        this.rigid.bodyType = RigidbodyType2D.Kinematic;

        this.spriteRenderer.enabled = false;

        for (int i = 0; i < effects.Length; i++)
        {
            effects[i].Play();
        }

        if (ropeObj != null)
        {
            Destroy(ropeObj);
        }

        Destroy(this.gameObject, time);
    }
}
