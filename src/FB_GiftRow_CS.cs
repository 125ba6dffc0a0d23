/*
 * Base for one row of the Facebook requests list. SetRow stores the request, shows the sender's
 * name and picture, and each subclass decides what a click does with the stored request. The
 * picture is first loaded from a PNG cached on disk under the user id. It is then fetched from the
 * Graph API, and that result is written back to the same file.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public abstract class FB_GiftRow_CS : MonoBehaviour {
	[SerializeField]
	private Image _profileImage;
	[SerializeField]
	private Text _name;

	/// <summary>
	/// SetRow sets this, and both OnButtonClick and RequestID read it, so SetRow must run first.
	/// </summary>
	protected FB_Request _request;

	public string RequestID {
		get {
			return _request.request_id;
		}
	}

	public abstract void OnButtonClick();

	public void SetRow(FB_Request request) {
		_request = request;

		Texture2D cached = GetProfileImage(request.user_id);
		if (cached != null) {
			_profileImage.overrideSprite = Sprite.Create(cached, new Rect(0, 0, 50, 50), new Vector2(0.5f, 0.5f), 100);
		}

		// The fresh picture replaces the cached one and overwrites the file, keeping the cache
		// current; a failed request, or a row already destroyed by a rebuild, keeps what it has.
		FB.API("https://graph.facebook.com/" + request.user_id + "/picture?type=square", HttpMethod.GET, delegate(IGraphResult result) {
			if (result.Texture == null || _profileImage == null) return;
			_profileImage.overrideSprite = Sprite.Create(result.Texture, new Rect(0, 0, 50, 50), new Vector2(0.5f, 0.5f), 100);
			SaveTexure(result.Texture, request.user_id);
		});
		
		_name.text = request.name;
	}

	/// <summary>
	/// Returns null when no file exists for this user; LoadImage resizes the 50 by 50 texture to
	/// the stored image.
	/// </summary>
	private Texture2D GetProfileImage(string userID) {
		string path = Application.persistentDataPath + "/" + userID + ".dat";
		if (File.Exists(path)) {
			Texture2D texture = new Texture2D(50, 50);
			texture.LoadImage(File.ReadAllBytes(path));
			return texture;
		} else {
			return null;
		}
	}

	private void SaveTexure(Texture2D texture, string userId) {
		File.WriteAllBytes(Application.persistentDataPath + "/" + userId + ".dat", texture.EncodeToPNG());
	}
}
