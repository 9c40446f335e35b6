using UnityEngine;
using System.Collections;
using UnityScript.Lang;

//store the search term with a value, normally the object id
[System.Serializable] public class TextDataUnit
{
	public string key;
	public object val;	
	public string origStr;
	
	public TextDataUnit(string newKey, object newVal, string newOrigStr)
	{
		key = newKey;
		val = newVal;
		origStr = newOrigStr;
	}
}

//store the search results with the value, similarity, and the original search string
[System.Serializable] public class ResultObject
{
	public string key;
	public int val;
	public float similarity;
	public string origStr;
	public string system;
	public ResultObject(string newKey, int newVal, float newSimilarity, string newOrigStr, string newSystem)
	{
		key = newKey;
		val = newVal;
		similarity = newSimilarity;
		origStr = newOrigStr;
		system = newSystem;
	}
}

/// <summary>
/// Fuzzy search over registered entries. Each string becomes a unit-length vector of letter
/// triples, entries are scored in slices across frames, and the survivors are ranked by similarity.
/// </summary>
[System.Serializable] public class SearchFunctions : MonoBehaviour
{	
	float tokenSize;
	float tolerance;
	float procTime;
	float procDelay;
	int searchesPerFrame;
	Array textData; 
	string lastGender;								
	public bool changedGender;
	Array tokenData;
	Array sortedIndexResults;
	string searchTerm;
	Hashtable inputVector;
	Array resultArray;
	int idx;
	string initiator = "#";
	string terminator = "%";
	Array lastResult;				
	bool redoSearch;
	float lastSearchEndTime;
	bool searchOn; 			
	bool initialized = false;					
	UtilityFunctions utilityFunctionsReference;		
	XMLFunctions xmlFunctionsReference;
	Main_VB mainScriptReference;
		
	public void Start()
	{
		// tokenSize is kept as a float, so every Substring call below casts it back to int.
		tokenSize = 3;
		tolerance = 1.0f;	
		procTime = 0.1f;
		procDelay = 0.1f;
		// Caps how many entries are scored in one frame. A smaller value spreads a search across
		// more frames.
		searchesPerFrame = 150;
		redoSearch = false;
		lastSearchEndTime = -1;
		textData = new Array();	
		tokenData = new Array();
		searchOn = false;
		utilityFunctionsReference = (UtilityFunctions) gameObject.GetComponent("UtilityFunctions");		
		xmlFunctionsReference = (XMLFunctions) gameObject.GetComponent("XMLFunctions");
		mainScriptReference = (Main_VB) gameObject.GetComponent("Main_VB");
	}

	public void FixedUpdate()
	{		
	
	}
	
	//process discrete amounts of the search per frame to eliminate freeze
	public void Update()
	{										
		if(searchOn==true)
		{								
			changedGender = false;			
			// idx persists between frames, so a search resumes where the last frame stopped.
			// search() resets it to 0.
			for(int i=0; (i<searchesPerFrame && (idx<textData.length));i++)
			{			
				this.searchData(idx++);			
			}			
			
			//sort the results
			if(idx>=textData.length)
			{			
				Array sortedResults = new Array();
				//sort the search results
				float max = -1;			
				int currInd = 0;
				float currSimVal = 0;
				while(resultArray.length>0)
				{		
					currInd = -1;
					max = -1;
					for(int i=0; i<resultArray.length; i++)
					{
						currSimVal = (resultArray[i] as ResultObject).similarity;
						if(currSimVal>max)
						{
							max = currSimVal;
							currInd = i;
						}						
					}
					sortedResults.Push(resultArray[currInd]);		
					resultArray.RemoveAt(currInd);
				}
				 
				// lastResult is replaced only when a search finishes, so readers see the previous
				// results until then.
				lastResult = sortedResults;			
				searchOn = false;							
			}									
		}
	}
	
	//reset the vector containing all the searchable terms
	public void resetSearchTerms()
	{
		textData = new Array();
	}
	
	public bool isSearching()
	{
		return searchOn;
	}
	
	//get the array from the last search
	public Array getLatestResults()
	{
		return lastResult;
	}

	//this is tricky -so the add entry takes a key and a value that is normally the object id in the scene
	//the key is roughly synonymous to the button name
	public void addEntry(string key, int val, int genderLayer)
	{
		//trim the hashes
		if(key.IndexOf ("#")!=-1)
			key = key.Substring (0, key.IndexOf ("#"));
		
		key = key.Replace("[", "(");
		key = key.Replace("]", ")");
						
		//remove words that would cause unexpected results
		if (key != "component" && key != "Attachments" 
		    && key != "PointCacheAnimations" && key != "Animation" && key != "Diaphragm#Thorax7~100097pc")
		{
			// The key is lowercased for matching, while origStr keeps the case used for display
			// and alphabetical sorting.
			textData.push(new TextDataUnit(key.ToLower(), val, key));
		}
	}	
	
	public void search(string str)
	{		
		//remove trailing spaces
		while(str.Length > 0 && str.LastIndexOf(" ") == (str.Length - 1))
		{
			str = str.Substring(0, str.LastIndexOf(" "));
		}
		
		//remove leading spaces
		while(str.IndexOf(" ") == 0)
		{
			str = str.Substring (1, str.Length-1);
		}
		
		//remove words less than tokenSize
		Array strArr = (Array) str.Split(new char[]{' '});		
		string newStr = string.Empty;
		for(int i=0; i<strArr.length; i++)		
		{			
			if((strArr[i] as string).Length >= tokenSize)			
			{				
				if(newStr != string.Empty)
					
					newStr += " " + strArr[i]; //this needed to be a space dude...
				else newStr = strArr[i] as string;
			}						
		}
				
		// All remaining words are joined with no spaces. The regex that follows then keeps only
		// the first three word characters of each run. For example, "tibia" becomes "tib".
		searchTerm = System.Text.RegularExpressions.Regex.Replace(newStr,@"\s",""); //remove all spaces in the proces
		
		//this is working but creates problems in the ui when the word, whale, is searched
		//works because the final entered letter doesn't end it as completely as " " at the end of the Regex.Replace
		searchTerm = System.Text.RegularExpressions.Regex.Replace (searchTerm, @"(?<=\w{3})\w+\s*", "");
		
		searchTerm = searchTerm.ToLower();
		
		// Both the query and the entries go through createTokenVector, so their triples are
		// comparable.
		inputVector = this.createTokenVector(searchTerm);
		
		resultArray = new Array();
		idx = 0;
		searchOn = true;
	}	
	
	//return the alphabetical index
	public void returnAlphabeticalIndex()
	{
		lastResult = sortedIndexResults;
		searchOn = false;
	}		
	
	//the alphabetical index is prepared as a push/shift data with the capital letters pushed 
	//onto the end of the results queue - the matriarch of strings at the end is "zzzzzzzzz"
	public void prepareAlphabeticalIndexes()
	{							
		int minIndex = 0;
		string minStr = string.Empty;		
		
		resultArray = new Array();
		
		for(int i=0; i<textData.length; i++)
		{		
			// Needs xmlFunctionsReference.gamObjHash to already hold every entry's id, and
			// findSystem to return a non-null object.
			string system = this.findSystemName((int)((textData[i] as TextDataUnit).val));
			ResultObject currObj = new ResultObject((textData[i] as TextDataUnit).key, (int)((textData[i] as TextDataUnit).val), 1, (textData[i] as TextDataUnit).origStr, system);
			
			resultArray.push(currObj);				
		}
		
		//sort the search results
		Array capitalizedResultArray = new Array();	
		sortedIndexResults = new Array();
		// This sentinel is the starting minimum. Strings that compare after it are never picked,
		// so minIndex stays -1.
		minStr = "zzzzzzzzzzzz";
		minIndex = 0;
		string tempStr = string.Empty;
			
			while(resultArray.length>0)
			{		
				minIndex = -1;
				minStr = "zzzzzzzzzzzz";
				for(int i=0; i<resultArray.length; i++)
				{				
					tempStr = (resultArray[i] as ResultObject).origStr;
					if(string.Compare(tempStr, minStr, false) < 0)
					{
						minStr = tempStr;
						minIndex = i;
					}						
				}					
				
				// Entries sorting before "A" (digits, punctuation) are held back and appended
				// after the rest.
				if(string.Compare(minStr, "A", false) < 0){				
					capitalizedResultArray.Push(resultArray[minIndex]);
				}
				else sortedIndexResults.Push(resultArray[minIndex]);
									
				resultArray.RemoveAt(minIndex);							
			}				
		
		//add the capital letters onto the end of the results
		for(int i=0; i<capitalizedResultArray.length; i++){
			sortedIndexResults.Push(capitalizedResultArray[i]);
		}
	}
	
	//This compares the search results, where applicable, to find the parent
	//system name in order to sort them based on the alphabetical index
	string findSystemName(int objId){
		
		string firstWordOfSystemName = string.Empty;
								
		GameObject currGameObj = (xmlFunctionsReference.gamObjHash [objId]) as GameObject;
		GameObject system = utilityFunctionsReference.findSystem(currGameObj);		
					
		// Only the first word of the system name is returned. A name with no space gives the name
		// up to its hash.
		if(system.name.IndexOf(" ")!=-1)
			firstWordOfSystemName = system.name.Substring(0, system.name.IndexOf(" "));
		else
			firstWordOfSystemName = system.name.Split(new char[]{'#'})[0];
		
		return firstWordOfSystemName;
	}

	
	//preperform calculations to optimize search speeds
	public void initialize()
	{
		// Must run after every addEntry call. tokenData is indexed in step with textData.
		tokenData = new Array();
		for(int i=0; i<textData.length; i++)
		{
			tokenData.push(this.createTokenVector((textData[i] as TextDataUnit).key));
		}
		
		lastGender = mainScriptReference.gender;
		initialized = true;
		
		this.prepareAlphabeticalIndexes();
	}
	
	//process the result of the search
	void searchData(int ti)
	{						
		//collect the relevant info and evaluated for matches
		string system = this.findSystemName((int)((textData[ti] as TextDataUnit).val));
		ResultObject match = new ResultObject((textData[ti] as TextDataUnit).key, (int)((textData[ti] as TextDataUnit).val), 
						this.cosineMeasure(inputVector, (tokenData[ti] as Hashtable)), 
						(textData[ti] as TextDataUnit).origStr, system);

		// searchTerm has no spaces left after search(), so this split always gives one term.
		Array searchTerms = (Array) searchTerm.Split(new char[] {' '});									
		float matches = 0;
						
		//boost matches with distinct characteristics
		for(int j=0; j<searchTerms.length; j++)
		{		
			//len check
			if((searchTerms[j] as string).Length>= tokenSize)
			{
				// The later else-if branches run only when this IndexOf is -1, so those scores of
				// 0.75 and 0.5 are never reached.
				if((textData[ti] as TextDataUnit).key.IndexOf(searchTerms[j] as string)!=-1)
					matches += 1;
						
				//and score as key start or end
				else if((textData[ti] as TextDataUnit).key.IndexOf(searchTerms[j] as string)==0)
					matches += 0.75f;
				else if((textData[ti] as TextDataUnit).key.IndexOf(searchTerms[j] as string)==(((textData[ti] as TextDataUnit).key.Length)-1))
					matches += 0.5f;
			}		
		}
		
		float fractionalMatches = matches/(searchTerms.length);
		
		//adjust match value
		if(matches!=0)		
			match.similarity = (match.similarity + fractionalMatches)/2;
		
		// Results scoring above tolerance (1.0) are dropped. A score equal to 1.0 is kept, since
		// the string comparison lets it through.
		if(match.similarity > tolerance && match.similarity.ToString() != tolerance.ToString())			
			return;
		
		//this eliminates all props without a match if there are multiple terms being searched
		if(matches<=0)
			return;		
		else
		{
			print("\tfound match: "+match.key);
		}
		
		//if relevant, add to results
		resultArray.push(match);
		
	}

	//produces a vector containing counts of trigrams for each string tokenized 
	//by size of tokenSize	
	Hashtable createTokenVector(string str)
	{		
		// Pads the string with '#' at the start and '%' at the end. For "tib" this gives "#ti",
		// "tib", "ib%", each counted once, and each is divided by sqrt(3) to about 0.577.
		Hashtable result = new Hashtable();
		Hashtable stringCounter = new Hashtable();//holds the substring and the num of occurences which are the dimensions of the vector
		
		//make the token counters for the entire body
		for(int i=-1; i<(str.Length-tokenSize + 2); i+=1)
		{						
			string substr = string.Empty;
			
			if(i==-1)
			{
				substr += initiator;
				substr += str.Substring(0, (int)(tokenSize-1));
			}					
			else if(i==(str.Length-tokenSize+1))
			{
				substr += str.Substring(i, (int)(tokenSize-1));
				substr += terminator;
			}			
			else substr += str.Substring(i, (int)(tokenSize));
			
			if(!stringCounter.ContainsKey(substr))
				stringCounter.Add(substr, 1.0f);
				
			else
			{
				float v = (float) stringCounter[substr];
				stringCounter[substr] = v + 1.0f;
			}						
		}
			
		//do the cosine measure calculation
		float squaredMag = 0;
		foreach (DictionaryEntry entry in stringCounter)
		{
			squaredMag += Mathf.Pow( (float)(entry.Value), 2);
		}
		squaredMag = Mathf.Sqrt(squaredMag);		
	
		float value;
		foreach (DictionaryEntry entry in stringCounter)
		{				
			value = (float) stringCounter[entry.Key];
			result[entry.Key] = (value/squaredMag);
		}			
		
		stringCounter = null;
		
		return result;
	}
	
	//returns cosine similarity between two Hashtable vectors of q=shingles, d=strings
	//sim(q,d) = (q \cdot d)/((|q|)/(|d|))
	float cosineMeasure(Hashtable v1, Hashtable v2)
	{		
		float v1Size = 0;
		float v2Size = 0;				
		
		float innerProduct = 0;
		float v1Denominator = 0;
		float v2Denominator = 0;
		float v1Term = 0;
		float v2Scalar = 0;	
		
		v1Size = v1.Count;
		v2Size = v2.Count;
		
		// Iterating the larger vector for the dot product reads every key shared with the smaller
		// one. Keys missing from the other vector count as 0.
		if(v1Size > v2Size)
		{						
			foreach (DictionaryEntry entry in v1)
			{				
				v1Term = (float)entry.Value;
				
				if(!v2.ContainsKey(entry.Key))
					v2Scalar = 0;
				else v2Scalar = (float) v2[entry.Key]; 
					
				if(float.IsNaN(v2Scalar))
					v2Scalar = 0;
							
				//sum the inner product
				innerProduct += v1Term * v2Scalar;
				
				//sum the denomintor for v1
				v1Denominator += Mathf.Pow(v1Term, 2);
			}						
			
			//sum the v2 denominator
			foreach (DictionaryEntry entry in v2)
			{								
				v2Scalar = (float) entry.Value;				
				v2Scalar = Mathf.Pow(v2Scalar, 2);
	
				v2Denominator += v2Scalar;
			}				
		}
		else
		{			
			foreach (DictionaryEntry entry in v2)
			{	
				if(!v1.ContainsKey(entry.Key))
					v1Term = 0;
				else v1Term = (float) v1[entry.Key];	
					
				v2Scalar = (float) entry.Value;
				
				if(float.IsNaN(v1Term))
					v1Term = 0;
					
				//sum the inner product
				innerProduct += v1Term * v2Scalar;	
				
				//sum the denomintor for v2
				v2Scalar = Mathf.Pow(v2Scalar, 2);
								
				v2Denominator += v2Scalar;
			}						
			
			//sum the v1 denominator
			foreach (DictionaryEntry entry in v1)
			{								
				v1Term = (float) entry.Value;				
				v1Term = Mathf.Pow(v1Term, 2);
	
				v1Denominator += v1Term;
			}			
		}
		
		// The inputs are unit vectors, so both norms are 1 and this equals the dot product. For
		// example, "tib" against "tibia" gives 2 × (0.577 × 0.447), about 0.52.
		return innerProduct/((Mathf.Sqrt(v1Denominator))/(Mathf.Sqrt(v2Denominator)));
	}
}
