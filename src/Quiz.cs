using UnityEngine;

/// <summary>
/// One quiz read from the quiz file: its id, its full name and the timeline that sets up the body
/// for it.
/// </summary>
[System.Serializable]
public class Quiz
{
	public string id;
	public string fullName;
	public string timelineString;
	
	public Quiz(string newID, string newFullName, string newTimelineString)
	{
		id = newID;
		fullName = newFullName;
		timelineString = newTimelineString;
	}
}
