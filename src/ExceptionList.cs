using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Structures that are hidden, shown and faded together (Main_VB.exceptionObjectLists).
/// </summary>
[System.Serializable]
public class ExceptionList{
	
	public List<GameObject> exceptions = new List<GameObject>();
	
	// As LoadingFunctions.addExceptionGroup: a name not found is logged and skipped, so the list
	// never holds a null entry.
	public void addExceptionObject(string objName){
		GameObject newException = GameObject.Find(objName);
		
		if(newException != null){
			exceptions.Add(newException);
		}
		else{
			Debug.Log(objName + " does not exist; no exception added.");
		}
	}
}
