/*
 * Talks to a game web service through a FIFO queue of calls, with one call in flight at a time,
 * and keeps a per-level table of friends' scores. Each call is serialized to JSON, signed with a
 * token header and sent as a WWW request by a coroutine. When the request ends, the call's local
 * handler parses the reply, then the caller's callback gets success or failure, and only then does
 * the next call start. Update pings the service every minute to track connectivity. When the queue
 * is empty and the player is logged in to Facebook, it also pushes the oldest score in
 * UserData.Current.ScoresToSync.
 */
using UnityEngine;
using System.Collections;
using Facebook.MiniJSON;
using System.Collections.Generic;
using System;

public class FriendsServiceManagerScript : MonoBehaviour {

	const string SERVICE_URL = "http://game-service.example/berryhill/ws/index.php";

	const string API_USER_CREATE = "createUserIfNeeded";
	const string API_SCORE_SET = "setScore";
	const string API_SCORE_GET = "getScores";
	const string API_PING = "ping";

	const string KEY = "YOUR_SERVICE_KEY";

	const int NETWORK_REFRESH_PERIOD = 60;

	/// <summary>
	/// Holds everything needed to send one request later: target URL, api header value, body
	/// parameters, the caller's success callback and an optional handler that parses the raw reply.
	/// </summary>
	private class ServiceCall{
		public ServiceCall(string p_url, string p_api, Dictionary<string, object> p_parameters
			, Action<bool> p_callBack, Action<WWW> p_localCallBack){
			Api = p_api;
			Parameters = p_parameters;
			CallBack = p_callBack;
			Url = p_url;
			LocalCallBack = p_localCallBack;
		}
		public string Api;
		public Dictionary<string, object> Parameters;
		public Action<bool> CallBack;
		public Action<WWW> LocalCallBack;
		public string Url;
	}

	/// <summary>
	/// Indexed by level minus one, each entry maps a user id to a score; null until ProcessScores
	/// parses a reply, and set back to null when parsing fails.
	/// </summary>
	public static Dictionary<string, int>[] LevelUsersScores = null;

	public System.EventHandler NetworkConnectedHandler;


    public enum STATE {
		IDLE,
		PROCESSING
	}
	/// <summary>
	/// Defaults to IDLE, the first enum value; PROCESSING while a WWW request is in flight.
	/// </summary>
	private STATE m_currentState;

	private List<ServiceCall> m_serviceQueue = null;
	/// <summary>
	/// Seconds since the last ping was started or answered; Update pings again once it reaches
	/// NETWORK_REFRESH_PERIOD (60).
	/// </summary>
	private static float m_networRefreshTimer = 0f;
	public enum INTERNET_STATE {
		NO_NETWORK,
		CHECKING,
		CONNECTED
	}
	public static INTERNET_STATE m_currentInternetState;
	public static bool IsNetworkAvailable{
		get{
			return m_currentInternetState == INTERNET_STATE.CONNECTED;
		}
	}

	/// <summary>
	/// The state stays CHECKING until HandlePing sets CONNECTED or NO_NETWORK. Resetting the timer
	/// here keeps Update from queuing another ping every frame while this one waits, possibly
	/// behind other queued calls.
	/// </summary>
	public void RefreshNetworkStatus(Action<bool> p_callBack){
		m_networRefreshTimer = 0;
		m_currentInternetState = INTERNET_STATE.CHECKING;
		CallService(SERVICE_URL, API_PING, null, p_callBack, HandlePing);
	}

	private void HandlePing(WWW p_result){
		if(p_result.error == null){
			m_currentInternetState = INTERNET_STATE.CONNECTED;
			if(NetworkConnectedHandler != null){
				NetworkConnectedHandler(null, null);
			}
		}else{
			m_currentInternetState = INTERNET_STATE.NO_NETWORK;
		}
		m_networRefreshTimer = 0;
	}

	void Start(){
		// This first call also creates m_serviceQueue, which Update reads without a null check, so
		// Start must run before Update.
		RefreshNetworkStatus(null);
	}

	void Update(){
		m_networRefreshTimer += Time.deltaTime;
		if(m_networRefreshTimer >= NETWORK_REFRESH_PERIOD){
			RefreshNetworkStatus(null);
		}

		// Syncs one score at a time, since the queue must be empty and the next entry goes only
		// after the previous call finished. SetScore takes the 1-based displayed index, so level 0
		// is sent as 1.
		if(m_serviceQueue.Count == 0 && UserData.Current.ScoresToSync.Count > 0 && FacebookManagerScript.IsLogged){
			int l_level = UserData.Current.ScoresToSync[0];
			SetScore(l_level + 1, UserData.Current.GetScore(l_level), HandleBackgroundScoreSync);
		}
	}

	/// <summary>
	/// Removes the synced entry only on success, so a failed send is retried with the same first
	/// entry on a later frame.
	/// </summary>
	public void HandleBackgroundScoreSync(bool p_result){
		if(p_result && UserData.Current.ScoresToSync.Count > 0){ 
			UserData.Current.ScoresToSync.RemoveAt(0);
			UserData.Save();
		}
	}

