/*
 * Wraps the Facebook SDK for login, the player's profile and friend list, and reading and posting
 * app scores. Init must run first: it creates the single Instance, whose constructor starts
 * FB.Init. Each request stores the caller's Action in a Notify field. The SDK callback then parses
 * the JSON reply into FacebookUser or FacebookScore objects held in public fields, invokes that
 * Action and, on success, clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Facebook;
using Facebook.MiniJSON;

public class FacebookManagerScript {
	private const int RETRY_LIMIT = 5;
	#region SingletonPattern
	public static FacebookManagerScript Instance = null;
	#endregion
	public static bool IsInitalized = false;
	public static bool IsLogged{
		get{
			return FB.IsLoggedIn;
		}
	}

	/// <summary>
	/// Callers set these before a request; handlers null each one after a successful use, so it
	/// fires once per request.
	/// </summary>
	public Action NotifyLogin;
	public Action NotifyScores;
	public Action NotifyUserInfos;

	public List<FacebookUser> Friends;
	public FacebookUser CurrentUser;
	public List<FacebookScore> Scores;

	public static void Init(){
		FacebookManagerScript.Instance = new FacebookManagerScript();
	}

	private FacebookManagerScript(){
		FB.Init(HandleInit);
		IsInitalized = false;
	}

	public void Login(){
		FB.Login("publish_actions,user_friends", Instance.HandleLogin);
	}

	public void Logout(){
		FB.Logout();
	}

	private void HandleInit(){
		IsInitalized = true;
		if(IsLogged){
			OnLoggedIn();
		}
    }

	private void HandleLogin(
		FBResult result){
		OnLoggedIn();
    }

    /// <summary>
    /// Fires NotifyLogin at most once; reached from HandleInit when a session already exists and
    /// from HandleLogin.
    /// </summary>
    private void OnLoggedIn(){
		if(NotifyLogin != null){
			NotifyLogin();
			NotifyLogin = null;
		}
    }

	/// <summary>
	/// Counts retries of the current user-info request; GetUserInfos resets it, so one request
	/// makes at most 1 + RETRY_LIMIT = 6 calls.
	/// </summary>
	private int m_retryCount;
	public void GetUserInfos(Action p_callback){
		NotifyUserInfos = p_callback;
		if(IsLogged){
			m_retryCount = 0;
			// Asks for the player's id and first name plus up to 100 friends; when not logged in
			// nothing is sent and the callback never fires.
			FB.API("/me?fields=id,first_name,friends.limit(100).fields(first_name,id)", HttpMethod.GET, HandleUserInfos);
		}
	}
	
	/// <summary>
	/// On error the same query is retried; once the fifth retry fails the callback runs anyway,
	/// leaving CurrentUser and Friends as they were.
	/// </summary>
	private void HandleUserInfos(FBResult result){
		if(result.Error != null){
			Debug.LogError(result.Error);
			if(m_retryCount < RETRY_LIMIT){
				m_retryCount++;
				FB.API("/me?fields=id,first_name,friends.limit(100).fields(first_name,id)", HttpMethod.GET, HandleUserInfos);
			} else if(NotifyUserInfos != null) {
				NotifyUserInfos();
			}
			return;
		}

		CurrentUser = new FacebookUser(result.Text);
		Debug.Log("User " + CurrentUser.id);
		Friends = FacebookUser.FormatList(result.Text);
		
		if(NotifyUserInfos != null){
			NotifyUserInfos();
		}
		NotifyUserInfos = null;
	}


	/// <summary>
	/// Read-only view over one deserialized JSON object; properties look values up on each access,
	/// and id throws when its key is absent.
	/// </summary>
	public class FacebookUser{
		public FacebookUser(object p_source){
			m_source = (Dictionary<string, object>)p_source;
		}

		public FacebookUser(string p_json){
			m_source = Json.Deserialize(p_json) as Dictionary<string, object>;
		}

		Dictionary<string,object> m_source;
		public string id{
			get{
				return m_source["id"].ToString();
			}
		}
		/// <summary>
		/// Falls back from first_name to name, then to an empty string.
		/// </summary>
		public string firstname{
			get{
				if(m_source.ContainsKey("first_name")){
					return m_source["first_name"].ToString();
				}
				if(m_source.ContainsKey("name")){
					return m_source["name"].ToString();
				}
				return String.Empty;
			}
		}

		public DateTime avatarDownloadDate;

		public bool IsPictureSavedLocally {
			get {
				return PlayerPrefs.HasKey(id + "_avatar");
			}
		}

		/// <summary>
		/// Reads friends.data from a /me reply; a reply without a friends key gives an empty list.
		/// </summary>
		public static List<FacebookUser> FormatList(string p_sourceJson){
			var dict = Json.Deserialize(p_sourceJson) as Dictionary<string, object>;
			object l_friendsObject;
			List<object> l_friends = new List<object>();
			if (dict.TryGetValue("friends", out l_friendsObject)){
				l_friends = (List<object>)((Dictionary<string, object>)l_friendsObject)["data"];
			}
			
			List<FacebookUser> l_formattedFriends = new List<FacebookUser>();
			foreach (object l_friend in l_friends)
			{
				FacebookUser l_formattedFriend = new FacebookUser(l_friend);
				l_formattedFriends.Add(l_formattedFriend);
			}
			
			return l_formattedFriends;
		}
	}


	public void PostOnFeed(string p_caption){
	}

	public void PostAppRequest(){
	}

	public void GetScores(int p_scoreCount, Action p_scoreCallBack){
		NotifyScores = p_scoreCallBack;
		// Asks for app score entries with their users; p_scoreCount is placed inside the user
		// field's limit(...).
		FB.API("/app/scores?fields=score,user.limit(" + p_scoreCount + ")", HttpMethod.GET, ScoresCallback);
	}

	/// <summary>
	/// On error the callback still runs, but Scores keeps its previous contents.
	/// </summary>
	private void ScoresCallback(FBResult result){
		if (result.Error != null){
			if(NotifyScores != null){
				NotifyScores();
			}
			return;
		}

		Scores = new List<FacebookScore>();
		var l_scores = DeserializeScores(result.Text);
		foreach(object l_sourceScore in l_scores){
			Scores.Add(new FacebookScore(l_sourceScore));
		}

		// Negating the comparison sorts highest first: values 10, 30, 20 become 30, 20, 10.
		Scores.Sort(delegate(FacebookScore firstObj,
        FacebookScore secondObj) {
			return  - firstObj.value.CompareTo(secondObj.value);
		});

		if(NotifyScores != null){
			NotifyScores();
		}
		NotifyScores = null;
	}

	public void SendScore (int p_score) {
		if(IsLogged){
			var scoreData = new Dictionary<string, string>();
			scoreData ["score"] = p_score.ToString();

			// Posts the score as form data; the result is only logged.
			FB.API ("/me/scores", HttpMethod.POST, delegate (FBResult r) { Debug.Log("Result: " + r.Error); }, scoreData);
		}
	}

	public static List<object> DeserializeScores(string response) {
		var dict = Json.Deserialize(response) as Dictionary<string, object>;
		object l_dataObject;
		List<object> l_scores = new List<object>();
		if (dict.TryGetValue("data", out l_dataObject))
		{
			l_scores = (List<object>)l_dataObject;
		}

		return l_scores;
	}

	/// <summary>
	/// Linear search by id; returns null when no friend matches and throws if Friends was never
	/// loaded.
	/// </summary>
	public FacebookUser GetFriendFromId(string p_id){
		foreach(FacebookUser l_friend in Friends){
			if(l_friend.id.Equals(p_id)){
				return l_friend;
			}
		}

		return null;
	}

	public class FacebookScore{
		Dictionary<string, object> m_source;
		
		public FacebookScore (object p_source) {
			m_source = (Dictionary<string, object>)p_source;
		}

		/// <summary>
		/// Parsed from the JSON text on each read; a non-integer score throws.
		/// </summary>
		public int value{
			get{
				return int.Parse(m_source["score"].ToString());
			}
		}

		/// <summary>
		/// Builds a new FacebookUser from the nested user object on each access.
		/// </summary>
		public FacebookUser user{
			get{
				return new FacebookUser(m_source["user"]);
			}
		}

		public string userId{
			get{
				return user.id;
			}
		}

		/// <summary>
		/// Compares with the SDK's logged-in user id to mark the player's own entry.
		/// </summary>
		public bool IsCurrentAppUser{
			get{
				return user.id == FB.UserId;
			}
		}
	}

}
