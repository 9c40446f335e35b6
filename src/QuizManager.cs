using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the quizzes and runs them. They are read from xml/qv_quizzes, the file the quiz view list
/// also reads: each qv element gives a quiz's id and name, and its text is the quiz's timeline.
/// Running a quiz puts the menu layer in quizzing mode and sets the body up from the timeline with
/// pins off; while it runs this draws the quiz panel, whose Exit Quiz button leaves quizzing mode.
/// Sits on "Body", beside guiMenu when that is the menu layer.
/// </summary>
[System.Serializable]
public class QuizManager : MonoBehaviour
{
	public Quiz chosenQuiz;
	
	private List<Quiz> quizzes;
	private bool quizzing;
	private Rect quizPanelRect;
	private Vector2 quizScroll = Vector2.zero;
	private ReferenceManager refMan;
	
	private string THUMBNAILS_LOCATION = "thumbnails/";
	private string DEFAULT_THUMBNAIL = "missing_thumbnail";
	
	public void Awake()
	{
		refMan = (ReferenceManager)GameObject.Find("RefMan").GetComponent("ReferenceManager");
		
		chosenQuiz = null;
		quizzing = false;
		quizPanelRect = new Rect(0, 0, 0, 0);
		
		quizzes = new List<Quiz>();
		readQuizzes("xml/qv_quizzes");
	}
	
	public void readQuizzes(string fileURL)
	{
		TextAsset textAsset = Resources.Load(fileURL) as TextAsset;
		
		if(textAsset != null)
		{
			System.Xml.XmlTextReader textReader = new System.Xml.XmlTextReader(new System.IO.StringReader(textAsset.text));
			while(textReader.Read())
			{
				if(textReader.NodeType == System.Xml.XmlNodeType.Element)
				{
					string quizName = textReader.GetAttribute("name");
					string quizID = textReader.GetAttribute("id");
					
					// As in the quickview files, only elements with a name are entries and the
					// node after the element is the timeline.
					if(quizName != null && textReader.Read())
					{
						quizzes.Add(new Quiz(quizID, quizName, textReader.Value));
					}
				}
			}
		}
		else Debug.Log("Quizzes: " + fileURL + " not found!");
	}
	
	public bool doesQuizWithIDExist(string quizID)
	{
		return getQuizWithID(quizID) != null;
	}
	
	public Quiz getQuizWithID(string quizID)
	{
		for(int i = 0; i < quizzes.Count; i++)
		{
			if(quizzes[i].id == quizID) return quizzes[i];
		}
		
		return null;
	}
	
	/// <summary>
	/// Same steps as the Refresh View button and the top bar while quizzing, after turning
	/// quizzing mode on.
	/// </summary>
	public void runQuizWithID(string quizID)
	{
		chosenQuiz = getQuizWithID(quizID);
		
		setQuizzingMode(true);
		
		refMan.selectionFunctions().deselectAll("placeholder");
		refMan.timelineManager().initTimeline(chosenQuiz.timelineString);
		refMan.pinManager().setPins(false);
	}
	
	// Whichever menu layer is attached, GUIController or guiMenu, follows the mode.
	private void setQuizzingMode(bool onOrOff)
	{
		quizzing = onOrOff;
		
		refMan.guiController().enableQuizzingMode(onOrOff);
		
		guiMenu touchMenu = (guiMenu)GetComponent("guiMenu");
		if(touchMenu != null) touchMenu.enableQuizzingMode(onOrOff);
	}
	
	/// <summary>
	/// The quiz list guiMenu shows from its quiz button: one numbered thumbnail a quiz, above the
	/// bottom bar. Tapping one runs it.
	/// </summary>
	public void showQuizThumbs()
	{
		Rect listRect = new Rect((Screen.width - 417) / 2, Screen.height - 59 - 238, 417, 238);
		
		GUI.BeginGroup(listRect);
		GUI.Box(new Rect(0, 0, listRect.width, listRect.height), string.Empty);
		
		// Five 72 x 100 thumbnails a row, 80 and 105 px apart.
		quizScroll = GUI.BeginScrollView(new Rect(0, 0, listRect.width, listRect.height), quizScroll, new Rect(0, 0, listRect.width - 16, ((quizzes.Count + 4) / 5) * 105 + 10));
		
		for(int i = 0; i < quizzes.Count; i++)
		{
			Texture2D thumbnail = Resources.Load(THUMBNAILS_LOCATION + quizzes[i].id) as Texture2D;
			if(thumbnail == null) thumbnail = Resources.Load(THUMBNAILS_LOCATION + DEFAULT_THUMBNAIL) as Texture2D;
			
			if(GUI.Button(new Rect(10 + (i % 5) * 80, 10 + (i / 5) * 105, 72, 100), new GUIContent((i+1) + ". " + quizzes[i].fullName, thumbnail), "quickviewsThumb"))
			{
				runQuizWithID(quizzes[i].id);
			}
		}
		
		GUI.EndScrollView();
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Takes a point in GUI coordinates, y from the top.
	/// </summary>
	public bool touchingQuizPanel(Vector2 point)
	{
		return quizzing && point.x >= quizPanelRect.x && point.x <= quizPanelRect.x + quizPanelRect.width
			&& point.y >= quizPanelRect.y && point.y <= quizPanelRect.y + quizPanelRect.height;
	}
	
	/// <summary>
	/// While quizzing, the quiz panel takes the bottom bar's place: the quiz's name and the way out.
	/// </summary>
	public void OnGUI()
	{
		if(quizzing)
		{
			GUI.skin = refMan.guiController().quizSkin;
			
			quizPanelRect = new Rect((Screen.width - 400) / 2, Screen.height - 59, 400, 59);
			
			GUI.BeginGroup(quizPanelRect);
			GUI.Box(new Rect(0, 0, quizPanelRect.width, quizPanelRect.height), string.Empty);
			GUI.Label(new Rect(10, 0, quizPanelRect.width - 130, quizPanelRect.height), chosenQuiz.fullName);
			
			if(GUI.Button(new Rect(quizPanelRect.width - 110, 13, 100, 32), "Exit Quiz"))
			{
				setQuizzingMode(false);
			}
			
			GUI.EndGroup();
		}
	}
}
