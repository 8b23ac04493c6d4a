using UnityEngine;

/// <summary>
/// The torso's contacts: how many colliders it touches, and whether it touches anything.
/// </summary>
public class Tors : MonoBehaviour
{
	public static int TorsHit;
	public static bool TorsTouching;
}
