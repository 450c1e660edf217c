using UnityEngine;

/// <summary>
/// An enemy whose shield (ShieldShotCheck) takes the shots' damage; body and head detection are off
/// while a shot passes the shield.
/// </summary>
public class StandEnemy : MonoBehaviour
{
    public float protection;
    public Collider2D bodyDetect;
    public Collider2D headDetect;

    public void removeProtection(float damage)
    {
        protection -= damage;
        bodyDetect.enabled = false;
        headDetect.enabled = false;
    }

    public void enableBodyAndHeadDetect()
    {
        bodyDetect.enabled = true;
        headDetect.enabled = true;
    }
}
