using UnityEngine;

/// <summary>
/// Sits on the playing character: the hand that holds the hammer and the object that it looks at.
/// </summary>
public class Gran : MonoBehaviour
{
	public Animator animator;
	public Transform rightHandObj;
	public Transform lookObj;
}
