using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A win star: it appears large and shrinks into place, the i-th after i × 0.5 s.
/// </summary>
public class TurnSmall : MonoBehaviour
{
    public void Init(int index)
    {
        Image image = GetComponent<Image>();
        image.enabled = false;
        transform.localScale = Vector3.one * 2f;
        transform.DOScale(1f, 0.5f).SetDelay(index * 0.5f).SetUpdate(isIndependentUpdate: true).OnStart(() =>
        {
            image.enabled = true;
        });
    }
}
