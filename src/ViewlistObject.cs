using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One entry of a view list pane. actStr holds the ids of the entry's actions separated by "|",
/// and actions holds them split.
/// </summary>
[System.Serializable]
public class ViewlistObject
{
	public string uID;
	public string name;
	public string type;
	public string file;
	public string thumb;
	public string actStr;
	public List<string> actions;
	public Texture2D thumbImage;
	
	public ViewlistObject(string newUID, string newName, string newType, string newFile, string newThumb, string newActStr)
	{
		uID = newUID;
		name = newName;
		type = newType;
		file = newFile;
		thumb = newThumb;
		actStr = newActStr;
		actions = new List<string>(actStr.Split(new char[] {'|'}, StringSplitOptions.RemoveEmptyEntries));
		thumbImage = null;
	}
}
