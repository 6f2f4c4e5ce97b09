/*
 * Turns the chosen item number into a store product id and starts an in-app purchase with it, then
 * copies the result into InAppVar_CS once the shared purchase state ends. PurchaseStart sets
 * InAppF.gBuyStatus to 3, sets the payload and calls InAppF.StartInApp. PurchaseFinished is polled
 * by InApp_CS and only acts on New_ResultLogger.gInAppStatus -1 (failure) or 5 (done). In both
 * cases it resets the shared status and error to 0, which lets the next purchase start.
 */
using UnityEngine;

public class BuyProcessF : MonoBehaviour {

	//####
	//#### In-App - Purchase Start
	//####
	public static void PurchaseStart() {
		string lProductid = string.Empty;
		// gBuyStatus becomes 3 even when the item number matches no product, and then no purchase
		// is started.
		InAppF.gBuyStatus = 3;									
				
		int lBuyItem = InAppF.gBuyItem;
		// Items 1 to 7 each select one product id; any other value leaves lProductid empty.
		if (lBuyItem == 1) lProductid = "rtwars_tw_coin_1";
		else 		   
		if (lBuyItem == 2) lProductid = "rtwars_tw_coin_6";
		else 		   
		if (lBuyItem == 3) lProductid = "rtwars_tw_coin_18";
		else 		   
		if (lBuyItem == 4) lProductid = "rtwars_tw_coin_36";
		else 		   
		if (lBuyItem == 5) lProductid = "rtwars_tw_coin_65";
		else 		   
		if (lBuyItem == 6) lProductid = "rtwars_tw_coin_116";
		else 		   
		if (lBuyItem == 7) lProductid = "rtwars_tw_chest";
						
		// This random number is the payload that InAppF sends with the purchase and later compares
		// against the payload returned with it.
		InAppF.gInAppAndroidPayLoad = InAppF.gBuyRndNo;
						
		// StartInApp only accepts the request while New_ResultLogger.gInAppStatus is 0.
		if (lProductid != string.Empty) InAppF.StartInApp(lProductid, 1, true);		
	}                                                                                                          	
		
	//####
	//#### In-App - Update "New_ResultLogger" to "InAppVar_CS" for C#
	//####
	public static void PurchaseFinished() {
	
		int i = 0;

		if (New_ResultLogger.gInAppStatus == -1) {
			
			// The error code is copied out first, because the next lines clear it.
			InAppVar_CS.gInAppCS_Error = New_ResultLogger.gInAppError;
			
			// Returning the shared status to 0 stops InApp_CS from calling this method again and
			// lets StartInApp accept a new request.
			New_ResultLogger.gInAppStatus = 0;
			New_ResultLogger.gInAppError = 0;
							
			InAppF.gBuyStatus = 0;   

			InAppVar_CS.gInAppCS_Status = 0;   
							
		} else 
		if (New_ResultLogger.gInAppStatus == 5) {
		
			Debug.Log("Buy Finish");
		
			InAppF.gBuyOrderID = string.Empty;
			InAppF.gBuyPayload = string.Empty;

			// Every receipt slot is cleared before the new result is stored.
			for (i = 0; i < InAppF.gBuyReceiptNo.Length; i++) InAppF.gBuyReceiptNo[i] = string.Empty;

			// Order id and payload are cut to at most 100 characters before they are kept and
			// copied to InAppVar_CS.
			InAppF.gBuyOrderID = PubF.Left(New_ResultLogger.gIABOrderID, 100);
			InAppF.gBuyPayload = PubF.Left(New_ResultLogger.gIABPayload, 100);

			New_ResultLogger.gInAppStatus = 0;
			New_ResultLogger.gInAppError = 0;
			
			InAppF.gBuyStatus = 4;   
							
			InAppVar_CS.gInAppCS_OrderID = InAppF.gBuyOrderID;
			InAppVar_CS.gInAppCS_Payload = InAppF.gBuyPayload;						
			InAppVar_CS.gInAppCS_Status = 0;   
			InAppVar_CS.gInAppCS_Error = 0;
		}
	}

}
