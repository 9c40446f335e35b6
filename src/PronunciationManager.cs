using UnityEngine;
using System.Collections;
using System.Xml;

/// <summary>
/// Plays the spoken name of a part. Resources/VOLinks lists, in the form VoiceoversXMLGenerator
/// writes, which clip under Resources/voiceovers says the name of each model id (the id after "~"
/// in the part's name). The clip plays through the AudioSource on this object.
/// </summary>
[System.Serializable]
public class PronunciationManager : MonoBehaviour
{
	private Hashtable voiceoverFiles;
	
	private AudioSource audioSource;
	
	private XmlTextReader textReader;
	
	public void Awake()
	{
		voiceoverFiles = new Hashtable();
		
		audioSource = (AudioSource)GetComponent("AudioSource");
		
		TextAsset linksText = Resources.Load("VOLinks") as TextAsset;
		
		textReader = new XmlTextReader(new System.IO.StringReader(linksText.text));
		// A null resolver keeps the parser from fetching external DTDs or entities named in the XML.
		textReader.XmlResolver = null;
		
		while(textReader.Read())
		{
			if(textReader.NodeType == XmlNodeType.Element && textReader.Name == "voiceoverlink")
			{
				voiceoverFiles[textReader.GetAttribute("id")] = textReader.GetAttribute("file");
			}
		}
		
		textReader.Close();
	}
	
	public virtual bool doesSoundExistForObject(string objectName)
	{
		int indexOfScrub = objectName.IndexOf("~");
		
		if(indexOfScrub == -1)
		{
			return false;
		}
		
		return voiceoverFiles.ContainsKey(objectName.Substring(indexOfScrub + 1));
	}
	
	public virtual void playSound(string id)
	{
		audioSource.clip = Resources.Load("voiceovers/" + voiceoverFiles[id]) as AudioClip;
		audioSource.Play();
	}
}
