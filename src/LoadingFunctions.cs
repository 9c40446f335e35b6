using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[System.Serializable]
public class LoadingFunctions : MonoBehaviour{
	
	// referenced script(s)
	ReferenceManager referenceManager;
	Main_VB mainScriptReference;
	XMLFunctions xmlFunctionsReference;
	VisibilityFunctions visibilityFunctionsReference;
	LabelFunctions labelFunctionsReference;
	CameraFunctions cameraFunctionsReference;
	UtilityFunctions utilityFunctionsReference;
	TimelineManagerFunctions timelineManagerFunctionsReference;
	CannedAnimationFunctions cannedAnimationFunctionsReference;
	systemLoadingBar systemLoadingBarReference;
	SearchFunctions searchFunctionsReference;
	
	// anatomy scene object
	public GameObject sceneA;
	private bool tryingToDie = false;

	// hit list for getting rid of creepy blood vessels
	public Transform veinsA;
	public Transform veinsB;
	public Transform arteriesA;
	public Transform arteriesB;

   public float redComponent;
   public float blueComponent;
   public float greenComponent;
 
   public float redFloat;
   public float blueFloat;
   public float greenFloat;

   public int colorCount   = 0;
	
	
	
	// variables for streaming scenes where the initial scene load started, and completed
	public bool loadedSceneA 	= false;

	// reference to the currently playing animation
	public Animation	cannedAnimation;
	
	void Awake(){
		//gather script references
		referenceManager = (ReferenceManager)GameObject.Find("RefMan").GetComponent("ReferenceManager");
		mainScriptReference = (Main_VB)GetComponent("Main_VB");
		xmlFunctionsReference = (XMLFunctions)GetComponent("XMLFunctions");
		visibilityFunctionsReference = (VisibilityFunctions)GetComponent("VisibilityFunctions");
		labelFunctionsReference = (LabelFunctions)GetComponent("LabelFunctions");
		cameraFunctionsReference = (CameraFunctions)GetComponent("CameraFunctions");
		utilityFunctionsReference = (UtilityFunctions)GetComponent("UtilityFunctions");
		timelineManagerFunctionsReference = (TimelineManagerFunctions)GetComponent("TimelineManagerFunctions");
		cannedAnimationFunctionsReference = (CannedAnimationFunctions)GetComponent("CannedAnimationFunctions");
		searchFunctionsReference = (SearchFunctions)GetComponent("SearchFunctions");
		GameObject systemLoadBarFill = GameObject.Find("systemLoadBarFill");
		systemLoadingBarReference = (systemLoadingBar)systemLoadBarFill.GetComponent("systemLoadingBar");
			//only exist on the loading scene
		
		sceneA = GameObject.Find("Anatomy");
	}
	
	void Start(){
		StartCoroutine(loadStreamLvl());
	}
	
	
	// load streamed levels
	IEnumerator loadStreamLvl(){
		// loadedSceneA is set on the first pass so the loading bar is initialised only once;
		// nothing happens when level 2 cannot be streamed yet.
		if(!loadedSceneA && Application.CanStreamedLevelBeLoaded(2)){
			systemLoadingBarReference.initialized = true;
			
			loadedSceneA = true;
			
			yield return null;
		}
	}
	
	
	
	// function to add an object to each exception group
	// if you want to add something to an exception group, just run addExceptionGroup
	void addExceptionGroup(string objName){
		// Names not found are logged and skipped, so a missing structure never adds a null entry.
		
		GameObject newException = GameObject.Find(objName);
		
		if(newException != null){
			mainScriptReference.exceptionObjectGroups.Add(newException);
		}
		else{
			Debug.Log(objName + " does not exist; no exception added.");
		}
	}
	void addExceptionList(ExceptionList newList){
		mainScriptReference.exceptionObjectLists.Add(newList);
	}
	
	
	
	//WebPlayer only callback function that is called when the level is loaded.
	//Level numbers in WebPlayer are always offset by one. Because Unity adds the initial scene as a invisible level number (0)
	void initializeMaleFemale(){
	
	}
	
