using UnityEngine;

public class PlayerShuriken : MonoBehaviour
{
    public float damage;
}
