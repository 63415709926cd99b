/*
 * Shows a Facebook user's profile picture on this object's UITexture or, when it has none, on its
 * MeshRenderer material. LoadPicture first shows a PNG cached under
 * Application.persistentDataPath. When no cache exists, or the cache is older than six hours, it
 * asks the Graph API for the picture URL, downloads the image in a coroutine, shows it and
 * rewrites the cache. The cache file and its PlayerPrefs date key are both named from m_userId, so
 * LoadPicture must set it before the save and load methods run.
 */
using System.Collections;
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System;
using Facebook;
using Facebook.MiniJSON;

public class FacebookImageLoaderScript : MonoBehaviour{
	
	public const int IMAGE_SIDE_SIZE_HIGH = 128;
	public const int IMAGE_SIDE_SIZE_MEDIUM = 128;
	public const int IMAGE_SIDE_SIZE_LOW = 64;

	// Picture cache duration
	public const int AVATAR_PICTURE_REFRESH_DELAY_IN_HOURS = 6; 
	
	private string m_userId;
	private Texture2D avatar;
	private DateTime avatarDownloadDate;

	/// <summary>
	/// Returns 64 for screens up to 480 pixels wide and 128 otherwise, because the medium and high
	/// sizes are equal; a 720-pixel-wide screen gets 128.
	/// </summary>
	public static int ImageSideSize{
		get{
			if(Screen.width <= 480){
                return IMAGE_SIDE_SIZE_LOW;
            }else if(Screen.width <= 720){
				return IMAGE_SIDE_SIZE_MEDIUM;
            }
            return IMAGE_SIDE_SIZE_HIGH;
		}
	}

	private void Start(){
	}
	
    private void Update(){
	}
	
    public void LoadPicture(string p_userId){
		m_userId = p_userId;

		// If a avatar is saved for the player, it's displayed
		if(IsPictureSavedLocally){
			LoadAvatarLocally();
			UITexture l_texture = GetComponent<UITexture>();
			if(l_texture != null){
				l_texture.mainTexture = avatar;
			}else{
				MeshRenderer l_renderer = GetComponent<MeshRenderer>();
				l_renderer.material.mainTexture = avatar;
			}
		}
		
		// If the avatar is null or the avatar is stored more than the time to refresh
		// Trying to download avatar
		if(avatar == null || DateTime.Now.Subtract(avatarDownloadDate).TotalHours > AVATAR_PICTURE_REFRESH_DELAY_IN_HOURS){
			UnityEngine.Debug.LogError("Ready to download picture");
			string l_url = GetPictureURL(p_userId, ImageSideSize, ImageSideSize);
			// With redirect=false the Graph API answers with JSON naming the picture URL rather
			// than the image, so LoadPictureEnumerator fetches the image afterwards; on error the
			// cached picture stays shown.
			FB.API(l_url, HttpMethod.GET, delegate (FBResult result) 
			{
				if (result.Error != null) {
					UnityEngine.Debug.Log(result.Error);
					
					return;
				}
					
				string avatarUrl = DeserializePictureURLString(result.Text);
				StartCoroutine(LoadPictureEnumerator(avatarUrl));
				return;
			});
		} 
	}

	// Return true is a avatar if locally stored
	public bool IsPictureSavedLocally {
		get{
			return PlayerPrefs.HasKey(m_userId + "_avatar_date");
		}
	}

	// Coroutine to download picture from specified URL
	private IEnumerator LoadPictureEnumerator(String url){
		WWW www = new WWW (url);
		// Yielding the WWW object resumes the coroutine once the download has finished.
		yield return www;

		UnityEngine.Debug.LogError("picture downloaded " + url);

		if (www.texture != null) {
			avatar = www.texture;
			UITexture l_texture = GetComponent<UITexture>();
			if(l_texture != null){
				l_texture.mainTexture = avatar;
			}else{
				MeshRenderer l_renderer = GetComponent<MeshRenderer>();
				l_renderer.material.mainTexture = avatar;
			}
			// The date must be set before saving, because SaveAvatarLocally writes it to
			// PlayerPrefs.
			avatarDownloadDate = DateTime.Now;
			SaveAvatarLocally(url);
		}
	}
		
