/*
 * When enabled, loads every AudioClip under the voiceovers resources folder and writes an XML file
 * of links from ids to clip names. Start resets the line list, fills it through readSoundFiles and
 * parseClipName, and then hands it to writeXML. Each clip name is split on the parser character,
 * and each piece becomes the id of a link element.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

[System.Serializable]
public class VoiceoversXMLGenerator : MonoBehaviour {	


	public bool enableGenerateXML = false;
	
	private string folderPath = "voiceovers";
	private string resultPath = "VOLinks";

	private char parserChar = '-';
	
	private Object[] soundClips;
	private List<string> lines = new List<string>();
	
	
	public virtual void  Start () {
		if (enableGenerateXML)
		{
			lines = new List<string>();
			readSoundFiles();
			writeXML( resultPath );
		}
		
	}
	
	public virtual void  readSoundFiles () {
		soundClips = Resources.LoadAll( folderPath, typeof(AudioClip));
		
		
		for ( int i = 0; i < soundClips.Length; i++ )
			parseClipName( (soundClips[i] as AudioClip).name );
		
		
	}
	
	public virtual void  parseClipName ( string clipName  ) {
		string[] split = clipName.Split( parserChar );
		
		Debug.Log("Clip: " + clipName );
		for ( int i = 0; i < split.Length ; i++ ){
			Debug.Log("Model: " + split[ i ] ); 
			// A clip named A-B gives two elements, one with id A and one with id B, and both have
			// file A-B. A name without a dash gives one element whose id is the whole name.
			lines.Add( "<voiceoverlink id=\"" + split[ i ] + "\" file=\"" + clipName + "\"/>" );
		}
		
	}
	
	public virtual void  writeXML ( string fileName  ) {
				
		// Open the file to write to
		var path = Application.dataPath + "/" + fileName+".xml";
		
		Debug.Log( path );
		
		// If the file already exists it is left unchanged, so a new list is written only on a run
		// that finds no file.
		if(!File.Exists(path)) {
			System.IO.StreamWriter xmlDoc = System.IO.File.CreateText(path);
			xmlDoc.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
			xmlDoc.WriteLine("<links>");
			for (int i = 0; i < lines.Count; i++) {
				xmlDoc.WriteLine( lines[ i ]  );
			}
			xmlDoc.WriteLine("</links>");
			xmlDoc.Close();
		}
		
	}
	
	
	public virtual void  Update () {
	}
}
