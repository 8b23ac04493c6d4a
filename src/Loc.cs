/*
 * Turns message keys into English display text through one fixed table. L returns the table's text
 * for a known key and returns any other key unchanged, so callers can pass either a short key or a
 * finished English sentence.
 */
using System.Collections.Generic;

/// <summary>
/// English text for the keys that are not plain English. Any other key is its own text.
/// </summary>
public static class Loc
{
	static readonly Dictionary<string, string> English = new Dictionary<string, string>
	{
		{ "Tutorial0", "Well placed! Tap a piece again to move, turn or delete it." },
		{ "Tutorial1", "Build your course: move the start and the finish, and add pieces from the tabs." },
		{ "Tutorial2", "Drag the selected piece to move it. Use two fingers to turn it and to resize it." },
		{ "Tutorial3", "Use the joystick to swing your hammer." },
		{ "Tutorial4", "Hook the hammer onto the course and pull yourself up to the finish." },
		{ "Tutorial5", "Keep climbing!" },
		{ "Tutorial6", "Almost there: reach the finish." },
		{ "Tutorial7", "Welcome! Play courses, build your own and share them by their code." },
		{ "Tutorial8", "Join a clan or found your own. Your points count for your clan every week." },
		{ "Tutorial9", "Unlock characters with diamonds or videos. Each one gives a bonus." },
		{ "Tutorial10", "Some pieces cost diamonds. Your first five are free." },
		{ "Place1", "1st Place" },
		{ "Place2", "2nd Place" },
		{ "Place3", "3rd Place" },
		{ "TryLater", "Try again later" },
		{ "NoCode", "Nothing has that code" },
		{ "UnlockSure", "Are you sure? This can't be undone." },
		{ "NotEnough", "Not enough diamonds" },
		{ "GetMoreNow", "Get more now?" },
		{ "CrewName", "a clan name" },
		{ "CrewTag", "a clan tag" },
		{ "Character0", "Rookie" },
		{ "Character1", "Climber" },
		{ "Character2", "Scout" },
		{ "Character3", "Builder" },
		{ "Character4", "Ranger" },
		{ "Character5", "Knight" },
		{ "Character6", "Pilot" },
		{ "Character7", "Champion" },
	};

	public static string L(string Key)
	{
		string Text;
		// The lookup is case-sensitive and exact. For example, L("Place2") returns "2nd Place",
		// L("TryLater") returns "Try again later", and L("Could not sign in"), which is not in the
		// table, comes back as it was given.
		return English.TryGetValue(Key, out Text) ? Text : Key;
	}
}