	// Save avatar picture in a local file
	// Note: Avatar is saved in PNG
	public void SaveAvatarLocally(string p_url){
		if(avatar != null){
			string l_fileName = m_userId + "_avatar";
			byte[] l_bytes = avatar.EncodeToPNG();
			FileStream l_outputStream = File.Open( Application.persistentDataPath + "/" + l_fileName, FileMode.Create );
			BinaryWriter l_binaryWriter = new BinaryWriter( l_outputStream );
			l_binaryWriter.Write(l_bytes);
			l_outputStream.Close();
			UnityEngine.Debug.LogError("Save avatar " + p_url + " / " + m_userId );
			// Stored as year|month|day|hour, the form LoadAvatarLocally splits on '|'; minutes and
			// seconds are dropped.
			PlayerPrefs.SetString(l_fileName + "_date", "" + avatarDownloadDate.Year + "|" + avatarDownloadDate.Month + "|" + avatarDownloadDate.Day + "|" + avatarDownloadDate.Hour);
		}
	}

	// Load avatar picture texture stored locally
	public void LoadAvatarLocally(){
		string l_fileName = m_userId + "_avatar";
		avatar = LoadAvatar(l_fileName);

		string l_dateStr = PlayerPrefs.GetString(l_fileName + "_date");
		string[] l_dateTab = l_dateStr.Split('|');
		// Throws if the date key is absent or malformed; LoadPicture only calls this after
		// IsPictureSavedLocally found the key.
		avatarDownloadDate = new DateTime(int.Parse(l_dateTab[0]), int.Parse(l_dateTab[1]), int.Parse(l_dateTab[2]), int.Parse(l_dateTab[3]), 0, 0);
		UnityEngine.Debug.LogError("Avatar loaded locally for " + m_userId);
	}

    /// <summary>
    /// Reads the whole file into a texture, and LoadImage replaces the placeholder size with the
    /// image's own; any exception, such as a missing file, yields null.
    /// </summary>
    public static Texture2D LoadAvatar(string p_baseFileName){
	    Texture2D l_texture = new Texture2D(ImageSideSize, ImageSideSize, TextureFormat.ARGB32, false);
		try{
			FileStream l_fileStream = File.Open( Application.persistentDataPath + "/" + p_baseFileName, FileMode.Open );
			byte[] l_bytes = new byte[l_fileStream.Length];
			l_fileStream.Read(l_bytes, 0, (int)l_fileStream.Length);
			l_fileStream.Close();
	       l_texture.LoadImage(l_bytes);
		}catch{
			return null;
		}

        return l_texture;
    }

	/// <summary>
	/// Builds the Graph path, e.g. ("42", 128, 128) gives
	/// /42/picture?g&amp;width=128&amp;height=128&amp;redirect=false; a null argument drops its
	/// parameter.
	/// </summary>
	public static string GetPictureURL(
        string facebookID, 
        int? width = null, int? height = null, string type = null) {
        string query = string.Format("/{0}/picture", facebookID);

        string widthString = width.HasValue ? "&width=" + width.ToString() : string.Empty;
        string heightString = height.HasValue ? "&height=" + height.ToString() : string.Empty;
        string typeString = type != null ? "&type=" + type : string.Empty;

        string parameters = widthString + heightString + typeString + "&redirect=false";

        // if have parameters, pass them onto the query string
        if (parameters != string.Empty) {
            query += "?g" + parameters;
        }

        return query;
	}

	public static string DeserializePictureURLString(string response){
		return DeserializePictureURLObject(Json.Deserialize(response));
	}
	
	/// <summary>
	/// Expects the shape {"data": {"url": ...}}; returns null when url is absent and throws when
	/// data is missing or not an object.
	/// </summary>
	public static string DeserializePictureURLObject(object pictureObj){
		var picture = (Dictionary<string, object>)(((Dictionary<string, object>)pictureObj) ["data"]);
		object urlH;
		
		if (picture.TryGetValue("url", out urlH))
		{
			return (string)(urlH);
		}
		
		return null;
	}
	
	
}
