/*
 * Builds lookup tables over a model hierarchy and prepares each renderer's materials for colour
 * picking. createHashtables starts a fresh HashObjectsGroup, then hashGen walks the tree depth
 * first, children in NameComparer order, sending inner nodes to buildG and leaves to buildM. Both
 * call addToGamObjHash first, which records eligible objects by the transform's instance ID and by
 * the text after the first '~', assigns known normal and diffuse maps and stores each material's
 * shader by name. Each then calls getIndividualColor, which gives a renderer a colour from a
 * running counter and maps that colour back to the object in colorsHash.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Holds the four tables one build produces; each starts empty and is filled here by
/// HashObjectsGenerator.
/// </summary>
[System.Serializable]
public class HashObjectsGroup {
	//Hashing
	public Hashtable gameObjectsHash;  //stores gameObjects with transform.GetInstanceID() as key
	public Hashtable gameObjectsByIDsHash; //stores gameObjects with their alternate ID (ie. "Rib#101_insertion")
	public Hashtable shadersHash; // stores material names with original shader
	public Hashtable colorsHash; //stores secret colors as keys, gameobject as value
	public HashObjectsGroup(){
		gameObjectsHash = new Hashtable();
		gameObjectsByIDsHash = new Hashtable();
		shadersHash = new Hashtable();
		colorsHash = new Hashtable();
	}
}

/// <summary>
/// Walks a model hierarchy and fills one HashObjectsGroup per build. colorCount and loadIndex are
/// never reset here, so a second build continues the colour sequence instead of starting over.
/// </summary>
[System.Serializable]
public class HashObjectsGenerator  {
	ReferenceManager refMan;
	
	/// <summary>
	/// The group the current build writes into; every table write in this class goes through it, so
	/// createHashtables must set it before hashGen or the build methods run.
	/// </summary>
	HashObjectsGroup groupUnderConstruction;

	/// <summary>
	/// Incremented once per hashGen call.
	/// </summary>
	int loadIndex;
	/// <summary>
	/// Stays 0 until buildChildren reaches its first node with children; that node is not passed to
	/// buildG, and later inner nodes are.
	/// </summary>
	int componentSkipper;

	/// <summary>
	/// Number of renderers coloured so far; every colour component in getIndividualColor is derived
	/// from it.
	/// </summary>
	public int colorCount;
	
	/// <summary>
	/// Last colour computed, on a 0–255 scale in steps of 15.
	/// </summary>
	public float redComponent;
	public float blueComponent;
	public float greenComponent;
	
	/// <summary>
	/// The same three values divided by 255 and rounded to six decimals.
	/// </summary>
	public float redFloat;
	public float blueFloat;
	public float greenFloat;

	/// <summary>
	/// A 'RefMan' object with a ReferenceManager component must exist when the generator is
	/// created, since getIndividualColor reads its shaders through refMan.
	/// </summary>
	public HashObjectsGenerator () {
		refMan = (ReferenceManager)GameObject.Find("RefMan").GetComponent("ReferenceManager");
	}

	/// <summary>
	/// Reads only one level, so buildChildren calls it again at each node; a null object yields an
	/// empty array.
	/// </summary>
	public virtual UnityScript.Lang.Array  loopTransforms ( GameObject rootObject  )
	{
		UnityScript.Lang.Array sortedChildren = new UnityScript.Lang.Array();
		if ( rootObject != null )
		{
			ArrayList childList = new ArrayList();
			foreach ( Transform transform in rootObject.transform )
			{
				childList.Add( transform );
			}
			childList.Sort( new NameComparer() );
			sortedChildren = new UnityScript.Lang.Array( childList );
		}
		return sortedChildren;
	}

	//hashing
	public virtual HashObjectsGroup  createHashtables ( GameObject rootObj  )
	{
		// Each call replaces the group in progress, so getHashtables afterwards returns this new
		// one.
		groupUnderConstruction = new HashObjectsGroup();
		hashGen( rootObj );
		return groupUnderConstruction;
	}
	
	public virtual HashObjectsGroup  getHashtables (  )
	{
		// Returns the group from the latest createHashtables, or null if none has run.
		return groupUnderConstruction;
	}
	
	public virtual void  hashGen ( GameObject rootObject  )
	{
		// Reset so the first inner node of this tree is passed over by buildG.
		componentSkipper = 0;
		// The root is recorded directly, so it is left out of the tables when it has no parent or
		// its parent is 'Body' or 'Saved Views'.
		addToGamObjHash( rootObject.transform );
		buildChildren( rootObject.transform, loadIndex, 0 );
		loadIndex++;
	}

	/// <summary>
	/// Pre-order walk: an inner node is handled before its children, which follow in sorted order,
	/// so colour numbers follow that order. Example: root R with children A (two leaves) and B (a
	/// leaf): R only sets componentSkipper, then A goes to buildG, and A's leaves and B to buildM.
	/// </summary>
	public virtual void  buildChildren ( Transform node, int loadIndex, int closeGroup  )
	{
		UnityScript.Lang.Array kids = loopTransforms( node.gameObject );
		if ( node.childCount > 0 )
		{
			// 'Saved Views' goes to buildG even as the first inner node and leaves
			// componentSkipper at 0, so the next inner node is the one passed over.
			if ( componentSkipper != 0 || node.name == "Saved Views" )
			{
				buildG( node );
			}
			else
			{
				componentSkipper = 1;
			}
			for( int i = 0; i < kids.length; i++ )
			{
				buildChildren( (Transform)kids[ i ], loadIndex, 1 );
			}
		}
		if ( node.childCount < 1 )
		{
			// Leaves directly under 'Saved Views' are passed loadIndex + 1.
			if ( node.parent.name == "Saved Views" )
			{
				buildM( node, loadIndex+1 );
			}
			else
			{
				buildM( node, loadIndex );
			}
		}
	}
	
	/// <summary>
	/// Inner nodes are recorded and coloured but never tagged 'xmlObject'.
	/// </summary>
	public virtual void  buildG ( Transform buildNow  )
	{
		// addToGamObjHash must run before getIndividualColor: it stores the material's shader
		// before the swap and loads _MainTex, which getIndividualColor then copies into _OrigTex.
		addToGamObjHash( buildNow );
		getIndividualColor( buildNow.gameObject );
	}
	
	public virtual void  buildM ( Transform buildNow, int loadIndex  )
	{	
		addToGamObjHash( buildNow );
		// Set before colouring: getIndividualColor retags a leaf with a renderer as
		// 'secretObject', so only leaves without one keep 'xmlObject'.
		buildNow.gameObject.tag = "xmlObject";
		getIndividualColor( buildNow.gameObject );
	}

	//add to gameObject Hash
	public virtual void  addToGamObjHash ( Transform objectTransform  )
	{
		// Objects with no parent, or whose parent is "Body" or "Saved Views", are left out of
		// every table and get no textures (getIndividualColor still stores their shaders).
		if ( objectTransform.parent && objectTransform.parent.name != "Body" && objectTransform.parent.name != "Saved Views" )
		{
			// Objects named in the next check skip both ID tables, yet their materials are still
			// processed below, since that block sits outside the check.
			string objName = objectTransform.gameObject.name;
			//skipping annoying objects here
			if ( objName != "component" && objName != "Attachments" && objName != "PointCacheAnimations" && objName != "Animation" && objName != "Diaphragm#Thorax7~100097pc" )
   			{
   				// Keyed by the Transform's instance ID, not the GameObject's; a repeated key
   				// overwrites.
   				groupUnderConstruction.gameObjectsHash[objectTransform.GetInstanceID()] = objectTransform.gameObject;
   				
				// Only the first '~' counts: 'Bone~12~3' is stored under '12~3', and a later
				// object with the same ID replaces the earlier one.
				int findTilda = objName.IndexOf("~");
				if(findTilda != -1){
					string IDnum = objName.Substring(findTilda+1, objName.Length - (findTilda + 1));

					groupUnderConstruction.gameObjectsByIDsHash[ IDnum ] = objectTransform.gameObject;
				}
			}
			// Reading renderer.materials gives the renderer its own material instances, whose
			// names Unity suffixes with ' (Instance)', which is why every case name ends that way.
			if ( objectTransform.renderer != null )
			{
				// Every material, listed or not, has its current shader stored by name after the
				// switch; a later material with the same name overwrites the entry.
				int i = 0;
				
				//grab textures for _BumpMap and _MainTex of known materials.
				while(i < objectTransform.renderer.materials.Length)
				{
					string materialName = objectTransform.renderer.materials[i].name;
					// Muscular materials and 'Ribcage_diff' get only a normal map, 'Ligaments of
					// the Hand' only a diffuse, the other skeletal cases both; unlisted names keep
					// their textures.
					switch (materialName)
					{
						//Muscular System
						case "Abdomen (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/muscular/Abdomen_NM_blur") as Texture);
							break;
							
						// Colour and grayscale variants share one normal map.
						case "Abdomen_Grayscale (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/muscular/Abdomen_NM_blur") as Texture);
							break;
							
						case "Arm_and_Hand (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/muscular/Arm_and_Hand_NM_blur") as Texture);
							break;
							
						case "Arm_and_Hand_Grayscale (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/muscular/Arm_and_Hand_NM_blur") as Texture);
							break;
							
						case "Front_of_Neck_Inner_Back (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/muscular/Front_of_Neck_Inner_Back_NM_blur") as Texture);
							break;
							
						case "Front_of_Neck_Inner_Back_Grayscale (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/muscular/Front_of_Neck_Inner_Back_NM_blur") as Texture);
							break;
							
						case "Head_Muscles (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/muscular/Head_Muscles_NM_blur") as Texture);
							break;
							
						case "Inner_Hip_Diaphragm (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/muscular/Inner_Hip_Diaphragm_NM_blur") as Texture);
							break;
							
						case "Inner_Torso_Side_of_Ribs (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/muscular/Inner_Torso_Side_of_Ribs_NM_blur") as Texture);
							break;
							
						case "Missing_Muscles (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/muscular/Missing_Muscles_NM_blur") as Texture);
							break;
							
						case "Pec_and_Back_of_Neck (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/muscular/Pec_and_Back_of_Neck_NM_blur") as Texture);
							break;
							
						case "Pec_and_Back_of_Neck_Grayscale (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/muscular/Pec_and_Back_of_Neck_NM_blur") as Texture);
							break;
							
						case "Upper_Leg (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/muscular/Upper_Leg_NM_blur") as Texture);
							break;

						case "Lower_Leg (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/muscular/Lower_Leg_NM_blur") as Texture);
							break;
							
						case "Lower_Leg_Grayscale (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/muscular/Lower_Leg_NM_blur") as Texture);
							break;
				
						//Skeletal System
							//Bones
						case "Femur_diff (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/skeletal/Femur_NM") as Texture);
							objectTransform.renderer.materials[i].SetTexture("_MainTex", Resources.Load("skeletal_maps/Femur_diff") as Texture);
							break;
							
						case "Fibula_diff (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/skeletal/Fibula_NM")  as Texture);
							objectTransform.renderer.materials[i].SetTexture("_MainTex", Resources.Load("skeletal_maps/Fibula_diff") as Texture);
							break;
							
						case "Foot_Bones_diff (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/skeletal/Foot_Bones_NM") as Texture);
							objectTransform.renderer.materials[i].SetTexture("_MainTex", Resources.Load("skeletal_maps/Foot_Bones_diff") as Texture);
							break;
							
						case "Hand_Bones_diff (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/skeletal/Hand_Bones_NM") as Texture);
							objectTransform.renderer.materials[i].SetTexture("_MainTex", Resources.Load("skeletal_maps/Hand_Bones_diff") as Texture);
							break;
							
						case "Hip_diff (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/skeletal/Hip_NM") as Texture);
							objectTransform.renderer.materials[i].SetTexture("_MainTex", Resources.Load("skeletal_maps/Hip_diff") as Texture);
							break;
							
						case "Hip Capsule, Head and Throat Ligaments (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/skeletal/Hip_Capsule_Head_and_Throat_Ligaments_NM") as Texture);
							objectTransform.renderer.materials[i].SetTexture("_MainTex", Resources.Load("skeletal_maps/Hip Capsule, Head and Throat Ligaments") as Texture);
							break;
							
							
						case "Ligaments of the Arm and Elbow (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/skeletal/Ligaments_of_the_Arm_and_Elbow_NM") as Texture);
							objectTransform.renderer.materials[i].SetTexture("_MainTex", Resources.Load("skeletal_maps/actions/Ligaments of the Arm and Elbow") as Texture);
							break;
							
						case "Ligaments of the Knee Leg and Ankle (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/skeletal/Ligaments_of_the_Knee_Leg_and_Ankle_Diffuse_NM") as Texture);
							objectTransform.renderer.materials[i].SetTexture("_MainTex", Resources.Load("skeletal_maps/Ligaments_of_the_Knee_Leg_and_Ankle_Diff") as Texture);
							break;
							
						case "Ligaments of the Hand (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_MainTex", Resources.Load("skeletal_maps/Ligaments_of_the_Hand_Diff") as Texture); 
							break;
							
						case "Mandible_diff (Instance)" :
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/skeletal/Mandible_NM") as Texture);
							objectTransform.renderer.materials[i].SetTexture("_MainTex", Resources.Load("skeletal_maps/Mandible_diff") as Texture);
							break;
							
						case "Ribcage_diff (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/skeletal/Ribcage_NM") as Texture);
							break;
							
						case "Sacrum_Lower_Spine_diff (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/skeletal/Sacrum_Lower_Spine_NM") as Texture);
							objectTransform.renderer.materials[i].SetTexture("_MainTex", Resources.Load("skeletal_maps/Sacrum_Lower_Spine_diff") as Texture);
							break;
							
							
						case "Shoulder_Arm_diff (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/skeletal/Shoulder_Arm_NM") as Texture);
							objectTransform.renderer.materials[i].SetTexture("_MainTex", Resources.Load("skeletal_maps/Shoulder_Arm_diff") as Texture);
							break;
							
						case "Skull_Back_diff (Instance)" :
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/skeletal/Skull_Back_NM") as Texture);
							objectTransform.renderer.materials[i].SetTexture("_MainTex", Resources.Load("skeletal_maps/Skull_Back_diff") as Texture);
							break;
							
						case "Skull_Front_diff (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/skeletal/Skull_Front-NM") as Texture);
							objectTransform.renderer.materials[i].SetTexture("_MainTex", Resources.Load("skeletal_maps/Skull_Front_diff") as Texture);
							break;
							
						case "Skull_Inner_diff (Instance)" :
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/skeletal/Skull_Inner_NM") as Texture);
							objectTransform.renderer.materials[i].SetTexture("_MainTex", Resources.Load("skeletal_maps/Skull_Inner_diff") as Texture);
							break;
							
						case "Spine_Upper_diff (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/skeletal/Spine_Upper_NM") as Texture);
							objectTransform.renderer.materials[i].SetTexture("_MainTex", Resources.Load("skeletal_maps/Spine_Upper_diff") as Texture);
							break;
							
						case "Tibia_diff (Instance)" : 
							objectTransform.renderer.materials[i].SetTexture("_BumpMap", Resources.Load("normal_maps/skeletal/Tibia_NM") as Texture);
							objectTransform.renderer.materials[i].SetTexture("_MainTex", Resources.Load("skeletal_maps/Tibia_diff") as Texture);
							break;
						
						default :
							break;

					}
					
					//store the regular ol' shader in hash
					groupUnderConstruction.shadersHash[ objectTransform.renderer.materials[i].name ] = objectTransform.renderer.materials[i].shader;
					i++;
				}	
			}			
		}		
	}

	/// <summary>
	/// Objects without a renderer are skipped and leave colorCount unchanged. The counter is read
	/// as three base-17 digits, each times 15: red from the lowest, green stepping every 17 counts,
	/// blue every 289. Example: count 1 gives (15, 0, 0), count 17 gives (0, 15, 0), count 18 gives
	/// (15, 15, 0). Colours are distinct for counts 1 to 4912; count 4913 returns to (0, 0, 0).
	/// </summary>
	public virtual void  getIndividualColor ( GameObject obj  )
	{
	  	Color secretColor;
		if ( obj.renderer != null )
		{
			colorCount++;
			redComponent = 15 * colorCount % 255;
			// colorCount / 17 is integer division, so Mathf.Floor changes nothing; the modulo
			// keeps each component below 255.
			greenComponent = 15 * Mathf.Floor( colorCount / 17 ) % 255;
			blueComponent = 15 * Mathf.Floor( colorCount / 289 ) % 255;
			// Example: 15 / 255 ≈ 0.0588235 is stored as 0.058824.
			redFloat = Mathf.Round( redComponent / 255 * 1000000 )  / 1000000;
			greenFloat = Mathf.Round( greenComponent / 255 * 1000000 )  / 1000000;
			blueFloat = Mathf.Round( blueComponent / 255 * 1000000 )  / 1000000;
			// The three-argument Color constructor gives alpha 1.
			secretColor = new Color( redFloat, greenFloat, blueFloat);
			// _SecretColor is set while revealSecretShader is assigned, _OrigColor and _OrigTex
			// while transSecretShader is, and again after the stored shader is restored, which is
			// the shader each material ends on.
			foreach ( Material mat in obj.renderer.materials )
			{
				// A material addToGamObjHash left out has its shader stored here, before it changes.
				if ( !groupUnderConstruction.shadersHash.ContainsKey( mat.name ) ) groupUnderConstruction.shadersHash[ mat.name ] = mat.shader;
				mat.shader = refMan.main_VB().revealSecretShader;
				mat.SetColor( "_SecretColor", secretColor );
				
				mat.shader = refMan.main_VB().transSecretShader;
				// mat.color and mat.mainTexture read _Color and _MainTex, so a diffuse loaded by
				// addToGamObjHash is what gets copied.
				mat.SetColor( "_OrigColor", mat.color );
				mat.SetTexture( "_OrigTex", mat.mainTexture );
				
				// The lookup always finds an entry, set by addToGamObjHash or at the top of this
				// loop; a name already stored keeps its earlier shader, so same-named materials
				// return to that one.
				mat.shader = (Shader)groupUnderConstruction.shadersHash[ mat.name ];
				mat.SetColor("_SpecColor", new Color(0.2745098f, 0.2745098f, 0.2745098f, 1));
				mat.SetColor( "_OrigColor", mat.color );
				mat.SetTexture( "_OrigTex", mat.mainTexture );
			}			
			// Keyed by the 0–255 components, not the rounded floats: count 1 maps (15, 0, 0) to
			// obj; a repeated colour replaces the earlier object.
			Vector3 colorVect = new Vector3( redComponent, greenComponent, blueComponent );

			//hashing
			groupUnderConstruction.colorsHash[ colorVect ] = obj;
			obj.tag = "secretObject";
		}
	}
}
