using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One pane of the view list menu: its header and its entries.
/// </summary>
[System.Serializable]
public class NavPane
{
	public string header;
	public List<ViewlistObject> options;
	
	public NavPane(string newHeader, List<ViewlistObject> newOptions)
	{
		header = newHeader;
		options = newOptions;
	}
}
