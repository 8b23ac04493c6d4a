using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The catalogue of course pieces. Every array shares one index: the piece's child order under
/// Game.TrackObjectParents.
/// </summary>
public class TrackRoad
{
	public GameObject[] Holders;
	public GameObject[] Meshes;
	public Transform[] Icons;
	public Text[] CostTexts;
	public int[] Costs;
	public int[] Sets;
	public int[] SetIndexes;
}
