using UnityEngine;

/// <summary>
/// A level's root: it is won once every enemy in it is dead.
/// </summary>
public class MrLevel : MonoBehaviour
{
    public bool IsSuccessLevel()
    {
        foreach (MrEnemy enemy in GetComponentsInChildren<MrEnemy>())
        {
            if (!enemy.isDead)
            {
                return false;
            }
        }
        return true;
    }
}
