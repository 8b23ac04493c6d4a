using UnityEngine;

/// <summary>
/// A clan as the server describes it. Weekly and Career are the sums over its members.
/// </summary>
[System.Serializable]
public class Crew
{
	public int ID;
	public string Name;
	public string Tag;
	public string Motto;
	public string AdminName;
	public string FoundingDate;
	public string InviteCode;
	public int Icon;
	public bool IsPrivate;
	public bool IsAdmin;
	public int Weekly;
	public int Career;
	public CrewMember[] Members;
	public int IndexYou;
	public int IndexAdmin;
	public int IDYou;
	public int IDAdmin;
}
