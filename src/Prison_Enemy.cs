using UnityEngine;

/// <summary>
/// An enemy behind a shield (ShieldCollisionCheck).
/// </summary>
public class Prison_Enemy : MonoBehaviour
{
    public Rigidbody2D body;
    public bool hasShield = true;
    public bool isDead;

    public void ShieldCollisionWasHit()
    {
        hasShield = false;
    }

    public void killedByDynamite(Vector2 power)
    {
        hasShield = false;
        isDead = true;
        body.AddForce(power);
    }
}
