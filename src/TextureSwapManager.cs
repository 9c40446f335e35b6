using UnityEngine;
using System.Collections;
using System.Xml;

/// <summary>
/// Puts the landmark maps on the bones and takes them off again. Which materials have a landmark
/// map is read from Resources/landmark_maps (one &lt;map material="..." texture="..."/&gt; each,
/// the material's name without " (Instance)" and the Resources path of its map).
/// </summary>
[System.Serializable]
public class TextureSwapManager : MonoBehaviour
{
	public bool usingAltTextures = false;
	
	private Hashtable landmarkMapPaths;
	
	private Hashtable originalTextures = new Hashtable();
	private Hashtable landmarkTextures = new Hashtable();
	
	private XmlTextReader textReader;
	
	public void Awake()
	{
		landmarkMapPaths = new Hashtable();
		
		TextAsset mapsText = Resources.Load("landmark_maps") as TextAsset;
		
		textReader = new XmlTextReader(new System.IO.StringReader(mapsText.text));
		// A null resolver keeps the parser from fetching external DTDs or entities named in the XML.
		textReader.XmlResolver = null;
		
		while(textReader.Read())
		{
			if(textReader.NodeType == XmlNodeType.Element && textReader.Name == "map")
			{
				landmarkMapPaths[textReader.GetAttribute("material")] = textReader.GetAttribute("texture");
			}
		}
		
		textReader.Close();
	}
	
	/// <summary>
	/// Called for every material of the body while it is indexed, after its own textures are set.
	/// A material with a landmark map is kept with its current main texture, to put back later.
	/// </summary>
	public virtual void checkIfAssociationNeeded(string objectName, Material material)
	{
		string materialName = material.name.Replace(" (Instance)", "");
		
		if(landmarkMapPaths.ContainsKey(materialName))
		{
			originalTextures[material] = material.GetTexture("_MainTex");
			landmarkTextures[material] = (Texture)Resources.Load((string)landmarkMapPaths[materialName]);
		}
	}
	
	public virtual void swapMaps(bool useAltTextures)
	{
		foreach(Material material in originalTextures.Keys)
		{
			if(useAltTextures)
			{
				material.SetTexture("_MainTex", (Texture)landmarkTextures[material]);
			}
			else
			{
				material.SetTexture("_MainTex", (Texture)originalTextures[material]);
			}
		}
		
		usingAltTextures = useAltTextures;
	}
}
