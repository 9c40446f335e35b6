using UnityEngine;

/// <summary>
/// Lookups on the body's hierarchy. Parts are named "Name#variant~id", e.g.
/// "Muscular System#dummy~1000276"; the systems are the children of "component".
/// </summary>
[System.Serializable]
public class UtilityFunctions : MonoBehaviour{
	
	/// <summary>
	/// The system group the object belongs to (the object itself when it is one). An object outside
	/// "component" gives its topmost ancestor.
	/// </summary>
	public GameObject findSystem(GameObject obj){
		Transform trans= obj.transform;
		while(trans.parent !=null && trans.parent.name !="component"){
			trans= trans.parent;
		}
		return trans.gameObject;
	}
	
	/// <summary>
	/// How many parts under the group are shown (have an enabled renderer).
	/// </summary>
	public int findGroupVisibility(GameObject obj){
		int visibleCount= 0;
		foreach(Transform child in obj.transform){
			if(child.renderer !=null && child.renderer.enabled) visibleCount++;
			visibleCount+= findGroupVisibility(child.gameObject);
		}
		return visibleCount;
	}
	
	/// <summary>
	/// The first part under the group that has a renderer, depth first, or null.
	/// </summary>
	public GameObject findRendererInGroup(GameObject obj){
		foreach(Transform child in obj.transform){
			if(child.renderer !=null) return child.gameObject;
			GameObject found= findRendererInGroup(child.gameObject);
			if(found !=null) return found;
		}
		return null;
	}
	
	/// <summary>
	/// The id a definition is kept under: the text after "~" in the name.
	/// </summary>
	public string getID(GameObject obj){
		return getAnatomyID(obj);
	}
	
	/// <summary>
	/// The text after the first "~" in the name, e.g. "1000276" for "Muscular System#dummy~1000276";
	/// empty when the name has no "~".
	/// </summary>
	public string getAnatomyID(GameObject obj){
		int idCheck= obj.name.IndexOf("~");
		if(idCheck ==-1) return string.Empty;
		return obj.name.Substring(idCheck + 1);
	}
	
	/// <summary>
	/// True when ancestor is above trans in the hierarchy (trans itself does not count).
	/// </summary>
	public bool isAncestor(Transform trans, Transform ancestor){
		for(Transform parent= trans.parent; parent !=null; parent= parent.parent){
			if(parent ==ancestor) return true;
		}
		return false;
	}
	
	/// <summary>
	/// Sets the layer of the object and everything under it.
	/// </summary>
	public void setLayer(GameObject obj, int layer){
		obj.layer= layer;
		foreach(Transform child in obj.transform){
			setLayer(child.gameObject, layer);
		}
	}
}
