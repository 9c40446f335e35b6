/*
 * Reads muscle-action records from three XML text assets under Resources: the action list,
 * per-action description text and per-action camera subviews. For a chosen action it instantiates
 * an animation prefab under a shared parent object and drives playback through the legacy
 * Animation component. Start must read the action list before the subviews, because subviews
 * attach only to actions already in animationList; the scene's point-cache objects are then found
 * and hidden. loadAnimation replaces the previous animation, shows the matching point cache,
 * rebuilds the anatomy hashtables through the reference manager and fades the first subview's
 * anatomy. Update and seekAnimation keep currentTime in seconds and send it to the active
 * point-cache object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class ActionAnimationManager : MonoBehaviour
{  
	//Animation Objects
	private GameObject parentObj; //our parent object for the animation

	private bool animationIsVisible;
	
	//The loaded Animation Object
	private GameObject loadedAnimationPrefab; //the prefab of the animation
	private GameObject loadedAnimationObj; // the animation game object being loaded in
	private Animation loadedAnimation;    // our animation object

	private string aniName;
	
	/// <summary>
	/// Index into animationList of the loaded action. It is -1 until loadAnimation runs, so every
	/// method that reads animationList[aniIndex] needs a load first.
	/// </summary>
	private int aniIndex;

	private string currentInfo;

	private float animationLength = 0.0f; //time length of animation
	/// <summary>
	/// Kept in seconds, derived as normalizedTime * animationLength, so it lies between 0 and
	/// animationLength after wrapping.
	/// </summary>
	private float currentTime = 0.0f;    //time we are currently in our animation
	/// <summary>
	/// Update compares this to the literal strings "PLAY" and "PAUSE", so only those two values are
	/// meaningful.
	/// </summary>
	private string playState;   //state of animation currently - PLAY or PAUSE


	private ReferenceManager refMan;
	private Vector2 scrollPos;
	
	//animations
	public List<ActionAnimationObject> animationList;

	/// <summary>
	/// Maps a point-cache name from the action XML to the scene GameObject of that name; filled
	/// once by registerPointCaches.
	/// </summary>
	private Hashtable pointCacheHash;
	/// <summary>
	/// Maps an action id to its description text, read by loadAnimation into currentInfo.
	/// </summary>
	private Hashtable actionsInfoHash;

	private string animationPath = "Animations/";

	private bool animationModeOn = false;
	public Hashtable objectsHash;
	/// <summary>
	/// Keyed by anatomy ID; fade lists in subviews are resolved through it, and it is replaced on
	/// every registerActionAnatomy.
	/// </summary>
	public Hashtable objectsAnatomyIDHash;
	public Hashtable colorsHash;
	public Hashtable shadersHash;
	
	/// <summary>
	/// Objects made transparent for the current subview, so switchToSubview can show them again
	/// before applying new fades. It is null after unloadAnimation.
	/// </summary>
	private List<GameObject> currentFades;
	
	/// <summary>
	/// -1 before any load, reset to 0 by each successful load and changed only by switchToSubview.
	/// </summary>
	public int currentSubIndex = 0;
	private string currentSubName = string.Empty;
	
	public void Awake()
	{
		//set move on to false
		animationModeOn = false;
		playState = "PAUSE";
		
		aniName = string.Empty;
		
		aniIndex = -1;
		
		// Requires scene objects named RefMan and Body/Anatomy/Animation. GameObject.Find returns
		// null for a missing path, and the calls that follow would then throw.
		refMan = GameObject.Find("RefMan").GetComponent("ReferenceManager") as ReferenceManager;
				
		parentObj = GameObject.Find("Body/Anatomy/Animation");
		
		currentSubName = string.Empty;
		
		currentSubIndex = -1;
	}
	
	public void Start()
	{
		animationList = new List<ActionAnimationObject>();
		
		pointCacheHash = new Hashtable();
		actionsInfoHash = new Hashtable();
		
		// The order matters: readActionSubviews looks up actions by id, so readAnimations must
		// fill animationList first, and point caches are registered from the finished list.
		readAnimations("actions_everyview");		
		readActionInfo("actions_info");
		readActionSubviews("actions_view_versions");
		
		registerPointCaches(animationList);
		
	}
	
	public void registerPointCaches(List<ActionAnimationObject> aList)
	{
		GameObject pointGob = null;
		for(int i = 0; i < aList.Count; i ++)
		{
			if(aList[i].pointcache != null && aList[i].pointcache != string.Empty)
			{
				// Names with no matching scene object are skipped, so those actions get no point
				// cache.
				pointGob = GameObject.Find("Body/Anatomy/PointCacheAnimations/" + aList[i].pointcache);
				if(pointGob != null)
				{
					// Actions that share a point cache name register the same object once.
					pointCacheHash[aList[i].pointcache] = pointGob;
					// Every cache starts hidden; only preparePointCache turns one back on.
					pointGob.active = false;
				}
			}
		}
	}

	//All previous annotation data stored in the xml files - read the xml		
	public void readAnimations(string fileName)
	{
	
		// A missing asset leaves the list unchanged, with no error.
		TextAsset XMLAsset = Resources.Load("qv_files/" + fileName) as TextAsset;
		
		//XML name to check
		string tagNameCheck = string.Empty;
		string tagValue = string.Empty;
		string idAtt = string.Empty;
		string animationAtt = string.Empty;
		string regionAtt = string.Empty;
		string pointcacheAtt = null;

				
		if(XMLAsset != null)
		{
			XmlTextReader reader = new XmlTextReader(new System.IO.StringReader(XMLAsset.text));
			// With no resolver, external DTDs and entities in the file are not fetched.
			reader.XmlResolver = null;
        
			//read through our xml doc
			while (reader.Read()) 
			{
				switch (reader.NodeType) 
				{
					case XmlNodeType.Element:
						//read element
						tagNameCheck = reader.GetAttribute("name");
						idAtt = reader.GetAttribute("id");
						animationAtt =  reader.GetAttribute("animation");
						regionAtt   = reader.GetAttribute("region");
						pointcacheAtt = reader.GetAttribute("pointcache");
						
						if(tagNameCheck != null)
						{
							if(reader.Read()) // read text between element
							{
								tagValue = reader.Value;

								ActionAnimationObject aObj = new ActionAnimationObject(tagValue,tagNameCheck,idAtt,animationAtt,regionAtt, pointcacheAtt);
								animationList.Add(aObj);
											
							}
						}					
						break;
				}
			}
		}
		
		XMLAsset = null;
	}

	public void readActionInfo(string fileName)
	{
		TextAsset XMLAsset = Resources.Load("qv_files/" + fileName) as TextAsset;
		
		//XML name to check
		string tagValue = string.Empty;
		string idAtt = string.Empty;

				
		if(XMLAsset != null)
		{
			XmlTextReader reader = new XmlTextReader(new System.IO.StringReader(XMLAsset.text));
			reader.XmlResolver = null;
        
			//read through our xml doc
			while (reader.Read()) 
			{
				switch (reader.NodeType) 
				{
					case XmlNodeType.Element:
						//read element
						idAtt = reader.GetAttribute("id");
						
						if(idAtt != null)
						{
							if(reader.Read()) // read text between element
							{
								tagValue = reader.Value;
								// Hashtable.Add throws on a repeated key, so each id may appear
								// only once in the info file.
								actionsInfoHash.Add(idAtt, tagValue);
											
							}
						}					
						break;
				}
			}
		}
		
		XMLAsset = null;
	}
	
	public void readActionSubviews(string fileName)
	{
		TextAsset XMLAsset = Resources.Load("qv_files/" + fileName) as TextAsset;
		
		//XML name to check
		string idAtt = string.Empty;
		string currentID = string.Empty;
		string cameraAtt = string.Empty;
		string fadesAtt = null;
		string subviewName = string.Empty;

				
		if(XMLAsset != null)
		{
			XmlTextReader reader = new XmlTextReader(new System.IO.StringReader(XMLAsset.text));
			reader.XmlResolver = null;
        
			//read through our xml doc
			while (reader.Read()) 
			{
				switch (reader.NodeType) 
				{
					case XmlNodeType.Element:
						//read element
						idAtt = reader.GetAttribute("id");
						
						// An element without an id keeps the last id seen, so nested elements with
						// a camera attribute attach to the enclosing action. For example, <action
						// id="12"><view camera="0|5|10"/></action> adds one subview to action 12.
						if(idAtt != null)
							currentID = idAtt;
						
						cameraAtt =  reader.GetAttribute("camera");
						fadesAtt   = reader.GetAttribute("fades");
						
						subviewName = reader.GetAttribute("name");
						if(subviewName == null)
							subviewName = string.Empty;
						
						if(cameraAtt != null)
						{
							// Subviews whose id matches no loaded action are dropped.
							if(doesAnimationExist(currentID))
							{
								getActionAnimationObject(currentID).subviews.Add(new ActionSubview(cameraAtt,fadesAtt));		
								// The name is set after construction on the subview just added,
								// which is always the last entry.
								getActionAnimationObject(currentID).subviews[getActionAnimationObject(currentID).subviews.Count-1].subviewName = subviewName;
							}							

						}					
						break;
				}
			}
		}
		
		XMLAsset = null;
	}
	
	public bool animationModeIsOn()
	{
		return animationModeOn;
	}
	
	public float getCurrentTime()
	{
		return currentTime;
	}
	
	public void setCurrentTime(float setTime)
	{
		currentTime = setTime;
	}
	
	public string getPlayState()
	{
		return playState;
	}
	
	public bool isLoopModeOn()
	{
		bool setting = false;
		if(loadedAnimation != null && loadedAnimation.wrapMode == WrapMode.Loop)
			setting = true;
		
		return setting;
	}
	
	public void enableLoopMode(bool setting)
	{
		if(loadedAnimation != null)
			if(setting)
				loadedAnimation.wrapMode = WrapMode.Loop;
			else
				loadedAnimation.wrapMode = WrapMode.Once;
	}
	
	
	public void presentTimeSlider(Rect region)
	{
		
		// A moved slider pauses, seeks, then plays and pauses again. This leaves the clip at the
		// new time with speed 0 and playState "PAUSE".
		float aTime = GUI.HorizontalSlider(region,currentTime,0, animationLength );
		if(aTime != currentTime)
		{
			pauseAnimation();
			seekAnimation(aTime);
			
			playAnimation();
			pauseAnimation();
		}
	}
	
	/// <summary>
	/// Linear scan over every entry that compares uID; it does not stop at the first match.
	/// </summary>
	public bool doesAnimationExist(string actionID)
	{
		bool exists = false;
		
		for(int i = 0; i < animationList.Count; i ++)
		{
			if(animationList[i].uID == actionID)
				exists = true;
		}

		
		return exists;
	}
	
	public ActionAnimationObject getActionAnimationObject(int animationIndex)
	{
		return animationList[animationIndex];
	}
	
	public ActionAnimationObject getCurrentActionAnimationObject()
	{
		return animationList[aniIndex];
	}
	
	public string getCurrentActionSubviewName()
	{
		return currentSubName;
	}
	
	public string getCurrentInfo()
	{
		return currentInfo;
	}
	
	/// <summary>
	/// Because the scan runs to the end, the last entry with a matching uID wins; it returns null
	/// if none match.
	/// </summary>
	public ActionAnimationObject getActionAnimationObject(string actionID)
	{
		ActionAnimationObject actionObj = null;
		for(int i = 0; i < animationList.Count; i ++)
		{
			if(animationList[i].uID == actionID)
				actionObj = animationList[i];
		}
		return actionObj;
	}
	
	
	public void preparePointCache(ActionAnimationObject actionObj)
	{
		foreach(DictionaryEntry key in pointCacheHash)
		{
			// Only the entry named by this action is activated; all others are hidden.
			if(key.Key as string != actionObj.pointcache)
				(key.Value as GameObject).active = false;
			else
			{
				(key.Value as GameObject).active = true;
				
				// The world rotation is set to 180 degrees about Y, the same rotation
				// loadAnimation gives the animation parent.
				Vector3 rotTemp = new Vector3(0,180,0);
				Quaternion targRotation = (key.Value as GameObject).transform.rotation;
				targRotation.eulerAngles = rotTemp;
				(key.Value as GameObject).transform.rotation = targRotation;
				
			}
		}
	}
	
	public void hideAllPointCaches()
	{
		foreach(DictionaryEntry key in pointCacheHash)
			(key.Value as GameObject).active = false;
	}
	
	public void loadAnimation(string actionID)
	{
		for(int i = 0; i < animationList.Count; i ++)
		{
			// Every matching index is loaded in turn, so with duplicate ids the last one stays
			// loaded.
			if(animationList[i].uID == actionID)
				loadAnimation(i);
		}
	}
	
	public void loadAnimation(int animationIndex)
	{
		
		pauseAnimation();
		
	
		ActionAnimationObject actionObj = animationList[animationIndex];
		aniName = actionObj.name;
		// The index and name are updated before the prefab is checked, so a missing prefab still
		// changes the current action while animation mode stays off.
		aniIndex = animationIndex;
		

		// Unloading clears loadedAnimation, so the null check below fails if the prefab is not
		// found.
		unloadAnimation();

		
		//first instantiate animation prefab object - The skeletal mesh animation
		loadedAnimationPrefab = Resources.Load(animationPath + actionObj.fileName) as GameObject;
		
		if(loadedAnimationPrefab != null)
		{
			Debug.Log("Got Animation Resource!");
			
			loadedAnimationObj = Instantiate(loadedAnimationPrefab, 
							new Vector3(0,0,0), Quaternion.identity) as GameObject;
			
			loadedAnimationObj.transform.parent = parentObj.transform;
			
			// The parent is reset on every load: placed at the origin, turned 180 degrees about Y
			// and scaled by 10. The child's local transform is then reset so it inherits exactly
			// this transform.
			Vector3 parentRot = new Vector3(0,180,0);
			Quaternion parentRotation = parentObj.transform.rotation;
			parentRotation.eulerAngles = parentRot;
			parentObj.transform.rotation = parentRotation;
			parentObj.transform.position = new Vector3(0,0,0);
			parentObj.transform.localScale = new Vector3(10,10,10);
										
			//adjustment since the mesh system prefab is being applied to transform
			loadedAnimationObj.transform.localEulerAngles = new Vector3(0,0,0);
			loadedAnimationObj.transform.position = new Vector3(0,0,0);
			loadedAnimationObj.transform.localScale = new Vector3(1,1,1);
			
			loadedAnimation = loadedAnimationObj.animation; //get animation from obj object
			
			
			
		}
		
		if(loadedAnimation != null)
		{
			Debug.Log("Loaded Animation Successfully!");
			
			animationModeOn = true;
			
			pauseAnimation();
			
			animationLength = loadedAnimation.clip.length;
			currentTime = 0;
			
			preparePointCache(actionObj);
			

			// Must run before the fades below, because they look up objects in
			// objectsAnatomyIDHash, which this call rebuilds from the new instance.
			registerActionAnatomy(loadedAnimationObj);
			
			loadedAnimation.wrapMode = WrapMode.Loop;
			
			if(actionsInfoHash.ContainsKey(animationList[aniIndex].uID))
				currentInfo = actionsInfoHash[animationList[aniIndex].uID] as string;
			else
				currentInfo = "No information found for this muscle action.";
				
			
			
			currentFades = new List<GameObject>();
			// Reads subviews[0], so every loadable action needs at least one subview. For a fade
			// list "A|B", each ID is looked up and unknown IDs are skipped.
			if(actionObj.subviews[0].fadedAnatomy != string.Empty)
			{
					char separator = '|';
					string[] fadesObj = actionObj.subviews[0].fadedAnatomy.Split(separator);
					for(int j = 0; j < fadesObj.Length; j ++)
					{
						GameObject targetObj = objectsAnatomyIDHash[fadesObj[j]] as GameObject;
						
						if(targetObj != null)
						{
							refMan.visibilityFunctions().transparentObject(targetObj);
							currentFades.Add(targetObj);
						}
						
					}
			}
			
			
			actionObj.unloadThumbnails();
			actionObj.loadThumbnails();
					
			currentSubName = actionObj.subviews[0].subviewName;
			currentSubIndex = 0;
		}
		
		// Frees assets left without references once the previous instance has been destroyed.
		Resources.UnloadUnusedAssets();
		
	}
	
	public void switchToSubview(int sub)
	{
		
		ActionAnimationObject actionObj = animationList[aniIndex];
		
		// An index at or past the subview count is ignored.
		if(sub < actionObj.subviews.Count)
		{
			if(currentFades != null)
			{
				for(int i = 0; i < currentFades.Count; i ++)
				{
					// The previous fades are restored before the new list is built, so fades never
					// build up across subviews.
					refMan.visibilityFunctions().showObject(currentFades[i]);
				
				}
			}
			
			currentFades = new List<GameObject>();
		
			if( actionObj.subviews[sub].cameraPos !=  string.Empty &&  actionObj.subviews[sub].cameraPos != null)
			{
				// The stored camera string "0|5|10" is sent to cameraMove as "0,5,10,1".
				refMan.cameraFunctions().cameraMove(actionObj.subviews[sub].cameraPos.Replace("|",",") + ",1");
			}
					
			
			
			if(actionObj.subviews[sub].fadedAnatomy !=string.Empty)
			{	
					Debug.Log("Fading: " + actionObj.subviews[sub].fadedAnatomy);
					char separator = '|';
					string[] fadesObj = actionObj.subviews[sub].fadedAnatomy.Split(separator);
					for(int j = 0; j < fadesObj.Length; j ++)
					{
						GameObject targetObj = objectsAnatomyIDHash[fadesObj[j]] as GameObject;
						
						if(targetObj != null)
						{
							refMan.visibilityFunctions().transparentObject(targetObj);
							currentFades.Add(targetObj);
						}
					}
			}
			
			currentSubName = actionObj.subviews[sub].subviewName;
			currentSubIndex = sub;	
		}
		
	}
	
	public void unloadAnimation()
	{
		// Destroy takes effect later in the frame, but the references are cleared at once so that
		// playback calls see no animation.
		if(loadedAnimationObj != null)
			Destroy(loadedAnimationObj);
		loadedAnimationObj = null;
		loadedAnimation = null;

		animationModeOn = false;
		
		hideAllPointCaches();
		
		currentFades = null;
		
	}
	
	public void playAnimation()
	{
	
		if(loadedAnimation)
		{
			// Speed is forced to 1 after Play, because pausing leaves every state at speed 0.
			loadedAnimation.Play();
			
			foreach(AnimationState anim in loadedAnimation)
			{
				anim.speed = 1;
			}
			
			playState = "PLAY";
		}
		
	}
	
	
	public void pauseAnimation()
	{
		if(loadedAnimation)
		{
			// Pausing sets the speed to 0 instead of stopping, which keeps the clip at its current
			// time.
			foreach(AnimationState anim in loadedAnimation)
			{
				anim.speed = 0;
			}
			
			playState = "PAUSE";
		}
	}
	
	public void seekAnimation(float seekTime)
	{
		//normalized time - so as a result we divide our seek time by our animation length
		
		if(loadedAnimation)
		{
			foreach(AnimationState anim in loadedAnimation)
			{
				// Seeking 3 seconds in a 12 second clip sets normalizedTime to 0.25 and
				// currentTime back to 3.
				anim.normalizedTime = seekTime/animationLength;
				currentTime = anim.normalizedTime * animationLength;
			}
			
			updatePointCache();
		}
	}
	
	public void updateAnimation()
	{
	}
	
	public void updatePointCache()
	{
		if(animationList[aniIndex].pointcache != null)
		{
			GameObject pointGob = pointCacheHash[animationList[aniIndex].pointcache] as GameObject;
			if(pointGob != null)
				pointGob.SendMessage("setAnimationTime", currentTime);
		}
	}
	
	
	public void Update()
	{
		if(loadedAnimation)
		{
			foreach(AnimationState anim in loadedAnimation)
			{
				// Under Loop, normalizedTime can pass 1, so currentTime can exceed the clip length
				// here.
				currentTime = anim.normalizedTime*animationLength;
			}
			
			
			if(playState == "PLAY")
			{
				updatePointCache();
				
				if(loadedAnimation.wrapMode == WrapMode.Loop && currentTime > animationLength)
				{
						// Wraps the time, e.g. currentTime 9 in a 4 second clip becomes 1, and
						// normalizedTime is set to 0.25.
						currentTime %= animationLength;
						foreach(AnimationState anim in loadedAnimation)
						{
							anim.normalizedTime = currentTime/animationLength;
						}
				}
					
			}
			
			//stop at end - pause buffer
			if(!loadedAnimation.isPlaying && playState != "PAUSE")
				playState = "PAUSE";
				
		}
	}
	
	public void registerActionAnatomy (GameObject rootObj)
	{
		HashObjectsGroup hashesGroup;
		
		// Builds the tables from the new animation instance. The point-cache object is then added,
		// and the tables are fetched again so the published hashtables include it.
		hashesGroup = refMan.hashGen().createHashtables(rootObj);

		if(animationList[aniIndex].pointcache != null)
		{	
			GameObject pointGob = pointCacheHash[animationList[aniIndex].pointcache] as GameObject;
			if(pointGob != null)
			{
				refMan.hashGen().addToGamObjHash(pointGob.transform);	
				refMan.hashGen().getIndividualColor(pointGob);	
			}
		}
			
		hashesGroup = refMan.hashGen().getHashtables();
		
		objectsHash = hashesGroup.gameObjectsHash;
		objectsAnatomyIDHash = hashesGroup.gameObjectsByIDsHash;
		colorsHash = hashesGroup.colorsHash;
		shadersHash = hashesGroup.shadersHash;
		
	}
}
