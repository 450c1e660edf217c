/*
 * Explosive block that goes off when struck hard, when OnTriggerEnter2D meets an object whose name
 * contains TNT, or when TNTBOMB is called directly, as MrButton does. Start adds an MrTntTrigger
 * to the blast collider and disables that collider. On explosion the block's own collider, sprite
 * and text turn off, the blast collider turns on, and the object is destroyed once the first
 * particle system's duration has passed. OnTriggerEnter2D also calls WoodBomo on objects whose
 * names contain Wood.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MrBlockTNT : MonoBehaviour
{
    public Collider2D tntEffectCollider;
    public GameObject textObj;
    public GameObject ropeObj;
    public ParticleSystem[] psOjbs;

    private Rigidbody2D rigid;
    private Collider2D collid;
    private SpriteRenderer spriteRenderer;
    private float force;

    private float relativeSpeed;

    // Start is called before the first frame update
    private void Start()
    {
        rigid = GetComponent<Rigidbody2D>();
        collid = GetComponent<Collider2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        tntEffectCollider.gameObject.AddComponent<MrTntTrigger>();

        tntEffectCollider.enabled = false;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        relativeSpeed = collision.relativeVelocity.magnitude;
        force = 0.5f * rigid.mass * relativeSpeed * relativeSpeed;
        // Only a relative impact speed above 6 sets it off: 7 explodes, exactly 6 does not.
        if (relativeSpeed > 6)
        {
            Debug.Log("爆炸速度：" + relativeSpeed);
            TNTBOMB();
        }
    }

    public void TNTBOMB()
    {
        // An exploded block has its sprite hidden; it goes off only once.
        if (!spriteRenderer.enabled)
        {
            return;
        }
        MrAudioManager.Instance.PlayerPlayAudio(MrAudioManager.clip_bomb);

        // Every particle system in psOjbs is started; the list needs at least one entry, because
        // the destroy delay below reads the first one's duration.
        for (int i = 0; i < psOjbs.Length; i++)
        {
            psOjbs[i].Play();
        }
        if (ropeObj != null)
        {
            Destroy(ropeObj);
        }

        collid.enabled = false;
        tntEffectCollider.enabled = true;

        spriteRenderer.enabled = false;
        textObj.SetActive(false);
        // Static keeps the hidden block fixed in place while the particles play out.
        rigid.bodyType = RigidbodyType2D.Static;
        Destroy(gameObject, psOjbs[0].duration);
    }

    private IEnumerator TntEffectRevert()
    {
        yield return new WaitForSeconds(Time.deltaTime);
        tntEffectCollider.enabled = false;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.name.Contains("TNT"))
        {
            TNTBOMB();
        }
        if (collision.name.Contains("Wood"))
        {
            // SendMessage calls WoodBomo on every component of that object that defines it.
            collision.gameObject.SendMessage("WoodBomo");
        }
    }
}
