// Stand-in for the Facebook plugin's sign-in, which we don't have, and a small replacement of its Graph server.
// The host sets the account it serves (me, friends); every answer comes on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum FacebookSessionDefaultAudience {
	Friends
}

public class FacebookAndroid {

	public static event Action sessionOpenedEvent;
	public static event Action reauthorizationSucceededEvent;

	static List<object> gPermissions = new List<object>();

	public static void init(bool printDebug) {
	}

	/// <summary>
	/// No dialog: the session opens on the next frame with only public_profile granted, whereas the
	/// real plugin waits for the user.
	/// </summary>
	public static void login() {
		PluginMessages.queue.Enqueue(() => {
			gPermissions = new List<object> { "public_profile" };
			sessionOpenedEvent?.Invoke();
		});
	}

	public static void logout() {
		gPermissions = new List<object>();
	}

	public static List<object> getSessionPermissions() {
		return new List<object>(gPermissions);
	}

	public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience audience) {
		PluginMessages.queue.Enqueue(() => {
			gPermissions.AddRange(permissions);
			reauthorizationSucceededEvent?.Invoke();
		});
	}
}

public class Facebook {

	public static Facebook instance = new Facebook();

	public Dictionary<string, object> me = new Dictionary<string, object>();
	public List<Dictionary<string, object>> friends = new List<Dictionary<string, object>>();
	public List<string[]> posts = new List<string[]>();

	/// <summary>
	/// Answers from the in-memory me and friends instead of the Graph API; other paths give an
	/// error and a null result.
	/// </summary>
	public void graphRequest(string path, Action<string, object> completionHandler) {
		string[] lParts = path.Split('?');
		string[] lFields = lParts.Length > 1 && lParts[1].StartsWith("fields=") ? lParts[1].Substring(7).Split(',') : new string[0];
		object lResult = null;
		if (lParts[0] == "me") {
			lResult = pick(me, lFields);
		} else
		if (lParts[0] == "me/friends") {
			List<object> lData = friends.ConvertAll(f => (object)pick(f, lFields));
			lResult = new Dictionary<string, object> { { "data", lData } };
		}
		string lError = lResult == null ? "unknown path: " + path : null;
		PluginMessages.queue.Enqueue(() => completionHandler(lError, lResult));
	}

	public void postMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption, Action<string, object> completionHandler) {
		string lError = "publish_actions not granted";
		object lResult = null;
		if (FacebookAndroid.getSessionPermissions().Contains("publish_actions")) {
			posts.Add(new string[] { message, link, linkName, linkToImage, caption });
			lError = null;
			lResult = new Dictionary<string, object> { { "id", "post_" + posts.Count } };
		}
		PluginMessages.queue.Enqueue(() => completionHandler(lError, lResult));
	}

	static Dictionary<string, object> pick(Dictionary<string, object> from, string[] fields) {
		Dictionary<string, object> lPicked = new Dictionary<string, object>();
		foreach (string lField in fields) {
			if (from.ContainsKey(lField)) lPicked[lField] = from[lField];
		}
		return lPicked;
	}
}
