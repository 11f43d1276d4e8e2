/*
 * Sends text to the CleanSpeak content filter with email, phone and URL checks disabled, and
 * returns the parsed result through a callback. VetContent checks several entries in one request
 * by joining them with a separator. It then splits the returned replacement text and compares each
 * piece with its input.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CSServices
{
	const string APIKEY = "<CLEANSPEAK_API_KEY>";
	// The filter server comes from the ContentFilterEndpoint setting in Config/Services.
	static readonly string APIENDPOINT = ConfigInfoFramework.LoadString("Config/Services", "ContentFilterEndpoint") ?? "https://cleanspeak-api.example/";
	private static CSServices _instance;
	
	private CSServices()
	{
	}
	
	public static CSServices Instance {
		get {
			if (_instance == null) {
				_instance = new CSServices ();
			}
			
			return _instance;
		}
	}

	public void FilterContent(string content, Action<RESTStatus, FilterResult> onComplete)
	{	
		RESTConnector RESTConn = RESTConnector.Instance;

		string endpoint = APIENDPOINT + "content/item/filter";

		Dictionary <string, object > config = new Dictionary<string, object> {
			{"content", content},
			{"contentType", "text"},
			{"emails", new Dictionary<string, object> { {"disabled", true} } },
			{"phoneNumbers", new Dictionary<string, object> { {"disabled", true} } },
			{"urls", new Dictionary<string, object> { {"disabled", true} } },
		};

		// Reorders the connector's (result, status) arguments into the caller's (status, result)
		// and logs the status.
		Action<FilterResult, RESTStatus> action = delegate(FilterResult filterres, RESTStatus status)
		{
			Debug.Log(status.ToString	());
			onComplete(status, filterres);
		};
		
		RESTConn.PostJSON(endpoint, config, action, new Dictionary<string, string>{{"Authorization", APIKEY}});
	}

    public void VetContent(string[] content, Action<RESTStatus, FilterResult, bool[]> onComplete)
    {
		// The separator must come back from the filter unchanged, or the split below will not line
		// up pieces with entries.
		string joined_content = String.Join(" \uF00F ", content);
		
		//our first pass of filtering is to see if we have any flagged words.  we need this to tell us which specifically matched.
		FilterContent(joined_content, (RESTStatus stat, FilterResult filterres) =>
		          {
			if (filterres != null)
			{
				string[] splitString = filterres.replacement.Split(new string[] { " \uF00F " }, StringSplitOptions.None);
				// An entry is true when the service returned it unchanged and false when it was
				// altered. For example, ["hi", "x"] with only "x" replaced gives [true, false].
				bool[] results = new bool[content.Length];
				for (int i = 0; i < content.Length; i++)
				{
					if (content[i] == splitString[i])
						results[i] = true;
				}
				
				onComplete (stat, filterres, results);
			} else {
				// When no result was parsed, the caller gets a null array instead of per-entry
				// flags.
				onComplete (stat, filterres, null);
			}
		});
	}
	
	public class FilterResult
	{
		public FilterMatch[] matches;
		public FilterMatch[] metaMatches;
		public string replacement;
	}
	public class FilterMatch
	{
		public int length;
		public int start;
		public string locale;		
		public string matched;
		public string root;
		public double quality;
		public string severity;
		public string type;
		public string[] tags;		
		public string whitelistResult;
	}
}
