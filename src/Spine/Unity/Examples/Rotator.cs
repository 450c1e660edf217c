/*
 * Spins the object each frame about direction, at speed×100 degrees per second.
 */
using UnityEngine;

namespace Spine.Unity.Examples
{
    public class Rotator : MonoBehaviour
    {
        public Vector3 direction = new Vector3(0f, 0f, 1f);
        public float speed = 10f;

        void Update()
        {
            // Scaling by deltaTime keeps the spin rate the same at any frame rate; speed 10 gives
            // 1000°/s.
            transform.Rotate(direction * (speed * Time.deltaTime * 100));
        }
    }
}
