/*
 * Downloads and holds the data for a store grid and for one promotional ad, for GUI code to draw.
 * loadStoreAssets fetches an XML layout and sizes four grids from it. It then fills each cell's
 * text, image, centering flag and action string, and falls back to a built-in 4x3 grid when the
 * download fails, runs past its deadline or returns a 404 page. loadOtherProductsAssets fetches
 * two ad textures and a link, and uses bundled resources unless all three arrive. Each loader
 * clears its ready flag first and sets it last, and both read refMan, which Awake assigns.
 */
using UnityEngine;
using System.Collections; 
using System.Xml; 
using System.IO;

[System.Serializable]

public class ExternalAssetFunctions : MonoBehaviour
{

	/// <summary>
	/// All grids are indexed [column, row], sized from the XML colCount and rowCount or from the 4
	/// by 3 fallback.
	/// </summary>
	public bool[,] storeCenterArray;
	public GUIContent[,] storeContentArray;
	public string[,] storeActionArray;
	/// <summary>
	/// Allocated only on the XML path; the fallback path does not reassign it.
	/// </summary>
	private Texture2D[,] storeImageArray;
	public bool storeShowInnerLines;
	/// <summary>
	/// Copies of the grid dimensions, so drawing code can loop over the arrays without calling
	/// GetLength.
	/// </summary>
	public int storeRowCount;
	public int storeColCount;
	public int storeHeight;
	/// <summary>
	/// False while loadStoreAssets runs; set true only after every cell, including downloaded
	/// images, has been filled.
	/// </summary>
	public bool storeLoaded;
	public bool otherProductsLoaded;
	public Texture2D adForMusclesTextureLandscape;
	public Texture2D adForMusclesTexturePortrait;
	public string adForMusclesLink;
	private XmlTextReader textReader;
	private ReferenceManager refMan;


	public virtual  void  Awake (){
		storeLoaded = false;
		refMan = GameObject.Find("RefMan").GetComponent("ReferenceManager") as ReferenceManager;
	}

