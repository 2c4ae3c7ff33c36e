/*
 * Reports gameplay, purchase, video and launch analytics through PluginManager.LogEvent and keeps
 * per-level progress in PlayerPrefs under keys prefixed "[A]". The public Report methods read the
 * stored stars, best score and attempt count for a level and mode, update them where needed, and
 * send a dictionary of parameters. Each gameplay report is sent under several event names, from
 * general to mode-specific to level-specific. The lazily created singleton persists across scenes;
 * its Start counts launches and also counts each return from background as a launch.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnaliticsHelper : MonoBehaviour {

	private static AnaliticsHelper instance = null;
	/// <summary>
	/// First access creates a persistent GameObject carrying this component, so callers never need
	/// one placed in a scene.
	/// </summary>
	public static AnaliticsHelper Instance {
		get {
			if (instance == null) {
				GameObject obj = new GameObject("AnaliticsHelper");
				DontDestroyOnLoad(obj);
				instance = obj.AddComponent<AnaliticsHelper>();

			}
			return instance;
		}
	}

	private class AnaliticsEvent {
		public string name;
		public Dictionary<string,string> dict;

		public AnaliticsEvent(string _name, Dictionary<string,string> _dict) {
			name = _name;
			dict = _dict;
		}
	}

	List<AnaliticsEvent> eventsBuffor;

	/// <summary>
	/// With no dictionary the event is logged by name only; otherwise the parameters go along with
	/// it.
	/// </summary>
	void ReportEvent(string name, Dictionary<string,string> dict=null) {

		Debug.Log ("[Analitics] ReportEvent " + name);
		if (dict==null) {
			PluginManager.LogEvent (name);
		} else {
			PluginManager.LogEvent (name,dict);
		}
	}

	public void ReportLevelWasCompleted(int levelNumber, string mode, int starsNumber, int points){

		// All four stored values are read before the new score or stars are saved, so "first" and
		// the previous values describe the state before this completion.
		bool first = !WasLevelCompletedBefore (levelNumber,mode);
		int attempt = LevelCompleteAttempt (levelNumber,mode);
		int prevPoints = BestScoreForLevel (levelNumber,mode);
		int prevStars = StarsForLevel (levelNumber,mode);

		if (points > prevPoints)
			SetBestScoreForLevel (levelNumber,mode,points);
		if (starsNumber > prevStars)
			SetStarsForLevel (levelNumber,mode,starsNumber);

		// Attempts from 11 to 99 are grouped into tens and reported at the middle, e.g. 23 becomes
		// 20 + 5 = 25. Attempts of 10 or less pass unchanged, and anything from 100 up is reported
		// as 100, since the 1000 cap is followed by the 100 cap.
		if (attempt > 10 && attempt < 100) {
			attempt = (attempt / 10) * 10 + 5;
		}
		if (attempt >= 1000) {
			attempt = 1000;
		}
		if (attempt >= 100) {
			attempt = 100;
		}

		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict.Add("level number", levelNumber.ToString());
		dict.Add("mode", mode);
		dict.Add("stars", starsNumber.ToString());
		dict.Add("previous best stars", prevStars.ToString());
		dict.Add("points", points.ToString());
		dict.Add("first time completed", first.ToString());
		dict.Add("complete attempt", attempt.ToString());

		// The same parameters go out under the general name, a per-mode name and a
		// per-mode-and-level name, e.g. "LevelCompleted_hard_3" for mode "hard" and level 3.
		ReportEvent ("LevelCompleted",dict);
		ReportEvent ("LevelCompleted_"+mode,dict);
		ReportEvent ("LevelCompleted_"+mode+"_"+levelNumber,dict);

		if (first) {
			ReportEvent ("LevelCompleted_FirstTime_"+mode+"_"+levelNumber,dict);
		} else {
			ReportEvent ("LevelCompleted_OnceAgain",dict);
			ReportEvent ("LevelCompleted_OnceAgain_"+mode,dict);
			ReportEvent ("LevelCompleted_OnceAgain_"+mode+"_"+levelNumber,dict);

			// Only a repeat completion can count as an improved score, because a first completion
			// is reported in the other branch.
			if (points > prevPoints) {
				ReportEvent ("LevelCompleted_ImprovedScore",dict);
				ReportEvent ("LevelCompleted_ImprovedScore_"+mode,dict);
				ReportEvent ("LevelCompleted_ImprovedScore_"+mode+"_"+levelNumber,dict);
			}
		}
	}
	
	public void ReportStartSimulationEvent(int levelNumber, string mode){

		// The counter is increased before it is read, so the first start of a level reports
		// attempt 1; completion reports later read this same count.
		IncreaseLevelCompleteAttempt (levelNumber, mode);
		int attempt = LevelCompleteAttempt (levelNumber, mode);
		bool completedBefore = WasLevelCompletedBefore (levelNumber, mode);
		int stars = StarsForLevel (levelNumber, mode);

		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict.Add("level number", levelNumber.ToString());
		dict.Add("mode", mode);
		dict.Add("was completed before", completedBefore.ToString());
		dict.Add("complete attempt", attempt.ToString());
		dict.Add("previous best stars", stars.ToString());

		ReportEvent ("StartSimulation", dict);
		ReportEvent ("StartSimulation_"+mode,dict);
		ReportEvent ("StartSimulation_"+mode+"_"+levelNumber,dict);

		if (!completedBefore) {
			ReportEvent ("StartSimulation_NotCompletedBefore", dict);
			ReportEvent ("StartSimulation_NotCompletedBefore_"+mode, dict);
			ReportEvent ("StartSimulation_NotCompletedBefore_"+mode+"_"+levelNumber, dict);
		} else {
			ReportEvent ("StartSimulation_CompletedBefore", dict);
			ReportEvent ("StartSimulation_CompletedBefore_"+mode, dict);
			ReportEvent ("StartSimulation_CompletedBefore_"+mode+"_"+levelNumber, dict);
		}
	}

	public void ReportHintObtained(int levelNumber, string mode, string hintType, string how, string where, int part){

		bool first = !WasLevelCompletedBefore (levelNumber,mode);
		int attempt = LevelCompleteAttempt (levelNumber,mode);
		
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict.Add("level number", levelNumber.ToString());
		dict.Add("mode", mode);
		dict.Add("hint type", hintType);
		dict.Add("how", how);
		dict.Add("where", where);
		dict.Add("part", part.ToString());
		dict.Add("first time completed", first.ToString());
		dict.Add("complete attempt", attempt.ToString());

		// Only a general and a per-hint-type event are sent, with no per-level variant.
		ReportEvent ("HintObtained", dict);
		ReportEvent ("HintObtained_"+hintType, dict);
	}

	public void ReportPurchaseStarted(string product){
		
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict.Add("product", product);

		ReportEvent ("PurchaseStarted", dict);
		// The per-product events carry no parameters; only the general purchase events carry the
		// product.
		ReportEvent ("PurchaseStarted_"+product);
	}

	public void ReportPurchaseFinished(string product){
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict.Add("product", product);
		
		ReportEvent ("PurchaseFinished", dict);
		ReportEvent ("PurchaseFinished_"+product);
	}
	
	public void ReportPurchaseFailed(string product){
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict.Add("product", product);
		
		ReportEvent ("PurchaseFailed", dict);
		ReportEvent ("PurchaseFailed_"+product);
	}

	public void ReportVideoAdRequested(){
		ReportEvent ("VideoAdRequested");
	}

	public void ReportVideoCancelled(){
		ReportEvent ("VideoCancelled");
	}

	public void ReportVideoWatched(){
		ReportEvent ("VideoWatched");
	}

	public void ReportRTASuccess() {
		ReportEvent("RTASuccess");
	}

	public void ReportRTAFail() {
		ReportEvent("RTAFail");
	}

	public void ReportRTARequest() {
		ReportEvent("RTARequest");
	}

	int _numberOfLaunches = -1;
	/// <summary>
	/// -1 marks the value as not yet loaded; after the first read the cached value is used, and
	/// every set also writes it to PlayerPrefs.
	/// </summary>
	public int NumberOfLaunches{
		get{ 
			if (_numberOfLaunches < 0){
				_numberOfLaunches = PlayerPrefs.GetInt("[A]NumberOfLaunches");
			}
			
			return _numberOfLaunches;
		}
		set{
			_numberOfLaunches = value;
			PlayerPrefs.SetInt("[A]NumberOfLaunches",_numberOfLaunches);
		}
	}

	int StarsForLevel(int levelNumber, string mode){

		string key = "[A]StarsForLevel_" + levelNumber + "_" + mode;
		int starsNumber = PlayerPrefs.GetInt (key);
		return starsNumber;
	}

	void SetStarsForLevel(int levelNumber, string mode, int starsNumber){

		string key = "[A]StarsForLevel_" + levelNumber + "_" + mode;
		PlayerPrefs.SetInt (key, starsNumber);
	}

	int BestScoreForLevel(int levelNumber, string mode){
		
		string key = "[A]PreviousScoreForLevel_" + levelNumber + "_" + mode;		
		int score = PlayerPrefs.GetInt (key);

		return score;
	}

	void SetBestScoreForLevel(int levelNumber, string mode, int score){
		string key = "[A]PreviousScoreForLevel_" + levelNumber + "_" + mode;
		PlayerPrefs.SetInt (key, score);
	}

	bool WasLevelCompletedBefore(int levelNumber, string mode){
		// A level counts as completed once a nonzero best score is stored, so a completion with 0
		// points is not remembered as a completion.
		return BestScoreForLevel(levelNumber,mode) != 0;
	}

	int LevelCompleteAttempt(int levelNumber, string mode){

		string key = "[A]LevelCompleteAttempt_" + levelNumber + "_" + mode;		
		int attempt = PlayerPrefs.GetInt (key);
		
		return attempt;
	}

	void IncreaseLevelCompleteAttempt(int levelNumber, string mode){
		string key = "[A]LevelCompleteAttempt_" + levelNumber + "_" + mode;
		int attempt = PlayerPrefs.GetInt (key);
		attempt++;
		PlayerPrefs.SetInt (key, attempt);
	}

	void Start(){
		// A stored count of 0 means no earlier launch, so this start is also reported as an
		// install.
		if (NumberOfLaunches == 0) {
			NumberOfLaunches = 1;
			ReportEvent  ("Install");

			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict.Add("number of times", NumberOfLaunches.ToString());
			ReportEvent ("GameStarted",dict);			
		} else {
			NumberOfLaunches ++;

			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict.Add("number of times", NumberOfLaunches.ToString());
			ReportEvent ("GameStarted",dict);	
		}

		// The handler is added once per Start and counts each return from background as a further
		// launch.
		PluginManager.BackFromBackgroundEvent += delegate() {
			Debug.Log("[AnaliticsHelper] back form background");
			NumberOfLaunches ++;
			
			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict.Add("number of times", NumberOfLaunches.ToString());
			ReportEvent ("GameStarted",dict);	
		};
	}
}