	void OnLevelWasLoaded(int level){
		
		// Unity reports the loaded level one higher than the scene called, so the value is shifted
		// down before use; level 0 after the shift skips all setup below.
		level--; // for some reason, when loading any scene, it will say that the scene called is actually 1 greater (including command-line loading, and player loading)

		Debug.Log("LOADED: " + level);
		
		// The loading bar is looked up only on the loading scene, so it can be null here.
		if(systemLoadingBarReference != null)
			systemLoadingBarReference.loadedFirstScene = true;

		
		
		// load_content is read but does not change anything in this method.
		int load_content = PlayerPrefs.GetInt("_load_content");
		
		if(level > 0)
		{
		    // the streamed body part files need to be initialized here:
			
			// these files were causing hangups while loaded
			addExceptionGroup("Frontal#dummy~001096");
			addExceptionGroup("Occipital#dummy~001121");
			addExceptionGroup("Temporal, R#dummy~001111");
			addExceptionGroup("Temporal, L#dummy~001101");
			addExceptionGroup("Ethmoid#~001135");
			addExceptionGroup("Sphenoid#dummy~001142");
			addExceptionGroup("Hip bones (innominate bones, os coxae), L#dummy~001002");
	        addExceptionGroup("Hip bones (innominate bones, os coxae), R#dummy~001009");	
			addExceptionGroup("Deltoid, R#dummy~100088");
	        addExceptionGroup("Deltoid, L#dummy~100083");
			addExceptionGroup("Longissimus (intermediate tract), R#dummy~1000649");
			addExceptionGroup("Iliocostalis (lateral tract), R#dummy~1000656");
			addExceptionGroup("Longissimus (intermediate tract), L#dummy~1000602");
			addExceptionGroup("Iliocostalis (lateral tract), L#dummy~1000606");
			addExceptionGroup("Mandible#dummy~001088");
			
			// Each ExceptionList groups structures that are hidden and shown as a unit, apart from
			// the normal rule that hiding a structure removes it entirely.
			ExceptionList subList;
			
			// these groups are self-contained and break the rule of "once you hide a structure from one illustration, it's gone entirely"
	        subList = new ExceptionList();
	        subList.addExceptionObject("Iliotibial (Maissiat's) tract (band), R#female~1000467");
			subList.addExceptionObject("Tensor fascia lata (fasciae latae), R#female~1000469");
			addExceptionList(subList);
			
			subList = new ExceptionList();
			subList.addExceptionObject("Iliotibial (Maissiat's) tract (band), L#female~1000476");
			subList.addExceptionObject("Tensor fascia lata (fasciae latae), L#female~1000477");
			addExceptionList(subList);
			
			subList = new ExceptionList();
			subList.addExceptionObject("Gastrocnemius (triceps surae, part), R#~1000187");
			subList.addExceptionObject("Achilles tendon (calcaneal tendon, triceps surae, part), R#~100015");
			addExceptionList(subList);
			
			subList = new ExceptionList();
			subList.addExceptionObject("Gastrocnemius (triceps surae, part), L#~1000186");
			subList.addExceptionObject("Achilles tendon (calcaneal tendon, triceps surae, part), L#~100014");
			addExceptionList(subList);
			
			subList = new ExceptionList();
			subList.addExceptionObject("Longus colli (vertical), R#~1000643");
			subList.addExceptionObject("Longus colli (inferior oblique), R#~1000644");
			subList.addExceptionObject("Longus colli (superior oblique), R#~1000645");
			addExceptionList(subList);
			
			subList = new ExceptionList();
			subList.addExceptionObject("Longus colli (vertical), L#~1000638");
			subList.addExceptionObject("Longus colli (inferior oblique), L#~1000639");
			subList.addExceptionObject("Longus colli (superior oblique), L#~1000637");
			addExceptionList(subList);
			
			subList = new ExceptionList();
			subList.addExceptionObject("Biceps brachii, short head, R#~100054");
			subList.addExceptionObject("Biceps brachii, long head, R#~100052");
			addExceptionList(subList);
			
			subList = new ExceptionList();
			subList.addExceptionObject("Biceps brachii, short head, L#~100053");
			subList.addExceptionObject("Biceps brachii, long head, L#~100051");
			addExceptionList(subList);
			
			subList = new ExceptionList();
			subList.addExceptionObject("Triceps (triceps brachii), lateral head, R#~1000443");
			subList.addExceptionObject("Triceps (triceps brachii), long head, R#~1000445");
			subList.addExceptionObject("Triceps (brachii), medial head, R#~1000439");
			subList.addExceptionObject("Triceps (triceps brachii) tendon, R#~1000441");
			addExceptionList(subList);
			
			subList = new ExceptionList();
			subList.addExceptionObject("Triceps (triceps brachii), lateral head, L#~1000442");
			subList.addExceptionObject("Triceps (triceps brachii), long head, L#~1000444");
			subList.addExceptionObject("Triceps (triceps brachii) tendon, L#~1000440");
			subList.addExceptionObject("Triceps (brachii), medial head, L#~1000438");
			addExceptionList(subList);
			
			// Find returns null when "component" is absent, and the parent assignment would then
			// throw; reparenting must come before xmlGen so sceneA contains the body parts.
			GameObject componentRoot = GameObject.Find("component");
			componentRoot.transform.parent = sceneA.transform; // Assign the body parts to Scene A :: original: (/dae/human/component)
			componentRoot.transform.position = sceneA.transform.position;
			
			// Pins, search and timeline are started after xmlGen, which receives sceneA.
			xmlFunctionsReference.xmlGen(sceneA);
			
			referenceManager.pinManager().makePinRelations();
	
			searchFunctionsReference.initialize();
	
			Debug.Log ("Loading Timeline Init");
			timelineManagerFunctionsReference.initTimeline(string.Empty);
	
			// Pins are hidden only after makePinRelations has run.
			referenceManager.pinManager().hideAllPins();
			
			// the body is indexed: the GUI leaves the loading screen
			mainScriptReference.readyForGUI = true;
			referenceManager.guiController().setContentWasLoaded();
		}
	}
	
	
	/// <summary>
	/// Marks every material on "secretObject" objects as DontDestroyOnLoad so they outlive a scene
	/// load, then retags the objects "solidObject".
	/// </summary>
	void saveMaterials(){
		
		GameObject[] secretObjects = GameObject.FindGameObjectsWithTag("secretObject");
		// so that the secretObject object materials don't get destroyed:
		foreach(GameObject child in secretObjects){
			if(child.renderer != null)
			{
				foreach(Material childMaterial in child.renderer.materials){
					DontDestroyOnLoad(childMaterial);
				}
			}
			// The retag happens even when the object has no renderer, so every secretObject leaves
			// this method as solidObject.
			child.tag = "solidObject";
		}
	}
	
	
	
