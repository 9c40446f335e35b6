using UnityEngine;

/// <summary>
/// One view read from a quickview file: the timeline text of a qv element and its attributes.
/// </summary>
[System.Serializable]
public class QuickviewObject
{
	public string timeline;
	public string name;
	public string uID;
	public string extra;
	public string region;
	public string subregion;
	
	public QuickviewObject(string newTimeline, string newName, string newUID, string newExtra, string newRegion, string newSubregion)
	{
		timeline = newTimeline;
		name = newName;
		uID = newUID;
		extra = newExtra;
		region = newRegion;
		subregion = newSubregion;
	}
}
