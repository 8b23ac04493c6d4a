/*
 * Serializable named group of obstacle GameObject references, with no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class ObstacleSet
{
	public string Name;
	public GameObject[] Obstacles;
	/// <summary>
	/// Private and without SerializeField, so Unity neither serializes nor shows it in the
	/// inspector.
	/// </summary>
	int OverallIndex;
}
