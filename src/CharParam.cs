using UnityEngine;

/// <summary>
/// A character built from its prefab: the model, its animator and the object that carries the
/// drawn face.
/// </summary>
public class CharParam
{
	public GameObject Character;
	public Animator Anim;
	public GameObject Face;
}
