/*
 * Shows a score label that is destroyed 1.5 s after Start; setPosition floats it 0.5 units up with
 * its TweenPosition.
 */
using UnityEngine;

public class ScoreText : MonoBehaviour
{
    TweenPosition moveUp;
    void Awake()
    {
    }

    void Start()
    {
        Destroy(this.gameObject, 1.5f);
    }

    public void setPosition()
    {
        moveUp = GetComponent<TweenPosition>();
        moveUp.from = transform.position;
        // Z is reset to 0, not kept from the current position.
        moveUp.to = new Vector3(transform.position.x, transform.position.y + 0.5f, 0);
        moveUp.ResetToBeginning();
        moveUp.PlayForward();
    }

    void Update()
    {
    }
}
