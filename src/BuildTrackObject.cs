using UnityEngine;

/// <summary>
/// A placed piece of a course: its object, and the position, rotation and scale that it was
/// dropped with. Type is the piece's index, or -1 and -2 for the start and finish markers.
/// </summary>
public class BuildTrackObject
{
	public GameObject Obj;
	public Vector2 Pos;
	public float Rot;
	public Vector3 Scal;
	public int Type;
	public bool FromSave;

	public BuildTrackObject(GameObject Obj, Vector2 Pos, int Rot, Vector3 Scal, int Type, bool FromSave)
	{
		this.Obj = Obj;
		this.Pos = Pos;
		this.Rot = Rot;
		this.Scal = Scal;
		this.Type = Type;
		this.FromSave = FromSave;
	}
}
