using UnityEngine;

/// <summary>
/// The two reward tabs of the clan screen.
/// </summary>
[System.Serializable]
public class CrewRewards
{
	public GameObject Normal;
	public GameObject Extra;
}
