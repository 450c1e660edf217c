// Stand-in for the UI kit's TweenPosition component: moves transform.localPosition from 'from'
// to 'to' over 'duration' seconds once PlayForward is called.
using UnityEngine;

public class TweenPosition : MonoBehaviour
{
    public Vector3 from;
    public Vector3 to;
    public float duration = 1f;

    float progress;   // 0 at 'from', 1 at 'to'
    bool playing;

    // Back to the start.
    public void ResetToBeginning()
    {
        progress = 0f;
        transform.localPosition = from;
    }

    public void PlayForward()
    {
        playing = true;
    }

    private void Update()
    {
        if (!playing) return;
        progress = duration > 0f ? progress + Time.deltaTime / duration : 1f;
        if (progress >= 1f)
        {
            progress = 1f;
            playing = false;
        }
        transform.localPosition = from + (to - from) * progress;
    }
}