	public virtual  void  unloadStoreAssets (){
		storeCenterArray = null;
		storeContentArray = null;
		storeActionArray = null;
		storeImageArray = null;
		// Dropping the references first lets Unity free textures nothing else uses, and GC.Collect
		// then reclaims the managed arrays.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	public virtual  IEnumerator  loadStoreAssets (){
		storeLoaded = false;

		float startLoad = Time.time;
		// The XML request gets two seconds of Time.time; the cell image downloads below have no
		// deadline.
		float maxTime = startLoad + 2;
		bool timeExpired = false;

		string storeXML = null;

		string showInnerLines = null; 
		int rowCount = 0;
		int colCount = 0;
		int rowNumber = 0;
		int colNumber = 0;
		string displayText = null;
		string displayImage = null;
		string centerContent = null;
		string action = null;

		string folder = string.Empty;
		// Screens no wider than the controller's standardWidth use "standard" assets and the XML
		// "img" attribute; wider screens use "retina" and "hires".
		if( Screen.width <= refMan.guiController().standardWidth ){
			folder  = "standard";
		} else {
			folder = "retina";
		}

		WWW www = new WWW( "http://www.anatomystore.example/download_store/muscular_store.xml");
		// The deadline is checked only when the coroutine resumes between yields.
		while( !www.isDone && Time.time < maxTime ){
			yield return www;
		}

		// A response that finishes after the deadline is still discarded.
		if( Time.time > maxTime){
			timeExpired = true;
		}

		if( timeExpired == true ){
			storeXML = null;
		} else {
			if(www.error == null){
				storeXML = www.text;
			}
		
			// A server error page returned as a normal body is treated as no XML, which selects
			// the fallback grid.
			if(storeXML != null && storeXML.IndexOf("404 Not Found")!=-1){
				storeXML = null;
			}
		}

		if(storeXML != null){
			textReader = new XmlTextReader(new StringReader(storeXML)); 
			textReader.DtdProcessing = DtdProcessing.Prohibit;
			while( textReader.Read() ) {
				if( textReader.NodeType == XmlNodeType.Element ) {
					// Check for size
					if( textReader.GetAttribute("height") != null ){
						// Any element with a height attribute acts as the header and reallocates
						// all four grids. It must come before the cell elements, or cells read
						// earlier are lost. For example, rowCount="3" colCount="4" gives arrays of
						// [4,3].
						storeHeight = int.Parse(textReader.GetAttribute("height"));
						showInnerLines = textReader.GetAttribute("showInnerLines"); 
						rowCount = int.Parse(textReader.GetAttribute("rowCount"));
						colCount = int.Parse(textReader.GetAttribute("colCount"));
						storeCenterArray = new bool[colCount, rowCount];
						storeContentArray = new GUIContent [colCount, rowCount]; 
						storeActionArray = new string [colCount, rowCount];
						storeImageArray = new Texture2D [colCount, rowCount];
						if(showInnerLines == "true"){
							storeShowInnerLines = true;
						} else {
							storeShowInnerLines = false;
						}
						storeRowCount = rowCount;
						storeColCount = colCount;
					}

					// Check for cell content  
					if( textReader.GetAttribute("row") != null ){
						// Row and col must lie inside the header's counts, or the array writes
						// below throw.
						rowNumber = int.Parse(textReader.GetAttribute("row"));
						colNumber = int.Parse(textReader.GetAttribute("col"));
						displayText = textReader.GetAttribute("text");
						// The XML stores line breaks as a literal backslash-n, which is turned
						// into real newlines here.
						displayText = displayText.Replace("\\n", "\n");
						if(folder == "standard"){
							displayImage = textReader.GetAttribute("img");
						} else {
							displayImage = textReader.GetAttribute("hires");
						}
						centerContent = textReader.GetAttribute("center");

						// The node after the cell's start tag, normally its text content, becomes
						// the action. If Read returns false, action keeps the previous cell's
						// value.
						if( textReader.Read() ) { 
							action = textReader.Value; 
						}
						if(centerContent == "true"){
							storeCenterArray [colNumber, rowNumber] = true;
						} else {
							storeCenterArray [colNumber, rowNumber] = false;
						}
						// has texture
						if(displayImage != null){
							// A random query suffix between 5 and 8999 makes each request URL
							// differ, to avoid cached copies.
							WWW wwwImage = new WWW(displayImage+"?"+Random.Range(5,9000));
							while(!wwwImage.isDone) {
								yield return wwwImage;
								// Reassigned after each resume, so the stored texture is the one
								// present when the download completes.
								storeImageArray[colNumber, rowNumber] = wwwImage.texture;
							}
							// Built after the wait loop, so the GUIContent carries the finished
							// texture.
							storeContentArray [colNumber, rowNumber] = new GUIContent(displayText, storeImageArray[colNumber, rowNumber]);
						} else {
							storeContentArray [colNumber, rowNumber] = new GUIContent(displayText);
						}
						storeActionArray [colNumber, rowNumber] = action;
					} 
				} 
			}

		} else {
			// Setup defaults if there is no XML
			storeShowInnerLines = false;
			// Fallback layout: column 0 holds centered platform labels, with rows 0 to 2 for iPad,
			// iPhone and PC/Mac. Columns 1 to 3 hold products whose actions match that row's
			// platform.
			storeRowCount = 3;
			storeColCount = 4;
			storeHeight = 500;
			storeCenterArray = new bool[storeColCount, storeRowCount];
			storeContentArray = new GUIContent [storeColCount, storeRowCount];
			storeActionArray = new string [storeColCount, storeRowCount];

			storeCenterArray [0,0] = true;
			storeCenterArray [0,1] = true;
			storeCenterArray [0,2] = true;
			storeCenterArray [1,0] = false;
			storeCenterArray [1,1] = false;
			storeCenterArray [1,2] = false;
			storeCenterArray [2,0] = false;
			storeCenterArray [2,1] = false;
			storeCenterArray [2,2] = false;
			storeCenterArray [3,0] = false;
			storeCenterArray [3,1] = false;
			storeCenterArray [3,2] = false;

			storeContentArray [0,0] = new GUIContent("iPad");
			storeContentArray [0,1] = new GUIContent("iPhone 4/4S");
			storeContentArray [0,2] = new GUIContent("PC/Mac Download");

			storeContentArray [1,0] = new GUIContent("Human\nAnatomy\nAtlas", Resources.Load("store/" + folder + "/atlas") as Texture);
			storeContentArray [1,1] = new GUIContent("Human\nAnatomy\nAtlas", Resources.Load("store/" + folder + "/atlas") as Texture);
			storeContentArray [1,2] = new GUIContent("Human\nAnatomy\nAtlas", Resources.Load("store/" + folder + "/atlas") as Texture);

			storeContentArray [2,0] = new GUIContent("Skeleton\nPremium", Resources.Load("store/" + folder + "/skeletal") as Texture);
			storeContentArray [2,1] = new GUIContent("Skeleton\nPremium", Resources.Load("store/" + folder + "/skeletal") as Texture);
			storeContentArray [2,2] = new GUIContent("Skeleton\nPremium", Resources.Load("store/" + folder + "/skeletal") as Texture);

			storeContentArray [3,0] = new GUIContent("Heart &\nCirculatory\nPremium", Resources.Load("store/" + folder + "/circulatory") as Texture);
			// Cell [3,1] stays empty, with an empty action to match.
			storeContentArray [3,1] = null;
			storeContentArray [3,2] = new GUIContent("Heart &\nCirculatory\nPremium", Resources.Load("store/" + folder + "/circulatory") as Texture);

			storeActionArray [0,0] = "itms://itunes.com/apps/anatomyapps";
			storeActionArray [0,1] = "itms://itunes.com/apps/anatomyapps";
			storeActionArray [0,2] = "http://www.anatomyapps.example/products";
			
			storeActionArray [1,0] = "itms://itunes.com/apps/anatomyapps/humananatomyatlassp";
			storeActionArray [1,1] = "itms://itunes.com/apps/anatomyapps/humananatomyatlassp";
			storeActionArray [1,2] = "http://www.anatomyapps.example/download_overview";
			
			storeActionArray [2,0] = "itms://itunes.com/apps/anatomyapps/skeletonpremium2";
			storeActionArray [2,1] = "itms://itunes.com/apps/anatomyapps/skeletonpremium2";
			storeActionArray [2,2] = "http://www.anatomyapps.example/skeleton_download_overview";
			
			storeActionArray [3,0] = "itms://itunes.com/apps/anatomyapps/3dheartandcirculatorypremium";
			storeActionArray [3,1] = string.Empty;
			storeActionArray [3,2] = "http://www.anatomyapps.example/circulatory_download_overview";

		}

		// Unload memory
		storeXML = null;
		// Set on both paths, so waiting code always resumes once the coroutine finishes.
		storeLoaded = true;
	}

