/*
 * Registers the parts of a newly loaded model and builds a string of its group nodes for the
 * hosting web page. xmlGen walks the hierarchy depth-first through buildChildren and visits
 * children in name order from loopTransforms. Nodes with children become g elements through
 * buildG, and leaves go through buildM. Both pass through addToGamObjHash, which fills the lookup
 * tables, hands pins to the pin manager and assigns textures by material name. The page then pulls
 * xmlStr back in 14000-character slices by calling chunkXMLCallback repeatedly. Awake must run
 * first, because it creates the tables and finds the helper components.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class XMLFunctions : MonoBehaviour {	
	
	private ReferenceManager refMan;
	private Main_VB mainScriptReference;
	private UtilityFunctions utilityFunctionsReference;
	
	/// <summary>
	/// Counts finished xmlGen calls. It is passed down the recursion, and leaves directly under
	/// Saved Views receive one more than this value.
	/// </summary>
	private int loadIndex = 0;	
	
	public Hashtable gamObjHash;	/**<initializing hashtable for gameobjects*/
	public Hashtable shaderHash;	/**<initializing hashtable for shaders*/
	/// <summary>
	/// Keyed by the text after the first '~' in an object's name.
	/// </summary>
	public Hashtable gameobjectIDHash;
	public Hashtable transparentHash;
	
	/// <summary>
	/// Zero at the start of each xmlGen. The first node with children that is not named Saved Views
	/// is the root, and it sets this to 1 instead of writing a g element, so the root itself never
	/// appears in xmlStr.
	/// </summary>
	private int componentSkipper;
	
	/// <summary>
	/// Receives "instanceID,2" entries from buildXMLHead.
	/// </summary>
	private UnityScript.Lang.Array initMessages;
	
	/// <summary>
	/// Index of the last slice sent. xmlGen sets it to -1, so the first callback's pre-increment
	/// selects slice 0.
	/// </summary>
	private int chunkCount;
	/// <summary>
	/// Collects only group elements and their names. Leaves add nothing to this string.
	/// </summary>
	private string xmlStr;
	
	/// <summary>
	/// Looks up helpers by object and component name. The hashtables exist only after this runs, so
	/// xmlGen and addToGamObjHash depend on it.
	/// </summary>
	public virtual void Awake (){
		refMan = (ReferenceManager)GameObject.Find("RefMan").GetComponent("ReferenceManager");
		mainScriptReference = (Main_VB)gameObject.GetComponent("Main_VB");
		utilityFunctionsReference = (UtilityFunctions)gameObject.GetComponent("UtilityFunctions");

		initMessages = new UnityScript.Lang.Array();

		gamObjHash = new Hashtable();
		shaderHash = new Hashtable();
		gameobjectIDHash = new Hashtable();
		
		transparentHash = new Hashtable();
		
		
	}
	
	/// <summary>
	/// Returns only the direct children, sorted by name, so that sibling groups appear in xmlStr in
	/// a stable order. A null root gives an empty array.
	/// </summary>
	public virtual UnityScript.Lang.Array loopTransforms( GameObject rootObject ) {

		UnityScript.Lang.Array sortedChildren = new UnityScript.Lang.Array();
			
			if (rootObject != null) {
				ArrayList childList = new ArrayList();
				
				foreach (Transform trans in rootObject.transform)
				{
					childList.Add(trans);
					
				}
		
				childList.Sort(new NameComparer());		
				sortedChildren = new UnityScript.Lang.Array(childList);
				
			}
			
		return sortedChildren;
	}
	
	
	
	public virtual void buildChildren(Transform node, int loadIndex, int closeGroup) {			
		UnityScript.Lang.Array children = loopTransforms( node.gameObject ); 
		
		// if the transform has more than 0 children - indicates a group (g)		
		if(node.childCount > 0) {

			// The root is the first node with children that is visited, and componentSkipper is
			// still 0 at that point, so its opening tag is skipped. Saved Views is always written,
			// even when it is the root.
			if (componentSkipper!=0 || node.name == "Saved Views"){
				buildG(node);		
			}

			else{
				componentSkipper = 1;
			}
			
			for (int i=0; i<children.length; i++){							
				buildChildren((Transform)children[i], loadIndex, 1);
			}	
			// Every recursive call passes 1, so each nested group that opened also closes. The
			// root call passes 0 and skips the close that matches its skipped open. Example: root
			// R has group G with leaf L. R writes nothing, G writes <g id=…>G, and then G writes
			// </g>.
			if (closeGroup == 1 || node.name == "Saved Views"){	
				xmlStr += "</g>";
			}
		}
		
		// node has no children and its parent is Saved Views
		if (node.childCount < 1 && node.parent.name == "Saved Views") {					
			// Leaves directly under Saved Views are passed one index above the current load.
			buildM(node, loadIndex + 1);
		} 
		else if (node.childCount < 1) {
			buildM(node, loadIndex);
		}
	}
	
	/// <summary>
	/// Indexes a newly loaded model and applies its textures. xmlStr is kept for the page, which
	/// reads it with chunkXMLCallback from its first slice.
	/// </summary>
	public virtual void xmlGen(GameObject rootObject) {
		// Stored so that chunkXMLCallback can report this object's instance ID when the last slice
		// goes out.
		mainScriptReference.loadingObject = rootObject;
		
		componentSkipper = 0;
		
		//add to gamObjHash so we can identify rootObject for further processing
		addToGamObjHash ( rootObject.transform );
		
		// The root is passed with closeGroup 0, which pairs with the skipped opening tag in
		// buildChildren.
		buildChildren( rootObject.transform, loadIndex, 0 ); //build components of model
		
		// Gathers renderers under the object this component sits on, not under rootObject.
		mainScriptReference.allRenderers = gameObject.GetComponentsInChildren(typeof(Renderer));
		
		loadIndex ++;
		// Sets up the next chunkXMLCallback to start from slice 0.
		chunkCount = -1;
	}

	/// <summary>
	/// Called by the page to fetch the next 14000-character slice. The first call after xmlGen
	/// returns slice 0. For a 30000-character string, call 1 sends 0 to 13999, call 2 sends 14000
	/// to 27999 and call 3 sends the last 2000 and the load state 4.
	/// </summary>
	public virtual void chunkXMLCallback(string inValue)
	{
		chunkCount++;
		// Takes everything from the start of the current slice to the end of the string. A call
		// after the final slice puts the start index past the end, and Substring then throws.
		string chunk = xmlStr.Substring(chunkCount * 14000);
		
		// At exactly 28000 characters, call 2 still finds 14000 characters left and takes the else
		// branch. Call 3 then sends an empty final chunk together with the load state.
		if(chunk.Length < 14000 /* max size */)
		{
			Application.ExternalCall("unityAppendXML", chunk);
			// The final call appends the remaining text and reports the loading object's ID with
			// state 4.
			Application.ExternalCall("unitySetLoadState",  mainScriptReference.loadingObject.transform.GetInstanceID() + "," + 4);
		}
		else
		{
			// More text remains, so this sends exactly one full slice and waits for the page to
			// call again.
			Application.ExternalCall("unityChunkXML", chunk.Substring(0, 14000));
		}
	}

	public virtual void buildG(Transform buildNow) {
		// Writes only the opening tag, with the node name as text. The matching </g> comes from
		// buildChildren after the children are built.
		xmlStr += "<g id=\"" + buildNow.GetInstanceID() + "\">" + buildNow.name;
		addToGamObjHash(buildNow);
	}
	
	/// <summary>
	/// Leaves are registered and tagged "xmlObject" for later lookup, and their colour set-up is
	/// handed to the system loader.
	/// </summary>
	public virtual void buildM(Transform buildNow, int loadIndex) {				
		addToGamObjHash(buildNow);
		
		buildNow.gameObject.tag = "xmlObject";					
		refMan.systemLoader().initIndividualColor(buildNow.gameObject);
		
	}
	
	public virtual void buildXMLHead(Transform buildNow ){
		string nodeName = buildNow.name;
	
		if (nodeName == "Anatomy") {
			
			// Unlike buildG, this writes a complete element with fixed attributes, and the element
			// is closed at once.
			xmlStr += "<g id=\"" + buildNow.GetInstanceID() + "\" active=\"false\" size=\"5660\" lo=\"1\">" + buildNow.name + "</g>";					
			// Indexing at the current length appends a new entry.
			initMessages[initMessages.length] = buildNow.GetInstanceID() + ",2";								
		}
	}  
	
	/// <summary>
	/// Registers one transform in the lookup tables or the pin list, then prepares its materials.
	/// The whole body is skipped for an object with no parent or one whose parent is named Body or
	/// Saved Views, so those objects get no textures either.
	/// </summary>
	public virtual void addToGamObjHash( Transform objectTransform){
		
		if(objectTransform.parent != null && objectTransform.parent.name != "Body" && objectTransform.parent.name != "Saved Views")
		{		

			string gameObjName  = objectTransform.gameObject.name;

			// Any name containing "Pin" goes to the pin manager instead of the hashtables, but its
			// materials are still processed below.
			int pinCheck = gameObjName.IndexOf("Pin");
			
			//add pin objects
			if(pinCheck != -1){
				refMan.pinManager().addPinToList(objectTransform.gameObject);
			}
				
			//do not add pin objects to gamObjHash
			else if(gameObjName != "component" && gameObjName != "Attachments" && gameObjName != "PointCacheAnimations" && gameObjName != "Animation" && gameObjName != "Diaphragm#Thorax7~100097pc"){
				// Keyed by instance ID, which is the id that buildG writes into xmlStr.
				gamObjHash[objectTransform.GetInstanceID ()] = objectTransform.gameObject;
				
				//add to hashtable for search function
				refMan.searchFunctions().addEntry(objectTransform.name, objectTransform.GetInstanceID(), objectTransform.gameObject.layer);
				
				int idCheck = gameObjName.IndexOf("~");
				
				if(idCheck != -1){
					// Takes the rest of the name after the first '~'. For example, "Femur~42"
					// gives "42". A later object with the same suffix replaces the earlier entry.
					string idNum = gameObjName.Substring(idCheck + 1,gameObjName.Length - (idCheck + 1));

					gameobjectIDHash[idNum] = objectTransform.gameObject;	//set game object in hash to
				}
				
			}

			
			// GET Transform.renderer
			
			if (objectTransform.renderer != null) {

				//GET Transform.renderer.materials
				 
				for (int d = 0; d < objectTransform.renderer.materials.Length; d++) {

					// Reading renderer.materials gives this renderer its own material instances,
					// which is why every name compared below ends in " (Instance)".
					string nameOfMaterial = objectTransform.renderer.materials[ d ].name;
					 
					// Muscle materials get only a normal map. Skeletal materials get a normal map
					// and a diffuse map, except Ligaments of the Hand. Materials with no matching
					// name keep their textures.
					if(nameOfMaterial == "Muscles-Abdomen (Instance)" ){
						objectTransform.renderer.materials[d].SetTexture( "_BumpMap", (Texture)Resources.Load( "normal_maps/muscular/Abdomen_NM_blur" ) );
					}	
						
					else if(nameOfMaterial == "Muscles-Arm_and_Hand (Instance)" ){
						objectTransform.renderer.materials[d].SetTexture("_BumpMap", (Texture)Resources.Load("normal_maps/muscular/Arm_and_Hand_NM_blur") );
					}
						
					else if(nameOfMaterial == "Muscles-Front_of_Neck_Inner_Back (Instance)" ){
						objectTransform.renderer.materials[d].SetTexture("_BumpMap", (Texture)Resources.Load("normal_maps/muscular/Front_of_Neck_Inner_Back_NM_blur") );
					}	
						
					else if(nameOfMaterial == "Muscles-Head_Muscles (Instance)" ){
						objectTransform.renderer.materials[d].SetTexture("_BumpMap", (Texture)Resources.Load("normal_maps/muscular/Head_Muscles_NM_blur") );
					}	
						
					else if( nameOfMaterial == "Muscles-Inner_Hip_Diaphragm (Instance)" ){
						objectTransform.renderer.materials[d].SetTexture("_BumpMap", (Texture)Resources.Load("normal_maps/muscular/Inner_Hip_Diaphragm_NM_blur") );
					}
						
					else if(nameOfMaterial == "Muscles-Inner_Torso_Side_of_Ribs (Instance)" ) {
						objectTransform.renderer.materials[d].SetTexture("_BumpMap", (Texture)Resources.Load("normal_maps/muscular/Inner_Torso_Side_of_Ribs_NM_blur") );
					}
						
					else if(nameOfMaterial == "Muscles-Missing_Muscles (Instance)" ){
						objectTransform.renderer.materials[d].SetTexture("_BumpMap", (Texture)Resources.Load("normal_maps/muscular/Missing_Muscles_NM_blur") );
					}
						
					else if(nameOfMaterial == "Muscles-Pec_and_Back_of_Neck (Instance)" ){
						objectTransform.renderer.materials[d].SetTexture("_BumpMap", (Texture)Resources.Load("normal_maps/muscular/Pec_and_Back_of_Neck_NM_blur") );
					}
						
					else if( nameOfMaterial == "Muscles-Upper_Leg (Instance)"  ){
						objectTransform.renderer.materials[d].SetTexture("_BumpMap", (Texture)Resources.Load("normal_maps/muscular/Upper_Leg_NM_blur") );
					}

					else if( nameOfMaterial == "Muscles-Lower_Leg (Instance)" ){
						objectTransform.renderer.materials[d].SetTexture("_BumpMap", (Texture)Resources.Load("normal_maps/muscular/Lower_Leg_NM_blur") );
					}

					else if( nameOfMaterial == "Skeletal-Femur (Instance)" ){
						// The normal map and the diffuse map come from separate resource folders,
						// normal_maps/skeletal and skeletal_maps.
						objectTransform.renderer.materials[d].SetTexture("_BumpMap", (Texture)Resources.Load("normal_maps/skeletal/Femur_NM") );
						objectTransform.renderer.materials[d].SetTexture("_MainTex", (Texture)Resources.Load("skeletal_maps/Femur_diff") );
					}
						
					else if( nameOfMaterial == "Skeletal-Fibula (Instance)" ){
						objectTransform.renderer.materials[d].SetTexture("_BumpMap", (Texture)Resources.Load("normal_maps/skeletal/Fibula_NM") );
						objectTransform.renderer.materials[d].SetTexture("_MainTex", (Texture)Resources.Load("skeletal_maps/Fibula_diff") );
					}	
						
					else if( nameOfMaterial == "Skeletal-Foot_Bones (Instance)" ){
						objectTransform.renderer.materials[d].SetTexture("_BumpMap", (Texture)Resources.Load("normal_maps/skeletal/Foot_Bones_NM") );
						objectTransform.renderer.materials[d].SetTexture("_MainTex", (Texture)Resources.Load("skeletal_maps/Foot_Bones_diff") );
					}
						
					else if( nameOfMaterial == "Skeletal-Hand_Bones (Instance)" ){
						objectTransform.renderer.materials[d].SetTexture("_BumpMap", (Texture)Resources.Load("normal_maps/skeletal/Hand_Bones_NM") );
						objectTransform.renderer.materials[d].SetTexture("_MainTex", (Texture)Resources.Load("skeletal_maps/Hand_Bones_diff") );
					}
						
					else if( nameOfMaterial == "Skeletal-Hip (Instance)" ){
						objectTransform.renderer.materials[d].SetTexture("_BumpMap", (Texture)Resources.Load("normal_maps/skeletal/Hip_NM") );
						objectTransform.renderer.materials[d].SetTexture("_MainTex", (Texture)Resources.Load("skeletal_maps/Hip_diff") );
					}
						
					else if( nameOfMaterial == "Skeletal-Missing Ligaments (Instance)" ){
						objectTransform.renderer.materials[d].SetTexture("_BumpMap", (Texture)Resources.Load("normal_maps/skeletal/Missing_Ligaments_NM") );
						objectTransform.renderer.materials[d].SetTexture("_MainTex", (Texture)Resources.Load("skeletal_maps/Missing_Ligaments_Diff") );
					}
						
					else if( nameOfMaterial == "Skeletal-Arm Elbow and Some Spinal Ligaments (Instance)" ){
						objectTransform.renderer.materials[d].SetTexture("_BumpMap", (Texture)Resources.Load("normal_maps/skeletal/Ligaments_of_the_Arm_Elbow_and_Some_Spinal_NM") );
						objectTransform.renderer.materials[d].SetTexture("_MainTex", (Texture)Resources.Load("skeletal_maps/Ligaments_of_the_Arm_Elbow_and_Some_Spinal_Diff") );
					}
						
					else if( nameOfMaterial == "Skeletal-Ligaments of the Knee Leg and Ankle (Instance)" ){
						objectTransform.renderer.materials[d].SetTexture("_BumpMap", (Texture)Resources.Load("normal_maps/skeletal/Ligaments_of_the_Knee_Leg_and_Ankle_Diffuse_NM") );
						objectTransform.renderer.materials[d].SetTexture("_MainTex", (Texture)Resources.Load("skeletal_maps/Ligaments_of_the_Knee_Leg_and_Ankle_Diff") );
					}
						
					//no normal map for this one 
					else if( nameOfMaterial == "Skeletal-Ligaments of the Hand (Instance)" ){
						objectTransform.renderer.materials[d].SetTexture("_MainTex", (Texture)Resources.Load("skeletal_maps/Ligaments_of_the_Hand_Diff" ) );
					}
						
					else if( nameOfMaterial == "Skeletal-Mandible (Instance)" ){
						objectTransform.renderer.materials[d].SetTexture("_BumpMap", (Texture)Resources.Load("normal_maps/skeletal/Mandible_NM") );
						objectTransform.renderer.materials[d].SetTexture("_MainTex", (Texture)Resources.Load("skeletal_maps/Mandible_diff") );
					}
						
					else if( nameOfMaterial == "Skeletal-Ribcage (Instance)" ){
						objectTransform.renderer.materials[d].SetTexture("_BumpMap", (Texture)Resources.Load("normal_maps/skeletal/Ribcage_NM") );
						objectTransform.renderer.materials[d].SetTexture("_MainTex", (Texture)Resources.Load("skeletal_maps/Ribcage_diff") );
					}
						
					else if( nameOfMaterial == "Skeletal-Sacrum_Lower_Spine (Instance)" ){
						objectTransform.renderer.materials[d].SetTexture("_BumpMap", (Texture)Resources.Load("normal_maps/skeletal/Sacrum_Lower_Spine_NM") );
						objectTransform.renderer.materials[d].SetTexture("_MainTex", (Texture)Resources.Load("skeletal_maps/Sacrum_Lower_Spine_diff") );
					}
						
					else if( nameOfMaterial == "Skeletal-Shoulder_Arm (Instance)" ){
						objectTransform.renderer.materials[d].SetTexture("_BumpMap", (Texture)Resources.Load("normal_maps/skeletal/Shoulder_Arm_NM") );
						objectTransform.renderer.materials[d].SetTexture("_MainTex", (Texture)Resources.Load("skeletal_maps/Shoulder_Arm_diff") );
					}		
						
					else if( nameOfMaterial == "Skeletal-Skull_Back (Instance)" ){
						objectTransform.renderer.materials[d].SetTexture("_BumpMap", (Texture)Resources.Load("normal_maps/skeletal/Skull_Back_NM") );
						objectTransform.renderer.materials[d].SetTexture("_MainTex", (Texture)Resources.Load("skeletal_maps/Skull_Back_diff" ) );
					}
						
					else if( nameOfMaterial == "Skeletal-Skull_Front (Instance)" ){
						// This path uses a dash before NM, unlike the other normal maps.
						objectTransform.renderer.materials[d].SetTexture("_BumpMap", (Texture)Resources.Load("normal_maps/skeletal/Skull_Front-NM") );
						objectTransform.renderer.materials[d].SetTexture("_MainTex", (Texture)Resources.Load("skeletal_maps/Skull_Front_diff") );
					}
						
					else if( nameOfMaterial == "Skeletal-Skull_Inner (Instance)" ){
						objectTransform.renderer.materials[d].SetTexture("_BumpMap", (Texture)Resources.Load("normal_maps/skeletal/Skull_Inner_NM") );
						objectTransform.renderer.materials[d].SetTexture("_MainTex", (Texture)Resources.Load("skeletal_maps/Skull_Inner_diff") );
					}
						
					else if( nameOfMaterial == "Skeletal-Spine_Upper (Instance)" ){
						objectTransform.renderer.materials[d].SetTexture("_BumpMap", (Texture)Resources.Load("normal_maps/skeletal/Spine_Upper_NM") );
						objectTransform.renderer.materials[d].SetTexture("_MainTex", (Texture)Resources.Load("skeletal_maps/Spine_Upper_diff") );
					}
						
					else if( nameOfMaterial == "Skeletal-Tibia (Instance)" ){
						objectTransform.renderer.materials[d].SetTexture("_BumpMap", (Texture)Resources.Load("normal_maps/skeletal/Tibia_NM") );
						objectTransform.renderer.materials[d].SetTexture("_MainTex", (Texture)Resources.Load("skeletal_maps/Tibia_diff") );
					}
						
					else if( nameOfMaterial == "Skeletal-Cartilage and Discs (Instance)" ){
						objectTransform.renderer.materials[d].SetTexture("_BumpMap", (Texture)Resources.Load("normal_maps/skeletal/Cartilage_and_Discs_NM") );
						objectTransform.renderer.materials[d].SetTexture("_MainTex", (Texture)Resources.Load("skeletal_maps/Cartilage_and_Discs_diff") );
					}
						
					else if( nameOfMaterial == "Skeletal-Teeth (Instance)" ){
						objectTransform.renderer.materials[d].SetTexture("_BumpMap", (Texture)Resources.Load("normal_maps/skeletal/Teeth_NM") );
						objectTransform.renderer.materials[d].SetTexture("_MainTex", (Texture)Resources.Load("skeletal_maps/Teeth_diff") );
					}
					
					//store target shaders for fadeout
					
					shaderHash[  objectTransform.renderer.materials[ d ].name  ] = objectTransform.renderer.materials[ d ].shader;
					
					// Both checks rely on Unity's object test, so the swapper is consulted only
					// when the reference manager and its texture swapper are present.
					if(refMan){
						if(refMan.textureSwapper()){
							refMan.textureSwapper().checkIfAssociationNeeded( objectTransform.gameObject.name, objectTransform.renderer.materials[ d ] );
						}
					}
					
				}

			}
			
		}
	}

}
