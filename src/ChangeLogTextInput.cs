using UnityEngine;
using System.Collections;
using System;
using System.Text.RegularExpressions;

/// <summary>
/// Downloads news headlines and shows them on this object's UILabel.
/// </summary>
public class ChangeLogTextInput : MonoBehaviour {

	private string ServerResponse;

	//	Wetsite address for calling headlines or verions changes data
	// Runs and tests point the headlines at another server: INTERPLANETARY_NEWS_URL=url.
	private string newsHeadlinesAddress = System.Environment.GetEnvironmentVariable("INTERPLANETARY_NEWS_URL") ?? "http://headlines.example/Interplanetary/newsHeadlinesEarlyA.php"; 
	
	//If checked, will fetch new headline from server to label
	private bool m_getTextFromOutside = true;

	// Use this for initialization
	void Start () {
		// The flag is private and set to true, so the download always runs.
		if (m_getTextFromOutside) {
			StartCoroutine (GetHeadlinesFromServer (newsHeadlinesAddress));	
		}
	}
	
	//	IEnumerator for sending HTTP-post to server to download text
	private IEnumerator GetHeadlinesFromServer(string post_url) {
		
		// Cleared first so a fresh download never shows older text.
		ServerResponse = null;
		
		WWW hs_post = new WWW(post_url);
		yield return hs_post; // wait until the download is done
		
		//	Check is server is available
		if( hs_post.error != null){
			// A failed download shows a fixed in-game message instead of the error.
			ServerResponse = "Detecting interference, intel not available.";
			UpdateNews();
			
		}else if (hs_post.text != null){
			ServerResponse = hs_post.text;
			UpdateNews();
		}
	}
	
	private void UpdateNews(){
		ServerResponse = parseHeadLines (ServerResponse);
		gameObject.GetComponent <UILabel> ().text = ServerResponse;
	}
	
	//Splits text string to headlines
	private string parseHeadLines (string toParse){
		
		string temp = string.Empty;
		
		//Spliting the result as a string. At the moment "_ROW_" is used as row-defining word.
		String[] headLineArray = Regex.Split(toParse, "_ROW_");
		
		//Going thru the headline array and adding changelines.
		for (int i = 0; i < headLineArray.Length; i++) {
			headLineArray [i] = unEscapeSpecialChars(headLineArray [i]);
			temp += (headLineArray[i]);
			// No newline goes after the last headline.
			if(i != headLineArray.Length -1)
				temp += "\n";
		}
		return temp;
	}
	
	string unEscapeSpecialChars(string text){
		// Turns the two characters backslash and n sent by the server into real line breaks.
		text = text.Replace("\\n", "\n");
		return text;
	}
}
