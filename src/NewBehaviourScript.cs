using UnityEngine;

/// <summary>
/// The hammer's contacts: how many colliders it touches, and the impulse of the last contact.
/// </summary>
public class NewBehaviourScript : MonoBehaviour
{
	public static int ColsHit;
	public static Vector3 Imp;
}
