/*
 * Uses DOTween to move the object linearly along local X to `to` over `interval` seconds, and
 * repeats this forever.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TweenCloudPosition : MonoBehaviour
{
 
    public float to;
    public float interval;
    // Use this for initialization
    void Start()
    {
        transform.DOLocalMoveX(to, interval).SetEase(Ease.Linear).SetLoops(-1);
    }
}
