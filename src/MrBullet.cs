/*
 * Moves a bullet at constant speed, bouncing off colliders, and applies its effects to whatever it
 * is about to hit. Start sets the velocity from speed and schedules destruction after 5 seconds.
 * Each FixedUpdate restores the speed and casts the body ahead along its velocity. It kills any
 * live MrEnemy found up the hit's hierarchy during a brief slow-motion, and calls WoodBomo on Wood
 * hits. The bullet is also removed when it leaves the camera's view plus a margin, or after more
 * than 15 collisions. When the bullet marked last is destroyed while the level is running and not
 * won, a level failure is reported and the skip panel appears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MrBullet : MonoBehaviour
{
    public Vector2 speed;
    public Rigidbody2D rigid;
    public Collider2D collid;

    private float speedValue;
    protected ContactFilter2D contactFilter2D;
    protected RaycastHit2D hit;
    protected RaycastHit2D[] raycastHit2D = new RaycastHit2D[5];
    protected List<RaycastHit2D> hitBufferList = new List<RaycastHit2D>(5);
    private int collidTimes;
    private bool isTimeScale;

    [HideInInspector]
    public bool isLastOne;

    private void Start()
    {
        rigid.velocity = speed;
        speedValue = speed.magnitude;

        //自动销毁
        Destroy(gameObject,5f);
    }
    private Vector3 viewPos;

    private int count;
    private void FixedUpdate()
    {
        // Re-normalising each physics step holds the speed at its starting magnitude, so
        // collisions change only the direction.
        rigid.velocity = rigid.velocity.normalized * speedValue;
        

        // Check potential collisions along the current direction, which changes with each bounce
        count = rigid.Cast(rigid.velocity, contactFilter2D, raycastHit2D, 0.02f);
        
        // The cast sweeps the body's colliders 0.02 units along the velocity using
        // contactFilter2D; up to 5 hits fit the buffer, and count is how many were stored.
        if (count > 0)
        {
            hitBufferList.Clear();
            for (int i = 0; i < count; i++)
            {
                hitBufferList.Add(raycastHit2D[i]);
            }

            for (int i = 0; i < hitBufferList.Count; i++)
            {
                if (hitBufferList[i].collider.gameObject.CompareTag("Enemy"))
                {
                    MrEnemy mrEnemy = null;
                    // The search starts at the hit rigidbody's transform and walks up the parents
                    // until one has MrEnemy, logging a message and giving up at the root.
                    Transform transform = hitBufferList[i].rigidbody.transform;

                    while (mrEnemy == null)
                        if (transform.GetComponent<MrEnemy>())
                        {
                            mrEnemy = transform.GetComponent<MrEnemy>();
                            break;
                        }
                        else
                        {
                            if (transform.parent)
                                transform = transform.parent;
                            else
                            {
                                Debug.Log("Error: 没有找到MrEnemy");
                                break;
                            }
                        }


                    if (mrEnemy != null)
                        if (mrEnemy.isDead == false)
                        {
                            // Dead is called only on an enemy not already dead, so each enemy is
                            // killed once; time runs at half speed until RevertTimeScale restores
                            // it.
                            Time.timeScale = 0.5f;
                            isTimeScale = true;
                            StartCoroutine(RevertTimeScale());

                            mrEnemy.Dead();

                            // The hit body takes 85% of the bullet's velocity, so it is flung
                            // along the shot.
                            hitBufferList[i].rigidbody.velocity = rigid.velocity * 0.85f;

                            mrEnemy.PlayBloodEffect(hitBufferList[i].rigidbody);
                        }
                }

                if (hitBufferList[i].collider.name.Contains("Wood"))
                {
                    Debug.Log("Wood");
                    if (hitBufferList[i].collider.GetComponent<MrWood>())
                    {
                        hitBufferList[i].collider.GetComponent<MrWood>().WoodBomo();
                    }
                }
                    
            }

        }

        // Viewport coordinates run from 0 to 1 across the main camera's view; going past a 0.1
        // margin on any side destroys the bullet.
        viewPos = Camera.main.WorldToViewportPoint(transform.position);
        if (viewPos.x > 1.1f || viewPos.x < -0.1 || viewPos.y > 1.1f || viewPos.y < -0.1f)
        {
            Destroy(gameObject);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        MrAudioManager.Instance.PlayerPlayAudio(MrAudioManager.clip_bounce);

        collidTimes++;
        // Every collision plays the bounce sound, and the 16th collision destroys the bullet.
        if (collidTimes > 15)
        {
            Destroy(gameObject);
        }
    }

    private IEnumerator RevertTimeScale()
    {
        // WaitForSeconds uses scaled time, so at scale 0.5 this 0.05 s wait lasts about 0.1 s of
        // real time.
        yield return new WaitForSeconds(0.05f);
        Time.timeScale = 1;
        isTimeScale = false;
    }

    private void OnDestroy()
    {
        // This counts as a failed level only for the bullet marked isLastOne, and only while the
        // game is started and the current level is not yet won.
        if (isLastOne && !MrGameController.Instance.currentMrLevel.IsSuccessLevel() && MrGameController.isStart)
        {
            //子弹发射完毕上传打点数据
            MrAdManager.LevelFail("Level" + MrGameController.currentLevelId + "B");
            MrUIManager.Instance.mrGamePanel.DisplaySkipPanel();
        }
        // Destroying the bullet stops its coroutine, so any slow-motion it started is undone here
        // instead.
        if (isTimeScale)
        {
            Time.timeScale = 1;
        }
    }
}
