using UnityEngine;

/// <summary>
/// An enemy a bullet kills. When the last one in the level dies, the level is won.
/// </summary>
public class MrEnemy : MonoBehaviour
{
    public ParticleSystem bloodEffect;

    [HideInInspector]
    public bool isDead;

    public void Dead()
    {
        isDead = true;
        MrAudioManager.Instance.PlayDeathAudio();
        if (MrGameController.isStart && MrGameController.Instance.currentMrLevel.IsSuccessLevel())
        {
            MrUIManager.Instance.mrGamePanel.DisplayWinPanel();
        }
    }

    public void PlayBloodEffect(Rigidbody2D body)
    {
        bloodEffect.transform.position = body.transform.position;
        bloodEffect.Play();
    }
}
