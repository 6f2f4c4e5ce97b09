/*
 * Starts a purchase when InAppVar_CS.gInAppCS_Start is set: it copies the item and random number
 * into InAppF and resets the outputs with status 1. On later frames it calls
 * BuyProcessF.PurchaseFinished while the shared purchase status is not 0.
 */
using UnityEngine;

public class InApp_CS : MonoBehaviour {

	public void Update() {

		if (InAppVar_CS.gInAppCS_Start == true) {
			InAppVar_CS.gInAppCS_Start = false;
		
			InAppF.gBuyItem = InAppVar_CS.gInAppCS_Item;
			InAppF.gBuyRndNo = InAppVar_CS.gInAppCS_RndNo;					
			
			InAppF.gInAppAndroidPayLoad = InAppVar_CS.gInAppCS_RndNo;
			InAppVar_CS.gInAppCS_OrderID = string.Empty;
			InAppVar_CS.gInAppCS_Payload = string.Empty;
			InAppVar_CS.gInAppCS_Status = 1;
			InAppVar_CS.gInAppCS_Error = 0;
			
			// Forcing the shared status to 0 lets StartInApp accept this request even if an
			// earlier one was still running.
			New_ResultLogger.gInAppStatus = 0;
		
			BuyProcessF.PurchaseStart();
		} else 
		if (New_ResultLogger.gInAppStatus != 0) {

			BuyProcessF.PurchaseFinished();
			
		}
				
	}
	
}