 	/// <summary>
 	/// Gives one object its own picking colour, switches its materials to the secret shaders and
 	/// registers it in colorHash; a later pass over "xmlObject" tags skips it because the tag
 	/// changes to "secretObject".
 	/// </summary>
 	public void initIndividualColor(GameObject obj){
 // this initializes each individual object
       	// colorCount is shared with initColors and never reset here, so every call takes the next
       	// colour in the same sequence and count 0 (black) is never handed out.
       	colorCount++;
			    
		// Each channel steps by 15 and wraps at 255, so it takes 17 values (0..240). Red follows
		// the count, green advances once every 17 objects and blue once every 289 (17*17); e.g.
		// count 20 gives red 45, green 15, blue 0.
		redComponent = (15 * colorCount)%255;
        greenComponent = (15 * (Mathf.Floor(colorCount/17)))%255;
        blueComponent = (15 * (Mathf.Floor(colorCount/289)))%255;
		
		// Dividing by 255 before rounding to six decimals keeps the channel at 0..1; e.g. red 15
		// gives 15/255 = 0.058824.
		redFloat = Mathf.Round(redComponent / 255 * 1000000)/1000000;
		greenFloat = Mathf.Round(greenComponent / 255 * 1000000)/1000000;
		blueFloat = Mathf.Round(blueComponent / 255 * 1000000)/1000000;
        
        Color secretColor = new Color(redFloat , greenFloat, blueFloat); // create a custom color
		
		if(obj.renderer != null){
			foreach(Material m in obj.renderer.materials){
                    // The order of shader swaps matters: each SetColor or SetTexture writes a
                    // property while a given shader is active, and the material finishes on
                    // secretShader.
                    m.shader = mainScriptReference.revealSecretShader; // set the shader to secret
                    m.SetColor("_SecretColor", secretColor); // set the material's color to the secret color
                    m.shader = mainScriptReference.transSecretShader;
                    // m.color and m.mainTexture are read while transSecretShader is active, so
                    // they reflect what that shader exposes at this point.
                    m.SetColor("_OrigColor", m.color); // set the new shader's color to the old color
                    m.SetTexture("_OrigTex", m.mainTexture); // set the new shader's texture to the old texture
                    m.shader = mainScriptReference.secretShader;
					m.SetColor("_OrigColor", m.color); // set the new shader's color to the old color
                    m.SetTexture("_OrigTex", m.mainTexture); // set the new shader's texture to the old texture
            }
        }
		// The key holds the 0..255 components rather than the rounded floats, so the colour read
		// back at picking must be mapped to the same scale before the lookup.
		Vector3 hashKey = new Vector3(redComponent, greenComponent, blueComponent); // we want to create a lookup table from the object's color to the object
		
		// Assigning through the indexer replaces any earlier object with the same colour instead
		// of throwing, so a repeated colour quietly points at the newer object.
		mainScriptReference.colorHash[hashKey] = obj;
		obj.tag = "secretObject"; // and finally, tag it as having already been initialized
	}
	
	
	
