/*
 * Holds empty Start and Update methods and does nothing at runtime.
 */
using UnityEngine;

public class MrBlockIron : MonoBehaviour
{
    private void Start()
    {
        
    }

    private void Update()
    {
        
    }
}
