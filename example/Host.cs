// The start: a small console host that plays Unity's part. It creates the game's scripts once and runs frames;
// each command plays the game's part (sets the bridge, or calls FBF.FacebookLogin) and prints the results.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Creates each game script once; what Main prints lives in statics, which outlive any one Host.
/// </summary>
public class Host {

	public InApp_CS lInApp_CS = new InApp_CS();
	public InAppF lInAppF = new InAppF();
	public FBF_CS lFBF_CS = new FBF_CS();
	public FBF lFBF = new FBF();
	public New_ResultLogger lResultLogger = new New_ResultLogger();

	public Host() {
		// Adds the logger's handlers to the static plugin events; every Host built adds another
		// set.
		lResultLogger.OnEnable();
	}

	//####
	//#### Host - One frame
	//####
	public void Frame() {
		// A fixed 0.1 s per frame, so the 3000-frame limit in RunUntil covers 300 s of game time.
		Time.deltaTime = 0.1f;
		// Answers queued during frame N reach the scripts at the start of frame N+1, before any
		// Update runs.
		PluginMessages.deliver();
		lInApp_CS.Update();
		lInAppF.Update();
		lFBF_CS.Update();
		lFBF.Update();
		lFBF.OnGUI();
	}

	//####
	//#### Host - Frames until lDone, 3000 at most
	//####
	public bool RunUntil(Func<bool> lDone) {
		// The condition is checked only after a frame, so at least one frame runs even if it
		// already holds.
		for (int i = 0; i < 3000; i++) {
			Frame();
			if (lDone()) return true;
		}
		return false;
	}

	public static int Main(string[] args) {
		Host lHost = new Host();
		string lJob = args.Length > 0 ? args[0] : string.Empty;
		bool lDone;

		// A job with the wrong argument count falls through to the usage line: "buy 3" alone
		// returns 2.
		if (lJob == "buy" && args.Length == 3) {
			InAppVar_CS.gInAppCS_Item = int.Parse(args[1]);
			InAppVar_CS.gInAppCS_RndNo = args[2];
			InAppVar_CS.gInAppCS_Start = true;
			lDone = lHost.RunUntil(() => InAppVar_CS.gInAppCS_Status == 0);
			Console.WriteLine("gInAppCS_Status=" + InAppVar_CS.gInAppCS_Status + " gInAppCS_Error=" + InAppVar_CS.gInAppCS_Error);
			Console.WriteLine("gInAppCS_OrderID=" + InAppVar_CS.gInAppCS_OrderID + " gInAppCS_Payload=" + InAppVar_CS.gInAppCS_Payload + " gBuyStatus=" + InAppF.gBuyStatus);
		} else
		if (lJob == "post" && args.Length == 6) {
			FBVar_CS.gFBCS_Init = true;
			lHost.Frame();
			FBVar_CS.gFBCS_PostMsg = args[1];
			FBVar_CS.gFBCS_PostLink = args[2];
			FBVar_CS.gFBCS_PostLinkName = args[3];
			FBVar_CS.gFBCS_PostLinkToImage = args[4];
			FBVar_CS.gFBCS_PostCaption = args[5];
			FBVar_CS.gFBCS_Start = true;
			lDone = lHost.RunUntil(() => FBVar_CS.gFBCS_Stop);
			Console.WriteLine("gFBCS_PostStatus=" + FBVar_CS.gFBCS_PostStatus);
			foreach (string[] lPost in Facebook.instance.posts) Console.WriteLine("post: " + string.Join(" | ", lPost));
		} else
		if (lJob == "me" && args.Length == 3) {
			Facebook.instance.me["id"] = args[1];
			Facebook.instance.me["name"] = args[2];
			lDone = LoginUntilDone(lHost, 3, true);
			Console.WriteLine("gFBMeID=" + FBF.gFBMeID + " gFBMeName=" + FBF.gFBMeName + " gFBLoginStatus=" + New_ResultLogger.gFBLoginStatus);
		} else
		if (lJob == "friends") {
			for (int i = 1; i < args.Length; i++) {
				// "f1:installed" gives id f1 with installed true; "f2" or any other suffix gives
				// installed false.
				string[] lFriend = args[i].Split(':');
				Facebook.instance.friends.Add(new Dictionary<string, object> { { "id", lFriend[0] }, { "installed", lFriend.Length > 1 && lFriend[1] == "installed" } });
			}
			lDone = LoginUntilDone(lHost, 5, true);
			// string.Join writes null elements as empty, and Trim removes the space this leaves: {
			// null, "f1", "f3" } prints as "f1 f3".
			Console.WriteLine("gFBNoofFriend=" + FBF.gFBNoofFriend + " gFBFriendID=" + string.Join(" ", FBF.gFBFriendID).Trim());
		} else
		if (lJob == "capture") {
			lDone = LoginUntilDone(lHost, 4, false);
			Console.WriteLine("gFBbytes=" + (FBF.gFBbytes == null ? 0 : FBF.gFBbytes.Length) + " bytes, gFBLoginStatus=" + New_ResultLogger.gFBLoginStatus);
		} else {
			Console.WriteLine("usage: buy ITEM RNDNO | post MESSAGE LINK LINKNAME IMAGE CAPTION | me ID NAME | friends ID[:installed] ... | capture");
			return 2;
		}
		if (!lDone) Console.WriteLine("No answer came in 3000 frames.");
		// Exit codes: 0 finished, 1 timed out, 2 usage.
		return lDone ? 0 : 1;
	}

	/// <summary>
	/// Starts a login of the given type and waits until gFBLoginStatus drops to 0 or below; the
	/// tests read 0 as success and -1 as failure.
	/// </summary>
	public static bool LoginUntilDone(Host lHost, int lType, bool lLogin) {
		FBF.FacebookLogin(lType, false, lLogin);
		return lHost.RunUntil(() => New_ResultLogger.gFBLoginStatus <= 0);
	}
}
