/*
 * Each frame after updates, keeps this object under Target, mirrored across the plane y = -0.86
 * like a reflection.
 */
using UnityEngine;
using System;

[Serializable]
public class BallReflection : MonoBehaviour
{
    public Transform Target;
    public BallReflection() {}
    public virtual void LateUpdate()
    {
        transform.position = Target.transform.position;
        // Works out to -y - 1.72, capped at -1.091: Target y 0 gives -1.72, y -1 gives -0.72,
        // clamped to -1.091.
        float reflectedY = Mathf.Clamp(-(Target.transform.position.y + 0.86f) - 0.86f, -999, -1.091f);
        Vector3 position = transform.position;
        float y;
        position.y = y = reflectedY;
        Vector3 newPosition;
        transform.position = newPosition = position;
    }
}