	public static bool UserWasCreated = false;
	// Sending a new user to service
	public void UserCreate(string p_facebookId, List<FacebookManagerScript.FacebookUser> p_friends, Action<bool> p_callBack){
		Debug.Log("Create user !");

		var l_parameters = new Dictionary<string, object>();
		var l_user = new Dictionary<string, object>();
		l_user.Add("id", p_facebookId);
		var l_friendsIds = new List<string>();
		foreach(FacebookManagerScript.FacebookUser l_friend in p_friends)
		{
			l_friendsIds.Add(l_friend.id);
		}
		l_user.Add("friends", l_friendsIds);
		l_parameters.Add("user", l_user);

		CallService(SERVICE_URL, API_USER_CREATE, l_parameters, p_callBack, ProcessUserCreate);
	}

	/// <summary>
	/// Queues the upload, then updates the cached ranking for the level without waiting for the
	/// reply, and returns whether the player now ranks first. With no login or no CurrentUser the
	/// callback gets false at once and nothing is sent.
	/// </summary>
	public bool SetScore(int p_levelDisplayedIndex, int p_score, Action<bool> p_callBack){
		Debug.Log("Set score for level " + p_levelDisplayedIndex + "!");

		if(!FacebookManagerScript.IsLogged || FacebookManagerScript.Instance.CurrentUser == null){
			Debug.Log("Can't set score user not logged");
			p_callBack(false);
			return false;
		}

		int l_level = p_levelDisplayedIndex - 1;
		string l_currentUserId = FacebookManagerScript.Instance.CurrentUser.id;
		var l_parameters = new Dictionary<string, object>();
		var l_score = new Dictionary<string, object>();
		l_score.Add("user_id", FacebookManagerScript.Instance.CurrentUser.id);
		
		l_score.Add("level", p_levelDisplayedIndex);
		l_score.Add("value", p_score);
		l_parameters.Add("score", l_score);
		
		CallService(SERVICE_URL, API_SCORE_SET, l_parameters, p_callBack, null);

		bool l_isNewLeader = false;

		if(LevelUsersScores != null && LevelUsersScores.Length > l_level){
			Debug.Log("Update score locally ");
			if(LevelUsersScores[l_level] == null || LevelUsersScores[l_level].Count == 0){
				Debug.Log("Init local scores for this level");
				LevelUsersScores[l_level] = new Dictionary<string, int>();
				LevelUsersScores[l_level].Add(l_currentUserId, p_score);
				l_isNewLeader = false;
			}else{

				// Rebuilds the ranking in the cached entries' enumeration order, inserting the
				// player before the first cached score it beats. Example: cached {A:50, B:30} and
				// player C scores 40, giving {A, C, B} and no new leader; with 60 the result is
				// {C, A, B} and C is the new leader.
				Dictionary<string, int> l_ranking = new Dictionary<string, int>();
				int l_rankingIndex = 0;

				foreach(string l_userId in LevelUsersScores[l_level].Keys){
					Debug.Log("Test score of " + l_userId + " count " + l_ranking.Count);
					if(p_score > LevelUsersScores[l_level][l_userId] && !l_ranking.ContainsKey(l_currentUserId)){
						l_ranking.Add(l_currentUserId, p_score);
						l_isNewLeader = l_ranking.Count == 1;
						Debug.Log("Is new leader !? " + l_isNewLeader);
						Debug.Log("Rankingg " + l_rankingIndex + ": " + l_currentUserId);
						l_rankingIndex++;
					}

					// Other cached entries are copied only while the ranking holds fewer than
					// three.
					if(l_ranking.Count < 3 && !l_ranking.ContainsKey(l_userId) ){
						l_ranking.Add(l_userId, LevelUsersScores[l_level][l_userId]);
						Debug.Log("Ranking " + l_rankingIndex + ": " + l_userId);
						l_rankingIndex++;
					}
				}

				// A player who beat nobody and had no cached score is appended last if a slot
				// remains.
				if(l_ranking.Count < 3 && !LevelUsersScores[l_level].ContainsKey(l_currentUserId) && !l_ranking.ContainsKey(l_currentUserId)){
					l_ranking.Add(l_currentUserId, p_score);
				}
				LevelUsersScores[l_level] = l_ranking;
			}
		}
		Debug.Log("Is new leader ???? " + l_isNewLeader);
		return l_isNewLeader;
	}

	/// <summary>
	/// The user id goes in the query string; ProcessScores fills LevelUsersScores from the reply.
	/// </summary>
	public void GetScores(string p_userId, Action<bool> p_callBack){
		Debug.Log("Get scores!");
		CallService(SERVICE_URL + "?user_id=" + p_userId, API_SCORE_GET, null, p_callBack, ProcessScores);
	}

