/*
 * Reports play statistics to a web server as GET query strings holding a player ID, level name,
 * lives and moves; end-of-life reports add life and session seconds. Start finds the
 * ReplayManager, may fire one test request of each kind, then sets or reads back the session
 * start. LevelStateManager calls SubmitEndLevelStats when a level ends outside a replay. Both
 * Submit methods read the lifeIterator count and the tagged Player's action count, then start a
 * coroutine that waits on the WWW request and prints any error.
 */
using UnityEngine;
using System.Collections;

public class StatisticsHandler : MonoBehaviour 
{
	ReplayManager rm;

	public string endLevelStatsURL = "http://www.stats.example/levelstats.php?";
	public bool submitTestEndLevelStats = true;
	
	public string endLifeStatsURL;
	public bool submitTestEndLifeStats;
	 
	/// <summary>
	/// When true, the current time is stored as the session start; when false, the start saved by
	/// an earlier run with this set is read back.
	/// </summary>
	public bool setSessionStart;
	System.DateTime sessionStartDT;



	void Start () 
	{
		rm = GameObject.FindGameObjectWithTag("ReplayManager").GetComponent<ReplayManager>();

		if(submitTestEndLevelStats)
		{
			StartCoroutine(PostEndLevelStats("192.168.1.1", "0", 2, 10));
		}
		if(submitTestEndLifeStats)
		{
			StartCoroutine(PostEndLifeStats("0", "0", 1, 1, 0.5f, 1.3f));
		}

		sessionStartDT = SetupSessionStartDT();
	}
	
	void Update () 
	{
	}

	System.DateTime SetupSessionStartDT()
	{
		if(setSessionStart)
		{
			System.DateTime rightNow = System.DateTime.Now;
			// The round-trip "o" format, which the RoundtripKind parse below reads back to the
			// same instant and kind.
			PlayerPrefs.SetString("SessionStart", rightNow.ToString("o"));
			return rightNow;
		}
		else
		{
			string sessionStartString = PlayerPrefs.GetString("SessionStart");
			System.DateTime returnDT = System.DateTime.Parse(sessionStartString, null, System.Globalization.DateTimeStyles.RoundtripKind);
			return returnDT;
		}
	}

	string GetPlayerID()
	{
		string playerID = PlayerPrefs.GetString("PlayerID");
		if(playerID.Equals(string.Empty))
		{
			// Random.value lies in 0 to 1, so the ID runs from 0 to 100000000; for example, 0.25
			// gives 25000000. The ID is stored so later runs send the same one.
			int rnd = (int)(Mathf.Round(Mathf.Abs(Random.value) * 100000000));
			playerID = rnd.ToString();
			PlayerPrefs.SetString("PlayerID", rnd.ToString());
		}
		return playerID;
	}

	public void SubmitEndLevelStats()
	{
		string levelID = Application.loadedLevelName;
		// lifeIterator counts the saved lives; with three saved, lives is sent as 2.
		int lives = (PlayerPrefs.GetInt("lifeIterator")) - 1;
		// Needs an object tagged Player that has a Player component; moves is the length of its
		// actions list.
		int moves = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>().actions.Count;
		StartCoroutine(PostEndLevelStats( GetPlayerID() ,levelID, lives, moves));
	}
	IEnumerator PostEndLevelStats(string givenPlayerID, string givenLevelID, int givenLives, int givenMoves)
	{
		string postURL = endLevelStatsURL + "player_id=" + givenPlayerID + "&level_id=" + givenLevelID + "&lives=" + givenLives + "&moves=" + givenMoves;
		WWW endLevelStatsPost = new WWW(postURL);
		// The coroutine resumes only once the request has finished, so error is final when it is
		// read below.
		yield return endLevelStatsPost;
		
		if(endLevelStatsPost.error != null)
		{
			print("End Level Statistics Error: " + endLevelStatsPost.error);
		}
		
		if(submitTestEndLevelStats)
		{
			print("postURL is " + postURL);
		}
	}
	
	public void SubmitEndLifeStats(float givenLifeSeconds)
	{
		string levelID = Application.loadedLevelName;
		int lives = PlayerPrefs.GetInt("lifeIterator");
		Player player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
		int moves = player.actions.Count;

		// Seconds since the session start, sent as sessionSeconds alongside the life length the
		// caller passes in.
		System.TimeSpan lifeTS = System.DateTime.Now - sessionStartDT;
		
		StartCoroutine(PostEndLifeStats( GetPlayerID() ,levelID, lives, moves, givenLifeSeconds, (float)lifeTS.TotalSeconds));
	}
	IEnumerator PostEndLifeStats(string givenPlayerID, string givenLevelID, int givenLives, int givenMoves, float givenLifeSeconds, float givenSessionSeconds)
	{
		string postURL = endLifeStatsURL + "player_id=" + givenPlayerID + "&level_id=" + givenLevelID + "&lives=" + givenLives + "&moves=" + givenMoves + "&lifeSeconds=" + givenLifeSeconds + "&sessionSeconds=" + givenSessionSeconds;
		WWW endLifeStatsPost = new WWW(postURL);
		yield return endLifeStatsPost;
		
		if(endLifeStatsPost.error != null)
		{
			print("End Life Statistics Error: " + endLifeStatsPost.error);
		}
		
		if(submitTestEndLifeStats)
		{
			print("postURL is " + postURL);
		}
	}
	public IEnumerator TestLevelStats()
	{

		string postURL = "http://203.0.113.10/levelstats2.php";
		
		WWW endLevelStatsPost = new WWW(postURL);
		yield return endLevelStatsPost;
		
		if(endLevelStatsPost.error != null)
		{
			print("End Level Statistics Error: " + endLevelStatsPost.error);
		}
		
		if(submitTestEndLevelStats)
		{
			print("postURL is " + postURL);
		}
	}
}
