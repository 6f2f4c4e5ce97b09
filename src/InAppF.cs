using UnityEngine;

public class InAppF : MonoBehaviour {

	public static string gInAppAndroidPayLoad;
	public static string[] gInAppProductID = new string[1];
	public static int gInAppQty = 0;
	
	public static string gWP8ReceiptNo;
	
	public static int gBuyItem = 0;
	public static string gBuyRndNo;	

	public static string[] gBuyReceiptNo = new string[20];
	public static string gBuyOrderID;
	public static string gBuyPayload;
	public static int gBuyStatus = 0;
	public static float gBuyWaitRefresh = 0.0f;
	public static int gBuyWaitTime = 0;
	
	public static int gPaymentConfirm = 0;
	public static bool gPaymentRetry = false;

	public static bool gInAppMsgbox = false;
	public float lInitInterval = 0.0f;

	public float lShrinkInterval = 0.0f;
	public int lShrink = 0;

	// Press
	public Vector2 lPressPos = new Vector2();  // Long press position.
	public bool isPress = false;               // Long press status? True start from first press , False stop when mouse up.
	public float lPressHold = 0.0f;            // Mouse press hold time.
	public bool lButtonUp = false;             // Mouse Button Up.
	public float lTimeElapsed = 0.0f;          // Frame time in milliseconds.

	public static GoogleIAB InAppAccess = null;

	//####
	//#### In-App - Start InApp
	//####
	public static void StartInApp(string lProductID, int lQty, bool lDisplayMsgBox) {
		// Ignored unless idle. The flow itself begins on the next Update, when status 1 is seen.
		if (New_ResultLogger.gInAppStatus == 0) {
			New_ResultLogger.gInAppStatus = 1;
			New_ResultLogger.gInAppError = 0;
						
			gInAppMsgbox = lDisplayMsgBox;				//Msgbox Type

			gInAppProductID[0] = lProductID;			//Product code
			gInAppQty = lQty;							//Quantity to buy
		}
	}

	//####
	//#### In-App - Update
	//####
	public void Update() {

		// Milliseconds, to match the 30000 and 60000 limits.
		lTimeElapsed = Time.deltaTime * 1000;
	
		//####
		//#### In-App - Initialise (Start New In-App Process)
		//####
		if (New_ResultLogger.gInAppStatus == 1) {
		
			GoogleIAB.init(LangF.gAndroidInAppRSA);

			New_ResultLogger.gInAppStatus = 2;
			
			lInitInterval = 0;

		} else
		//####
		//#### In-App - Initialise (Time Out)
		//####
		if (New_ResultLogger.gInAppStatus == 2) {
			lInitInterval += lTimeElapsed;
			
			// 30000 ms is 30 s. Running out fails with error 5.
			if (lInitInterval >= 30000) { // 30 sec
				New_ResultLogger.gInAppStatus = -1;
				New_ResultLogger.gInAppError = 5;
			}
		} else
		//####
		//#### In-App - Query Inventory (Result Return)
		//####
		if (New_ResultLogger.gInAppStatus == 21) {
		
			New_ResultLogger.gInAppStatus = 22;
			New_ResultLogger.gIABCheckProductID = gInAppProductID[0];

			GoogleIAB.queryInventory(gInAppProductID);

			lInitInterval = 0;
		} else
		//####
		//#### In-App - Query Inventory (Time Out)
		//####
		if (New_ResultLogger.gInAppStatus == 22) {
			lInitInterval += lTimeElapsed;

			if (lInitInterval >= 30000) { // 30 SEC
				New_ResultLogger.gInAppStatus = -1;
				New_ResultLogger.gInAppError = 5;
			}
		} else	
		//####
		//#### In-App - Consume
		//####
		if (New_ResultLogger.gInAppStatus == 23) {
			GoogleIAB.consumeProduct(gInAppProductID[0]);
		
			New_ResultLogger.gInAppStatus = 24;
			lInitInterval = 0;

		} else
		//####
		//#### In-App - Consume (Time Out)
		//####
		if (New_ResultLogger.gInAppStatus == 24) {				
			lInitInterval += lTimeElapsed;
			
			// A consume timeout does not fail. After 60 s it goes on to purchase anyway.
			if (lInitInterval >= 60000) { // 60 SEC
				New_ResultLogger.gInAppStatus = 3;	
			}		
		} else		
		//####
		//#### In-App - Billing (Start Billing)
		//####
		if (New_ResultLogger.gInAppStatus == 3) {
		
			lInitInterval = 0;

			// The payload sent here is compared at status 43.
			GoogleIAB.purchaseProduct(gInAppProductID[0], gInAppAndroidPayLoad);
			New_ResultLogger.gInAppStatus = 35;

		} else
		//####
		//#### In-App - Billing (Time Out)
		//####
		if (New_ResultLogger.gInAppStatus == 4) {
			lInitInterval += lTimeElapsed;

			// After 30 s without a result, the inventory is queried. Product and payload are
			// stored for matching, and status 42 waits for the reply.
			if (lInitInterval >= 30000) { // 30 sec
						
				// Manual Query product for avoid bug by lost communication with Google Play!

				New_ResultLogger.gInAppStatus = 42;
				New_ResultLogger.gIABCheckProductID = gInAppProductID[0];
				New_ResultLogger.gIABCheckPayload = gInAppAndroidPayLoad;
				
				GoogleIAB.queryInventory(gInAppProductID);
			}
		} else
		//####
		//#### In-App - Purchase Listener
		//####
		if (New_ResultLogger.gInAppStatus == 42) {
			return;
		} else
		if (New_ResultLogger.gInAppStatus == 43) {
		
			// Accepted only with a non-empty order ID and the same payload that was sent.
			// Otherwise error 3.
			if (New_ResultLogger.gIABOrderID != string.Empty && New_ResultLogger.gIABPayload == gInAppAndroidPayLoad) {
				New_ResultLogger.gInAppStatus = 45;
			} else {
				New_ResultLogger.gInAppError = 3;
				New_ResultLogger.gInAppStatus = -1;
			}

		} else 
		if (New_ResultLogger.gInAppStatus == 45) {
		
			New_ResultLogger.gInAppError = 0;

			// Consuming lets the product be bought again. Status 5 is the success state read by
			// PurchaseFinished.
			GoogleIAB.consumeProduct(gInAppProductID[0]);	

			New_ResultLogger.gInAppStatus = 5;
		}
	}

	//####
	//#### In-App - WP8
	//####
	public static void WP8_LoadListingInfo (object ListingInfo) {
		New_ResultLogger.gInAppStatus = 3;
	}

	//####
	//#### In-App - WP8
	//####
	public static void WP8_PurchaseProcess (string lReceipt, object error) {
		if (lReceipt != null) {
			gWP8ReceiptNo = lReceipt;

			New_ResultLogger.gInAppStatus = 5;
		} else 
		if (error != null) {
			New_ResultLogger.gInAppError = 4;
			New_ResultLogger.gInAppStatus = -1;
		}
	}

	//####
	//#### In-App - PauseCheck
	//####
	public void OnApplicationPause() {	

		// Resetting on pause makes the 30 s billing timeout count from the return to the app.
		if (New_ResultLogger.gInAppStatus == 4) { // Purchasing
			lInitInterval = 0;
		}	
	}	
	
}