	public virtual  void  unloadOtherProductsAssets (){
		otherProductsLoaded = false;
		adForMusclesTextureLandscape = null;
		adForMusclesTexturePortrait = null;
		adForMusclesLink = null;
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	public virtual  IEnumerator  loadOtherProductsAssets (){
		otherProductsLoaded = false;

		string folder = string.Empty;
		if( Screen.width <= refMan.guiController().standardWidth ){
			folder = "standard";
		} else {
			folder = "standard";
		}

		// Each of the three requests waits with no timeout, one after another, so a slow server
		// delays otherProductsLoaded.
		WWW wwwAdForMusclesTextureLandscape = new WWW("http://www.anatomystore.example/download_store/images/"+folder+"/adForMusclesTextureLandscape.png?"+Random.Range(5,9000));
		while(!wwwAdForMusclesTextureLandscape.isDone) yield return wwwAdForMusclesTextureLandscape;
		if(wwwAdForMusclesTextureLandscape.error == null){
			adForMusclesTextureLandscape = wwwAdForMusclesTextureLandscape.texture;
		} else {
			adForMusclesTextureLandscape = null;
		}

		WWW wwwAdForMusclesTexturePortrait = new WWW("http://www.anatomystore.example/download_store/images/"+folder+"/adForMusclesTexturePortrait.png?"+Random.Range(5,9000));
		while(!wwwAdForMusclesTexturePortrait.isDone) yield return wwwAdForMusclesTexturePortrait;
		if(wwwAdForMusclesTexturePortrait.error == null){
			adForMusclesTexturePortrait = wwwAdForMusclesTexturePortrait.texture;
		} else {
			adForMusclesTexturePortrait = null;
		}

		WWW wwwAdForMusclesLink = new WWW("http://www.anatomystore.example/download_store/links/adForMuscles.txt?"+Random.Range(5,9000));
		while(!wwwAdForMusclesLink.isDone) yield return wwwAdForMusclesLink;
		if(wwwAdForMusclesLink.error == null){
			adForMusclesLink = wwwAdForMusclesLink.text;
		} else {
			adForMusclesLink = null;
		}

		// A 404 page body counts as no link; otherwise whitespace such as a trailing newline is
		// trimmed so the text can be used as a URL.
		if(adForMusclesLink != null){
			if(adForMusclesLink.IndexOf("404 Not Found")!=-1){
				adForMusclesLink = null;
			}else{
				adForMusclesLink = adForMusclesLink.Trim();
			}
		}

		// Use offline assets if required
		if( adForMusclesTextureLandscape != null && adForMusclesTexturePortrait != null && adForMusclesLink != null ) {
		} else {

			// If any of the three pieces is missing, all three are replaced together, so the
			// textures and link always come from the same source.
			adForMusclesTextureLandscape = Resources.Load("store/" + folder + "/Skel-Ad-Landscape") as Texture2D;
			adForMusclesTexturePortrait = Resources.Load("store/" + folder + "/Skel-Ad-Portrait") as Texture2D;
			adForMusclesLink = "http://www.anatomyapps.example/skeletal_download_overview/";
		}

		// Set after either path, so drawing code can rely on all three fields once it is true.
		otherProductsLoaded = true;
	}
}
