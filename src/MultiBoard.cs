using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The match panel: the opponent's code and name, and the win and loss marks.
/// </summary>
[System.Serializable]
public class MultiBoard
{
	public GameObject Panel;
	public Text Code;
	public string CodeNum;
	public Text Name;
	public GameObject Wins;
	public GameObject Loses;
}