	/// <summary>
	/// Same colour assignment as initIndividualColor, applied to every object tagged "xmlObject";
	/// it continues colorCount rather than starting again.
	/// </summary>
	void initColors(){ // initialize all colors for referenced selection
		
        GameObject[] xmlObjects = GameObject.FindGameObjectsWithTag("xmlObject");
		
		foreach(GameObject x in xmlObjects){
    	    colorCount++;
			    
			redComponent = (15 * colorCount)%255;
            greenComponent = (15 * (Mathf.Floor(colorCount/17)))%255;
            blueComponent = (15 * (Mathf.Floor(colorCount/289)))%255;
			
			redFloat = Mathf.Round(redComponent / 255 * 1000000)/1000000;
			greenFloat = Mathf.Round(greenComponent / 255 * 1000000)/1000000;
			blueFloat = Mathf.Round(blueComponent / 255 * 1000000)/1000000;
            
            Color secretColor = new Color(redFloat , greenFloat, blueFloat); // create a custom color
			if(x.renderer != null){
    			foreach(Material m in x.renderer.materials){
                    m.shader = mainScriptReference.revealSecretShader; // set the shader to secret
                    m.SetColor("_SecretColor", secretColor); // set the material's color to the secret color
                    m.shader = mainScriptReference.transSecretShader;
                    m.SetColor("_OrigColor", m.color); // set the new shader's color to the old color
                    m.SetTexture("_OrigTex", m.mainTexture); // set the new shader's texture to the old texture
                    m.shader = mainScriptReference.secretShader;
					m.SetColor("_OrigColor", m.color); // set the new shader's color to the old color
                    m.SetTexture("_OrigTex", m.mainTexture); // set the new shader's texture to the old texture
                }
            }
            Vector3 hashKey = new Vector3(redComponent, greenComponent, blueComponent); // we want to create a lookup table from the object's color to the object
			mainScriptReference.colorHash[hashKey] = x;
			// Retagging takes the object out of the "xmlObject" set, so running this again does
			// not recolour it.
			x.tag = "secretObject"; // and finally, tag it as having already been initialized
		}
		
		xmlObjects = null;
	}
	
	/// <summary>
	/// tryingToDie makes teardown run once; later calls end at once. Camera animation and labels
	/// stop first, then one frame passes before objects that depend on the scene are destroyed.
	/// </summary>
	IEnumerator prepareToDie(object inValue) {
		if ( !tryingToDie ) {
			tryingToDie	= true;
			
			cameraFunctionsReference.animating		= false;
			labelFunctionsReference.drawLabels	= false;
		
			// allow other stuff to happen for a frame
			yield return null;
			
			// destory parts depending on the scene objects
			Destroy(GameObject.Find("Anatomy"));
			Destroy(GameObject.Find("Saved Views"));
			Destroy(GameObject.Find("GUI"));
			
			Destroy(GameObject.Find("Main Camera"));
			Destroy(GameObject.Find("GUI Camera"));
			
			// destroy stuff from inside body object
			Destroy(GameObject.Find("Body").GetComponent("CameraFunctions"));
			Destroy(GameObject.Find("Body").GetComponent("CannedAnimationFunctions"));
			Destroy(GameObject.Find("Body").GetComponent("GUIFunctions"));
			Destroy(GameObject.Find("Body").GetComponent("KeyboardMouseFunctions"));
			Destroy(GameObject.Find("Body").GetComponent("LabelFunctions"));
			Destroy(GameObject.Find("Body").GetComponent("Main_VB"));
			Destroy(GameObject.Find("Body").GetComponent("MovieImageAssetFunctions"));
			Destroy(GameObject.Find("Body").GetComponent("SelectionFunctions"));
			Destroy(GameObject.Find("Body").GetComponent("TimelineManagerFunctions"));
			Destroy(GameObject.Find("Body").GetComponent("UtilityFunctions"));
			Destroy(GameObject.Find("Body").GetComponent("VisibilityFunctions"));
			Destroy(GameObject.Find("Body").GetComponent("XMLFunctions"));
			
			// allow other stuff to happen for a frame
			yield return null;
			
			Destroy(GameObject.Find("Body"));
			
			// ExternalCall sends the page the "unityReadyToDie" message with a single string
			// argument.
			Application.ExternalCall("unityReadyToDie", "placeholder");
		}
	}

}
