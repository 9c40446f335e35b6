/*
 * Holds references to the program's other function components and hands each one out through a
 * virtual accessor. The public fields are Unity-serialized and are never filled here, so each
 * accessor returns whatever was assigned to the field, or null if nothing was. The only object
 * this class builds itself is the HashObjectsGenerator, created in Awake. Callers that need it
 * must therefore run after this component's Awake. Because every accessor is virtual, a subclass
 * can override one to hand back a different object without changing its callers.
 */
using UnityEngine;

[System.Serializable] public class ReferenceManager : MonoBehaviour
{
	public Main_VB mainScriptReference; 
	public XMLFunctions xmlFunctionsReference;			
	public SelectionFunctions selectionFunctionsReference;
	public ObjectInspectionCamera objectInspectionScript; 		
	public VisibilityFunctions visibilityFunctionsReference; 
	public GUIFunctions guiFunctionsReference;		
	public LabelFunctions labelFunctionsReference; 
	public CameraFunctions cameraFunctionsReference; 
	public UtilityFunctions utilityFunctionsReference; 
	public KeyboardMouseFunctions keyboardMouseFunctionsReference; 
	public TimelineManagerFunctions timelineManagerFunctionsReference; 	
	public mobileControlFunctions mobileControlFunctionsReference; 
	public TextureSwapManager textureSwapManagerReference; 							
	public TelestraterManager telestraterManagerReference;
	public PinManager pinManagerReference;
	public QuizManager quizManagerReference;						
	public SearchFunctions searchFunctionsReference; 
	public GUIController guiControllerReference; 
	public ViewLoader viewLoaderReference;
	public ViewSaver viewSaverReference;
	public SystemLoader systemLoaderReference;
	public ActionViewBuilder quickviewMakerReference;
	public ActionAnimationManager actionAnimationManagerReference;
	public PronunciationManager pronunciationManagerReference;
	public VersionChecker versionCheckerReference;
	public ExternalAssetFunctions externalAssetFunctionsReference;
	/// <summary>
	/// Not public, so it is neither serialized nor set in the inspector; it stays null until Awake
	/// runs.
	/// </summary>
	HashObjectsGenerator hashGenerator;	
	
	public void Awake()
	{
		// Awake runs once per component instance, so each ReferenceManager owns a single generator
		// for its whole lifetime.
		hashGenerator = new HashObjectsGenerator ();		
	}
	
	/// <summary>
	/// Returns null if called before this component's Awake, for example from another component's
	/// Awake that Unity happens to run first.
	/// </summary>
	public virtual HashObjectsGenerator hashGen()
	{		
		return hashGenerator;
	}			
	
	public virtual TextureSwapManager textureSwapper()
	{
		return textureSwapManagerReference;
	}			
	
	public virtual TelestraterManager telestrater()
	{		
		return telestraterManagerReference;
	}			
	
	public virtual PinManager pinManager()
	{		
		return pinManagerReference;
	}
	
	public virtual XMLFunctions xmlFunctions()
	{
		return xmlFunctionsReference;
	}
	
	public virtual VisibilityFunctions visibilityFunctions()
	{
		return visibilityFunctionsReference;
	}
	

	public virtual Main_VB main_VB()
	{
		return mainScriptReference;
	}
	
	public virtual SelectionFunctions selectionFunctions()
	{
		return selectionFunctionsReference;
	}
	
	public virtual CameraFunctions cameraFunctions()
	{
		return cameraFunctionsReference;
	}
	
	public virtual ObjectInspectionCamera objectInspectionCamera()
	{
		return objectInspectionScript;
	}	
	
	public virtual QuizManager quizManager()
	{
		return quizManagerReference;
	}			
	
	public virtual TimelineManagerFunctions timelineManager()
	{		
		  return timelineManagerFunctionsReference;
	}			
	
	public virtual UtilityFunctions utilityFunctions()
	{
		return utilityFunctionsReference;
	}
	
	public virtual SearchFunctions searchFunctions()
	{		
		return searchFunctionsReference;
	}
	
	public virtual GUIFunctions guiFunctions()
	{
		return guiFunctionsReference;
	}
	
	public virtual GUIController guiController()
	{
		return guiControllerReference;
	}
	
	/// <summary>
	/// The accessor name differs from the field it reads: it returns viewLoaderReference.
	/// </summary>
	public virtual ViewLoader quickviewLoader()
	{
		return viewLoaderReference;
	}			
	
	/// <summary>
	/// Returns viewSaverReference.
	/// </summary>
	public virtual ViewSaver quickviewSaver()
	{
		return viewSaverReference;
	}
	
	public virtual SystemLoader systemLoader()
	{		
		return systemLoaderReference;
	}						
	
	public virtual LabelFunctions labelFunctions()
	{		
		return labelFunctionsReference;
	}											

	/// <summary>
	/// Returns the ActionViewBuilder stored in quickviewMakerReference.
	/// </summary>
	public virtual ActionViewBuilder quickviewMaker()
	{		
		return quickviewMakerReference;
	}

	public virtual ActionAnimationManager animationMan()
	{		
		return actionAnimationManagerReference;
	}
	public virtual PronunciationManager proMan()
	{
		return pronunciationManagerReference;
	}

	public virtual VersionChecker versionChecker()
	{		
		return versionCheckerReference;
	}

	public virtual ExternalAssetFunctions externalAssetFunctions()
	{		
		return externalAssetFunctionsReference;
	}		
	
	/// <summary>
	/// Unity calls this every frame while the component is enabled; it does nothing here, but being
	/// virtual it lets a subclass add per-frame work.
	/// </summary>
	public virtual void Update()
	{
		
	}
}
