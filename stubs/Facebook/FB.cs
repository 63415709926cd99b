// Stand-in for the Facebook SDK: signs in one local player and answers the Graph API queries the game makes.
using System;
using System.Collections.Generic;
using System.IO;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod
	{
		GET,
		POST
	}

	public class FBResult
	{
		public string Text;
		public string Error;

		public FBResult(string p_text, string p_error)
		{
			Text = p_text;
			Error = p_error;
		}
	}

	public static class FB
	{
		const float ANSWER_DELAY = 0.5f;
		const string PLACEHOLDER_PNG = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAsTj2FAAAAABJRU5ErkJggg==";

		public static bool IsLoggedIn;
		public static string UserId = "";
		/// <summary>The local player Login signs in (env FB_USER_ID, FB_FIRST_NAME, FB_FRIENDS as "id:name,id:name").</summary>
		public static string PlayerId;
		public static string PlayerFirstName;
		public static string PlayerFriends;
		/// <summary>Scores posted to "/me/scores", by user id.</summary>
		public static Dictionary<string, int> Scores = new Dictionary<string, int>();

		static FB()
		{
			Reset();
		}

		/// <summary>For tests: logged out, no scores, the player from the environment again.</summary>
		public static void Reset()
		{
			IsLoggedIn = false;
			UserId = "";
			PlayerId = Environment.GetEnvironmentVariable("FB_USER_ID") ?? "1000";
			PlayerFirstName = Environment.GetEnvironmentVariable("FB_FIRST_NAME") ?? "Player";
			PlayerFriends = Environment.GetEnvironmentVariable("FB_FRIENDS") ?? "";
			Scores.Clear();
		}

		public static void Init(Action p_onInit)
		{
			Debug.Log("Facebook: init");
			Player.Schedule(ANSWER_DELAY, p_onInit);
		}

		public static void Login(string p_scope, Action<FBResult> p_callback)
		{
			Debug.Log("Facebook: login (" + p_scope + ")");
			// Unlike the Facebook SDK, no dialog appears and the scope is only logged. Login
			// always succeeds as PlayerId and cannot be cancelled.
			Player.Schedule(ANSWER_DELAY, delegate
			{
				IsLoggedIn = true;
				UserId = PlayerId;
				Debug.Log("Facebook: logged in as " + PlayerId + " " + PlayerFirstName);
				p_callback(new FBResult("{\"user_id\":\"" + PlayerId + "\"}", null));
			});
		}

		public static void Logout()
		{
			Debug.Log("Facebook: logout");
			IsLoggedIn = false;
			UserId = "";
		}

		/// <summary>Answers at once from the local state; an error for anything else or while logged out.</summary>
		public static void API(string p_query, HttpMethod p_method, Action<FBResult> p_callback, Dictionary<string, string> p_formData = null)
		{
			Debug.Log("Facebook: " + p_method + " " + p_query);
			// The callback runs before API returns, where the SDK answers later from the network.
			// An unknown query, or being logged out, gives an error result.
			object l_answer = IsLoggedIn ? Answer(p_query, p_method, p_formData) : null;
			p_callback(l_answer == null
				? new FBResult("", "Facebook stand-in: unsupported query or not logged in: " + p_query)
				: new FBResult(Json.Serialize(l_answer), null));
		}

		static object Answer(string p_query, HttpMethod p_method, Dictionary<string, string> p_formData)
		{
			if (p_method == HttpMethod.GET && p_query.StartsWith("/me?fields="))
			{
				List<object> l_friends = new List<object>();
				foreach (string l_friend in PlayerFriends.Split(',', StringSplitOptions.RemoveEmptyEntries))
				{
					string[] l_parts = l_friend.Split(':');
					l_friends.Add(new Dictionary<string, object> { { "id", l_parts[0] }, { "first_name", l_parts[1] } });
				}
				return new Dictionary<string, object> {
					{ "id", PlayerId },
					{ "first_name", PlayerFirstName },
					{ "friends", new Dictionary<string, object> { { "data", l_friends } } }
				};
			}
			if (p_method == HttpMethod.GET && p_query.Contains("/picture?") && p_query.Contains("redirect=false"))
			{
				// The picture URL points at a local placeholder file, not at an image on Facebook.
				string l_path = Path.Combine(Application.persistentDataPath, "facebook_placeholder.png");
				if (!File.Exists(l_path))
					File.WriteAllBytes(l_path, Convert.FromBase64String(PLACEHOLDER_PNG));
				return new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", "file://" + l_path } } } };
			}
			if (p_method == HttpMethod.POST && p_query == "/me/scores")
			{
				Scores[PlayerId] = int.Parse(p_formData["score"]);
				return new Dictionary<string, object> { { "success", true } };
			}
			if (p_method == HttpMethod.GET && p_query.StartsWith("/app/scores"))
			{
				List<object> l_scores = new List<object>();
				foreach (KeyValuePair<string, int> l_score in Scores)
				{
					Dictionary<string, object> l_user = new Dictionary<string, object> { { "id", l_score.Key }, { "name", l_score.Key == PlayerId ? PlayerFirstName : l_score.Key } };
					l_scores.Add(new Dictionary<string, object> { { "score", l_score.Value }, { "user", l_user } });
				}
				return new Dictionary<string, object> { { "data", l_scores } };
			}
			return null;
		}
	}
}
