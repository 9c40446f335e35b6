using UnityEngine;

/// <summary>
/// One item of a help page. An info page holds its title as both header and body.
/// </summary>
[System.Serializable]
public class HelpItem
{
	public bool isInfoPage;
	public string header;
	public string body;
	
	public HelpItem(bool newIsInfoPage, string newHeader, string newBody)
	{
		isInfoPage = newIsInfoPage;
		header = newHeader;
		body = newBody;
	}
}
