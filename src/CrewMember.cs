/*
 * Serializable data record holding a crew member's name and integer stats, with no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class CrewMember
{
	public string Name;
	public int Weekly;
	public int Career;
	public int ID;
	public int Level;
}
