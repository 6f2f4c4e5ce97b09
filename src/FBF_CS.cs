/*
 * Links flags in FBVar_CS to FBF each frame. An init request calls FacebookInit. A start request
 * copies the post fields and begins a login followed by a post (type 2). Until stopped, it watches
 * for failure or the end of the post, writes the outcome to gFBCS_PostStatus, logs out and resets
 * the login status to 0.
 */
using UnityEngine;

public class FBF_CS : MonoBehaviour {

	public void Update () {
		if (FBVar_CS.gFBCS_Init == true) {
			FBVar_CS.gFBCS_Init = false;

			FBF.FacebookInit(LangF.gFBAppID);
		} else
		if (FBVar_CS.gFBCS_Start == true) {
			FBVar_CS.gFBCS_Start = false;			

			FBF.gFBPostMsg = FBVar_CS.gFBCS_PostMsg;
			FBF.gFBPostLink = FBVar_CS.gFBCS_PostLink;
			FBF.gFBPostLinkName = FBVar_CS.gFBCS_PostLinkName;
			FBF.gFBPostLinkToImage = FBVar_CS.gFBCS_PostLinkToImage;
			FBF.gFBPostCaption = FBVar_CS.gFBCS_PostCaption;
			
			FBF.FacebookLogin(2, false, true);
			
			// Clearing the stop flag arms the watcher below for this post.
			FBVar_CS.gFBCS_Stop = false;
		}
		
		if (FBVar_CS.gFBCS_Stop == false) {	

			// A failure at any step, login included, is reported as post status 4.
			if (New_ResultLogger.gFBLoginStatus == -1) {
				FBVar_CS.gFBCS_Stop = true;
				FBVar_CS.gFBCS_PostStatus = 4;
				FBF.FacebookLogout();
				New_ResultLogger.gFBLoginStatus = 0;
			} else 
			if (FBF.gFBPostStatus == 3 || FBF.gFBPostStatus == 4) {
				FBVar_CS.gFBCS_Stop = true;
				FBVar_CS.gFBCS_PostStatus = FBF.gFBPostStatus;
				FBF.FacebookLogout();
				New_ResultLogger.gFBLoginStatus = 0;
			}
		}		
	}
}