	/// <summary>
	/// Always enqueues the call. It is sent at once only when idle, and then the queue holds just
	/// this call, so the last item is also the head that ManageServiceCall completes. Otherwise the
	/// call waits until ManageServiceCall starts it.
	/// </summary>
	void CallService(string p_url, string p_api, Dictionary<string, object> p_parameters
		, Action<bool> p_callBack, Action<WWW> p_localCallBack){
		if(m_serviceQueue == null){
			m_serviceQueue = new List<ServiceCall>();
		}
		m_serviceQueue.Add(new ServiceCall(p_url, p_api, p_parameters, p_callBack, p_localCallBack));

		if(m_currentState != STATE.IDLE){
			Debug.LogError("Can't do, call already in progress!");
			return;
		}
		CallService(m_serviceQueue[m_serviceQueue.Count - 1]);
	}


	void CallService(ServiceCall p_call){

		const string kApiKey = "api";
		const string kTokenKey = "token";
		
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add(kApiKey, p_call.Api);
		
		// encoded string converted to a byte[]
		byte[] bodyRaw = null;
		if(p_call.Parameters != null){
			var jsonHash = Json.Serialize(p_call.Parameters);
			Debug.Log("Service Call Json: " + jsonHash);
			System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
			bodyRaw = encoding.GetBytes(jsonHash);
	    }

		// The token is a lowercase hash of KEY, method, api name and KEY. The method is POST when
		// a body exists, matching WWW, which posts whenever data is given.
		headers.Add(kTokenKey, MD5Core.GetHashString(KEY + (bodyRaw == null ? "GET" : "POST") + p_call.Api + KEY).ToLowerInvariant());
		
		// url is a string
		
		// AT LAST, start the call
		m_currentState = STATE.PROCESSING;
		// Setting PROCESSING before starting the coroutine makes later CallService calls wait in
		// the queue.
		StartCoroutine(ManageServiceCall(new WWW(p_call.Url, bodyRaw, headers), p_call.LocalCallBack));
	}
	
	/// <summary>
	/// Runs the service-specific parser first. Then the head caller's callback gets true when there
	/// was no error, the head is removed, the state returns to IDLE and the next queued call
	/// starts.
	/// </summary>
	IEnumerator ManageServiceCall(WWW p_serviceCall, Action<WWW> p_localCallBack){
		yield return p_serviceCall;
		
		if (p_serviceCall.error != null) {
			Debug.Log("Service error: " + p_serviceCall.error);
		} else {
			Debug.Log("Service success! " + p_serviceCall.url);
		}

		// Service specific call back
		if(p_localCallBack != null){
			p_localCallBack(p_serviceCall);
		}

		// Callback for the queued call
		if(m_serviceQueue != null && m_serviceQueue.Count > 0){
			if(m_serviceQueue[0].CallBack != null){
				m_serviceQueue[0].CallBack(p_serviceCall.error == null);
			}
			m_serviceQueue.RemoveAt(0);
			m_currentState = STATE.IDLE;

			if(m_serviceQueue.Count > 0){
				Debug.Log("Process Service Queue");
				CallService(m_serviceQueue[0]);
			}
		}
	}

	void ProcessScores(WWW p_response){
		if(p_response.error != null){
			return;
		}
		try{
			// Replaces the whole table, so levels absent from the reply become null.
			LevelUsersScores = new Dictionary<string, int> [DesignConstants.PLAYABLE_LEVEL_COUNT];
			byte[] bytes = p_response.bytes;
			string l_scoresJson = System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
			if(!string.IsNullOrEmpty(l_scoresJson)){
				Debug.Log ("Process scores: " + l_scoresJson);
				var l_scoresObject = (Dictionary<string, object>) Json.Deserialize(l_scoresJson);
				if(l_scoresObject != null && l_scoresObject.ContainsKey("scores")){

					try{
						// Expected shape: {"scores": {"<level>": {"<userId>": score}}} with
						// 1-based level keys. Keys below 1 are skipped; a malformed part or a
						// level beyond PLAYABLE_LEVEL_COUNT stops parsing, and the levels read so
						// far are kept.
						var l_scoresList = (Dictionary<string, object>)l_scoresObject["scores"];
						foreach(string l_levelStr in l_scoresList.Keys){
							int l_level = int.Parse(l_levelStr) - 1;
							if(l_level >= 0){
								LevelUsersScores [l_level] = new Dictionary<string, int>();
								var l_scoreByUserIdDict = (Dictionary<string, object>)l_scoresList[l_levelStr];
								foreach(string l_userId in l_scoreByUserIdDict.Keys){
									LevelUsersScores [l_level].Add(l_userId, int.Parse(l_scoreByUserIdDict[l_userId].ToString()));
								}
							}
						}
					}catch{
						Debug.Log("Empty scores");
					}
				}
			}
			// Set even for an empty or partly parsed reply; an exception outside the inner try
			// skips this and nulls the table.
			ScoreWereRetrieved = true;
		}catch(Exception e){
			Debug.LogError("Error parsing scores: " + e.StackTrace);
			LevelUsersScores = null;
		}
	}
	public static bool ScoreWereRetrieved = false;

	void ProcessUserCreate(WWW p_response){
		// True only when the request returned no error.
		UserWasCreated = p_response.error == null;
	}
}
