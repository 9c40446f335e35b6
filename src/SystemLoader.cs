using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// What the rest of the code reaches through ReferenceManager.systemLoader(). The parts already
/// live elsewhere and are shared, not repeated: the definitions are the ones systemLoadingBar
/// parses, and the picking colours are handed out by LoadingFunctions. Only the link from a
/// structure to the actions that show it is read here.
/// </summary>
[System.Serializable]
public class SystemLoader : MonoBehaviour{
	
	public Hashtable definitionsHash;	// object id -> definition text (systemLoadingBar's table)
	public Hashtable defToActHash;		// object id -> List<string> of action ids
	
	private LoadingFunctions loadingFunctionsReference;
	private systemLoadingBar systemLoadingBarReference;
	
	void Awake(){
		loadingFunctionsReference = (LoadingFunctions)GetComponent("LoadingFunctions");
		systemLoadingBarReference = (systemLoadingBar)GameObject.Find("systemLoadBarFill").GetComponent("systemLoadingBar");
		
		// Each action in the actions list names, in "objs", the "|"-separated object ids of the
		// structures whose definitions link to it, as the definitions file names them.
		defToActHash = new Hashtable();
		TextAsset actionsText = Resources.Load("qv_files/actions_everyview") as TextAsset;
		if(actionsText != null){
			XmlTextReader reader = new XmlTextReader(new System.IO.StringReader(actionsText.text));
			reader.XmlResolver = null;
			while(reader.Read()){
				if(reader.NodeType == XmlNodeType.Element){
					string actionID = reader.GetAttribute("id");
					string objs = reader.GetAttribute("objs");
					if(actionID != null && objs != null){
						foreach(string objID in objs.Split('|')){
							if(defToActHash[objID] == null){
								defToActHash[objID] = new List<string>();
							}
							((List<string>)defToActHash[objID]).Add(actionID);
						}
					}
				}
			}
		}
		actionsText = null;
	}
	
	void Start(){
		// systemLoadingBar fills its table in its own Awake; every Awake has run by now.
		definitionsHash = systemLoadingBarReference.definitionsHash;
	}
	
	public void initIndividualColor(GameObject obj){
		loadingFunctionsReference.initIndividualColor(obj);
	}
}
