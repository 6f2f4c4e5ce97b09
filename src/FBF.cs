/*
 * Runs a Facebook login, a publish-permission request and one follow-up action as a per-frame
 * state machine on New_ResultLogger.gFBLoginStatus: 1 waits for login, 2 checks permissions, 3
 * waits for permission, 4 runs the action chosen by gFBType, 0 means finished and -1 failed.
 * FacebookLogin seeds the state, Update advances it, and the async handlers set each action's
 * status field and the login status. The per-action status values run 0 or 1 for pending, 2 for
 * waiting, 3 for success and 4 for failure. Timeouts count milliseconds down in
 * gFBTimeoutInterval.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class FBF : MonoBehaviour {

	public static string gFBPostMsg = string.Empty;
	public static string gFBPostLink = string.Empty;
	public static string gFBPostLinkName = string.Empty;
	public static string gFBPostLinkToImage = string.Empty;
	public static string gFBPostCaption = string.Empty;

	public static string[] gFBFriendID = new string[0];
	/// <summary>
	/// Milliseconds left before a waiting step fails; each step reloads it (2500 for login and
	/// permission, 20000 for posting, 15000 for graph requests).
	/// </summary>
	public static float gFBTimeoutInterval = 2500;
	public static string gFBMeID = string.Empty;
	public static string gFBMeName = string.Empty;
	public static string gFBMeEmail = string.Empty;
	
	public static string[] gPerm = new string[2];
	/// <summary>
	/// Single-slot array handed to the publish-permission request.
	/// </summary>
	public string[] permissions = new string[1];
	/// <summary>
	/// Selects the action run in state 4: 2 posts a message, 3 fetches id and name, 4 captures the
	/// screen, 5 lists friends.
	/// </summary>
	public static int gFBType = 0;

	public static int gFBPostStatus = 0;
	public static int gFBGetIDStatus = 0;
	public static int gFBCapScrStatus = 0;
	public static int gFBGetFriendStatus = 0;
	/// <summary>
	/// Number of friends whose installed value is "True", as filled by FBGetFriendHandler.
	/// </summary>
	public static long gFBNoofFriend = 0;

	/// <summary>
	/// Counts pauses during states 1 and 3; the login and permission timeouts only count down once
	/// it reaches 2.
	/// </summary>
	public static int gFBLoginBox = 0;
	/// <summary>
	/// PNG bytes of the last screenshot read from persistent storage.
	/// </summary>
	public static byte[] gFBbytes = null;

	public static bool gFBDisplayMsgBox;
	public string lDataPath = string.Empty;
	public float lCaptureInterval = 0.0f;

	public static string gWinError = string.Empty;

	public float lShrinkInterval = 0.0f;
	public int lShrink = 0;

	// Press
	public Vector2 lPressPos = new Vector2();  // Long press position.
	public bool isPress = false;               // Long press status? True start from first press , False stop when mouse up.
	public float lPressHold = 0.0f;            // Mouse press hold time.
	public bool lButtonUp = false;             // Mouse Button Up.
	public float lTimeElapsed = 0.0f;          // Frame time in milliseconds.

	public static FacebookAndroid FacebookAccess = null;

	//####
	//#### Facebook - Facebook Login
	//####
	public static void FacebookLogin(int lType, bool lDisplayMsgBox, bool lLogin) {
		// Requests made while another flow is running (status not 0) are ignored.
		if (New_ResultLogger.gFBLoginStatus == 0) {
										
			gFBType = lType;
			gFBDisplayMsgBox = lDisplayMsgBox;
			gFBLoginBox = 0;
				
			gFBPostStatus = 0;
			// Id and friend steps start at 1 so their request goes out on the first frame of state
			// 4; posting starts at 0 and waits one extra frame.
			gFBGetIDStatus = 1;
			gFBCapScrStatus = 0;
			gFBGetFriendStatus = 1;
	
			// Screenshot capture, or a call with lLogin false, skips login and goes straight to
			// state 4.
			if (gFBType == 4) {
				New_ResultLogger.gFBLoginStatus = 4; 
			} else 
			if (lLogin == true) {
				New_ResultLogger.gFBLoginStatus = 1;
				FacebookAndroid.login();
				gFBTimeoutInterval = 2500;
			} else {
				New_ResultLogger.gFBLoginStatus = 4;
			}
		}
	}	

	//####
	//#### Facebook - Facebook Update
	//####
	public void Update () {
		// Frame time in milliseconds, e.g. 0.016 s gives 16.
		lTimeElapsed = Time.deltaTime * 1000;

		if (New_ResultLogger.gFBLoginStatus == 1) {
			if (gFBLoginBox >= 2) {
				FBTimeoutLogout();
			}
		} else
		if (New_ResultLogger.gFBLoginStatus == 2) {
			List<object> lSessionPermissions = FacebookAndroid.getSessionPermissions();

			bool lPublishActions = false;
			foreach (object item in lSessionPermissions) {
			    // object.Equals compares by value when the item is a string.
			    if (object.Equals(item, "publish_actions")) {
			        lPublishActions = true;
					Debug.Log("lPublishActions=true");
			        break;
			    }
			}
	    
		    if (!lPublishActions) {
				Debug.Log("Publish permission request.");
				
				permissions[0] = "publish_actions";	
				// Moves to state 3, where the timeout waits for the user to come back from the
				// permission prompt.
				FacebookAndroid.reauthorizeWithPublishPermissions(permissions, FacebookSessionDefaultAudience.Friends);  

				New_ResultLogger.gFBLoginStatus = 3;
				gFBLoginBox = 0;
				gFBTimeoutInterval = 2500;
			} else {
				Debug.Log("Publish permission granted.");
				
				New_ResultLogger.gFBLoginStatus = 4;
			}	
		} else
		if (New_ResultLogger.gFBLoginStatus == 3) {
			if (gFBLoginBox >= 2) {
				FBTimeoutLogout();
			}
		} else
		if (New_ResultLogger.gFBLoginStatus == 4) {
		
			//####
			//#### Facebook - Post Message
			//####
			if (gFBType == 2) {
				if (gFBPostStatus == 0) {

					gFBPostStatus = 1;
				} else
				if (gFBPostStatus == 1) {
					Facebook.instance.postMessageWithLinkAndLinkToImage
	                    (gFBPostMsg, gFBPostLink, gFBPostLinkName, gFBPostLinkToImage, gFBPostCaption, FBPostImageHandler);	

					gFBPostStatus = 2;
					// Status 2 waits for FBPostImageHandler; FBTimeoutLogout logs out after 20000
					// ms if no answer arrives.
					gFBTimeoutInterval = 20000;
				} else
				if (gFBPostStatus == 2) {
					FBTimeoutLogout();
				} else
				if (gFBPostStatus == 3) {
					// Statuses 3 and 4 repeat what the handler already set, in case the login
					// status was changed in between.
					New_ResultLogger.gFBLoginStatus = 0;
				} else
				if (gFBPostStatus == 4) { 
					New_ResultLogger.gFBLoginStatus = -1;
				}
			}
			
			
			//####
			//#### Facebook - Get ID
			//####
			if (gFBType == 3) {
				if (gFBGetIDStatus == 1) {
					gFBMeID = string.Empty;
					gFBMeName = string.Empty;
					gFBMeEmail = string.Empty;

					Facebook.instance.graphRequest("me?fields=id,name", FBGetIDHandler);
					gFBGetIDStatus = 2;
					gFBTimeoutInterval = 15000;
				} else				
				if (gFBGetIDStatus == 2) {
					// About 938 frames at 16 ms each before 15000 ms runs out.
					gFBTimeoutInterval -= lTimeElapsed;
					if (gFBTimeoutInterval <= 0) {
						gFBGetIDStatus = 4;
						New_ResultLogger.gFBLoginStatus = -1;
					}
				} else
				if (gFBGetIDStatus == 3) {
					New_ResultLogger.gFBLoginStatus = 0;
				} else 
				if (gFBGetIDStatus == 4) { 
					New_ResultLogger.gFBLoginStatus = -1;
				}
			}
			
			//####
			//#### Facebook - Screen Capture
			//####
			if (gFBType == 4) {
			
				if (gFBCapScrStatus == 0) {
					lDataPath = Application.persistentDataPath+"/TempScrShot.png"; 			
					// Deleting the old file means File.Exists only turns true once the new capture
					// has been written.
					if (File.Exists(lDataPath) == true) File.Delete(lDataPath);				
					Application.CaptureScreenshot("TempScrShot.png");
					gFBCapScrStatus = 1;
					lCaptureInterval = 0;
				} else
				if (gFBCapScrStatus == 1) {
					lCaptureInterval += lTimeElapsed;				
					// The timeout is tested first, so a file that appears after 5000 ms is
					// ignored; reading waits at least 1000 ms so the file has time to be written.
					if (lCaptureInterval >= 5000) { // Time out
						gFBCapScrStatus = 3;
						New_ResultLogger.gFBLoginStatus = -1;
					} else
					if (lCaptureInterval >= 1000 && File.Exists(lDataPath)) {
						gFBbytes = File.ReadAllBytes(lDataPath);
						gFBCapScrStatus = 2;
						New_ResultLogger.gFBLoginStatus = 0;	
					}
				}
			}			
			
			//####
			//#### Facebook - Get Friend
			//####
			if (gFBType == 5) {
				if (gFBGetFriendStatus == 1) {
					Facebook.instance.graphRequest("me/friends?fields=id,installed", FBGetFriendHandler);
					gFBGetFriendStatus = 2;
					gFBTimeoutInterval = 15000;
				} else				
				if (gFBGetFriendStatus == 2) {
					gFBTimeoutInterval -= lTimeElapsed;
					if (gFBTimeoutInterval <= 0) {
						gFBGetFriendStatus = 4;
						New_ResultLogger.gFBLoginStatus = -1;
					}
				} else
				if (gFBGetFriendStatus == 3) {
					New_ResultLogger.gFBLoginStatus = 0;
				} else 
				if (gFBGetFriendStatus == 4) { 
					New_ResultLogger.gFBLoginStatus = -1;
				}
			}
		}
	}

	public static void FacebookInit(string lAppID) {
		FacebookAndroid.init(false);
	}	

	public static void FacebookLogout() {
		FacebookAndroid.logout();	
	}

	//####
	//#### Facebook - Post Image Handler
	//####
	public void FBPostImageHandler (string error, object result) {
	    // A null error means success; any other value, empty included, means failure.
	    if (error == null) {
			gFBPostStatus = 3;
		    Debug.Log("Post Image Success");		

			New_ResultLogger.gFBLoginStatus = 0;
		} else {
			gFBPostStatus = 4;
		    Debug.Log("FBPostImageHandler=" + error);
		
			New_ResultLogger.gFBLoginStatus = -1;
		}
	}

	//####
	//#### Facebook - Get ID Handler
	//####
	public void FBGetIDHandler (string error, object result) {
		Debug.Log("FBGetIDHandler" + error);
		if (error == null) {
			Debug.Log("FBGetIDHandler no error");

			// The loop reads gRLStr as key and value tokens split by "~": each getData call puts
			// the first token in gGDArr[0] and the remainder in gGDArr[1].
			New_ResultLogger.logObject(result);
			
			string lKey = string.Empty;
			while (PubF.inStr(New_ResultLogger.gRLStr, "~") > 0) {
				PubF.gGDArr = PubF.getData(New_ResultLogger.gRLStr, "~");
				New_ResultLogger.gRLStr = PubF.gGDArr[1];
				lKey = PubF.gGDArr[0];

				if (lKey == "id") {
					PubF.gGDArr = PubF.getData(New_ResultLogger.gRLStr, "~");
					New_ResultLogger.gRLStr = PubF.gGDArr[1];
					gFBMeID = PubF.gGDArr[0];
				} else
				if (lKey == "name") {
					PubF.gGDArr = PubF.getData(New_ResultLogger.gRLStr, "~");
					New_ResultLogger.gRLStr = PubF.gGDArr[1];
					gFBMeName = PubF.gGDArr[0];
				}
			}

			Debug.Log("gRLStr="+New_ResultLogger.gRLStr+" / "+gFBMeID+" / "+gFBMeName);

			// A reply with no id counts as failure even though no error came back.
			if (gFBMeID == string.Empty) {
				New_ResultLogger.gFBLoginStatus = -1;
				gFBGetIDStatus = 4;
			} else {			
				New_ResultLogger.gFBLoginStatus = 0; 
				gFBGetIDStatus = 3;
			}
		} else {
			Debug.Log("FBGetIDHandler error");
			if (error == string.Empty) Debug.Log("error=empty");
		
			New_ResultLogger.gFBLoginStatus = -1;
			gFBGetIDStatus = 4;
		}
	}	

	//####
	//#### Facebook - Get Friend Handler
	//####
	public void FBGetFriendHandler (string error, object result) {
		Debug.Log("FBGetFriendHandler"+error);
		if (error == null) {
			New_ResultLogger.logObject(result);

			Debug.Log("gRLCount="+New_ResultLogger.gRLCount);
			Debug.Log("gRLStr="+New_ResultLogger.gRLStr);

			if (New_ResultLogger.gRLCount > 0) {
				// Both arrays are indexed from 1; each "id" key moves to a new slot, and a later
				// "installed" value belongs to that slot. For id~A~installed~True~id~B~,
				// lFid[1]=A, lInst[1]="True", lFid[2]=B and lInst[2] stays null.
				string[] lFid = new string[New_ResultLogger.gRLCount + 1];
				string[] lInst = new string[New_ResultLogger.gRLCount + 1];
			
				string lKey = string.Empty; 			

				long k = 0;

				int lCount = 0;
		
				while (PubF.inStr(New_ResultLogger.gRLStr, "~") > 0) {
					PubF.gGDArr = PubF.getData(New_ResultLogger.gRLStr, "~");
					New_ResultLogger.gRLStr = PubF.gGDArr[1];
					lKey = PubF.gGDArr[0];

					if (lKey == "id") {
						lCount++;
						PubF.gGDArr = PubF.getData(New_ResultLogger.gRLStr, "~");
						New_ResultLogger.gRLStr = PubF.gGDArr[1];
						lFid[lCount] = PubF.gGDArr[0];
					} else
					if (lKey == "installed") {
						PubF.gGDArr = PubF.getData(New_ResultLogger.gRLStr, "~");
						New_ResultLogger.gRLStr = PubF.gGDArr[1];
						lInst[lCount] = PubF.gGDArr[0];
					}
				}
			
				// The first pass counts installed friends, the second fills gFBFriendID from index
				// 1, e.g. one match gives length 2 with [1]=A.
				lCount = 0;
				for (int i = 1; i < lFid.Length; i++) {
					if (lInst[i] == "True") lCount++;
				}

				gFBFriendID = new string[lCount + 1];
				k = 0;
				for (int i = 1; i < lFid.Length; i++) {
					if (lInst[i] == "True") {
						k++;
						gFBFriendID[k] = lFid[i];
						Debug.Log("OK"+gFBFriendID[k]);
					}
				}
				gFBNoofFriend = lCount;
				Debug.Log("OK"+gFBNoofFriend);
			}
		
			// With gRLCount 0 the earlier friend list and count are kept, but the step still
			// reports success.
			New_ResultLogger.gFBLoginStatus = 0; 
			gFBGetFriendStatus = 3;
		} else {
			New_ResultLogger.gFBLoginStatus = -1;
			gFBGetFriendStatus = 4;
		}
	}	
	
	
	public void FBTimeoutLogout() {
		// Called each frame while waiting; once the countdown crosses zero it logs out and reports
		// failure.
		gFBTimeoutInterval -= lTimeElapsed;
		if (gFBTimeoutInterval <= 0) {
			
			FacebookAndroid.logout();	
		
			New_ResultLogger.gFBLoginStatus = -1;
			Debug.Log("FBTimeoutLogout="+New_ResultLogger.gFBLoginStatus);	
		}		
	}
	
	public void OnApplicationPause() {
		Debug.Log("OnApplicationPause");
	
		// A pause in these states is taken as leaving the app for a login or permission dialog.
		if (New_ResultLogger.gFBLoginStatus == 1 || New_ResultLogger.gFBLoginStatus == 3) { // Login + Permission
			gFBLoginBox += 1;
			Debug.Log("gFBLoginBox=true="+gFBLoginBox);
		}
	}
	
	//####
	//#### Facebook - Multimedia
	//####
	public void OnGUI() {	
		// While a post is being prepared with no screenshot file, or when a message box was asked
		// for, MouseUp watches for a release that cancels the flow.
		if (New_ResultLogger.gFBLoginStatus == 0) {  // Complete no box.
		} else
		if ((New_ResultLogger.gFBLoginStatus == 4 && gFBPostStatus <= 1 && !File.Exists(lDataPath)) // Working
			|| gFBDisplayMsgBox == true) { // Setting true
			MouseUp();
		}
		
		// Update sets the value again on the next frame.
		if (lTimeElapsed > 0) lTimeElapsed = 0;
	}	

    public void MouseUp() {
	    // Store pressed mouse position.
	    Event levent = Event.current;
	    lPressPos.x = levent.mousePosition.x;
	    lPressPos.y = levent.mousePosition.y;
	    
	    lButtonUp = false;
		if (Input.GetMouseButtonUp (0)) {
			lButtonUp = true;	
		} else
		if (Input.touchCount == 0) {
			// With no release and no touch, the position is moved to -100 so the check below
			// cannot pass.
			lPressPos.x = -100;
			lPressPos.y = -100;		
		}
		
	    // Press is not ready.
		isPress = false;

		//####
		//#### Facebook - Press Message
		//####	    
	    if (!isPress && lButtonUp == true && lPressPos.x != -100 && lPressPos.y != -100) {
			// A release at a real position ends the flow by returning the login status to 0.
			New_ResultLogger.gFBLoginStatus = 0;
						  
		    isPress = true;
		}
	}

}
