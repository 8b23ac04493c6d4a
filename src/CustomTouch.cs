using UnityEngine;

/// <summary>
/// One finger of the frame, as Menus hands the touches to the game.
/// </summary>
public class CustomTouch
{
	public int fingerId;
	public Vector2 position;
	public TouchPhase phase;

	public CustomTouch(int fingerId, Vector2 position, TouchPhase phase)
	{
		this.fingerId = fingerId;
		this.position = position;
		this.phase = phase;
	}
}
