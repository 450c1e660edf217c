/*
 * Adds 2D explosion pushes that point away from explosionPosition and weaken linearly with
 * distance.
 */
using UnityEngine;

/// <summary>
/// Rigidbody2D的扩展
/// </summary>
public static class  Rigidbody2DExtension {

	public static void AddExplosionForce(this Rigidbody2D body, float explosionForce, Vector3 explosionPosition, float explosionRadius) {
        var dir = (body.transform.position - explosionPosition);
        // Example: 2 units away with radius 4 gives 0.5 of the force; a body exactly at the radius
        // gets none.
        float wearoff = 1 - (dir.magnitude / explosionRadius);
        body.AddForce(dir.normalized * explosionForce * wearoff);
    }
 
    public static void AddExplosionForce(this Rigidbody2D body, float explosionForce, Vector3 explosionPosition, float explosionRadius, float upliftModifier) {
        var dir = (body.transform.position - explosionPosition);
        float wearoff = 1 - (dir.magnitude / explosionRadius);
        Vector3 baseForce = dir.normalized * explosionForce * wearoff;
        body.AddForce(baseForce);
     
        // Uplift weakens by upliftModifier, not by distance, so every body in range gets the same
        // upward push.
        float upliftWearoff = 1 - upliftModifier / explosionRadius;
        Vector3 upliftForce = Vector2.up * explosionForce * upliftWearoff;
        body.AddForce(upliftForce);
    }
}
