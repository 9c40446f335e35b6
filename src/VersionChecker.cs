using UnityEngine;
using System.Collections;

/// <summary>
/// The About window's title and version, and its update check: check() reads the latest version
/// from versionURL and compares it with this one. The update server cannot be reached here, so
/// versionURL defaults to the stand-in file version.txt in the program's folder (a file: URL);
/// set versionURL to read another.
/// </summary>
[System.Serializable]
public class VersionChecker : MonoBehaviour
{
	public string title = "Anatomy Viewer";
	public string version = "2.0";
	
	public string versionURL = new System.Uri(System.AppContext.BaseDirectory + "version.txt").AbsoluteUri;
	
	public string STATUS_CURRENT = "CURRENT";
	public string STATUS_OUTOFSYNC = "OUTOFSYNC";
	public string STATUS_INVALIDPLATFORM = "INVALIDPLATFORM";
	
	// Empty until a check has answered, so About shows neither message.
	public string status = string.Empty;
	
	public void Awake()
	{
		// A web player is updated by its page, so it has no update check.
		if(Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
		{
			status = STATUS_INVALIDPLATFORM;
		}
	}
	
	public virtual IEnumerator check()
	{
		WWW www = new WWW(versionURL);
		while(!www.isDone) yield return www;
		
		if(www.error == null)
		{
			if(www.text.Trim() == version)
			{
				status = STATUS_CURRENT;
			}
			else
			{
				status = STATUS_OUTOFSYNC;
			}
		}
		else
		{
			Debug.Log("Version check failed: " + www.error);
		}
	}
}
