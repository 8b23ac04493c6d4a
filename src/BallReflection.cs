using UnityEngine;
using System;

[Serializable]
public class BallReflection : MonoBehaviour
{
    public Transform Target;
    public BallReflection() {}
    public virtual void LateUpdate()
    {
        // Takes the ball's x and z; y is replaced below.
        transform.position = Target.transform.position;
        // Mirrors y about -0.86, capped at -1.091: ball y 0 gives -1.72; y -0.7 gives -1.091.
        float reflectedY = Mathf.Clamp((float) -(Target.transform.position.y - (float) (-0.8600000143051147)) - (float) 0.8600000143051147, (float) (-999), (float) (-1.0910000801086426));
        Vector3 position = transform.position;
        float y;
        position.y = y = reflectedY;
        Vector3 newPosition;
        transform.position = newPosition = position;
    }
}
