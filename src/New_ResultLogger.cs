/*
 * Turns plugin events into shared state numbers and flattens Graph results into one string.
 * OnEnable hooks the billing and Facebook events. Most handlers move gInAppStatus or
 * gFBLoginStatus only from one expected value, such as 2 to 21 or 3 to 4, so an answer that
 * arrives in any other state is ignored. Purchase failure and success set the status whatever it
 * was. logObject resets gRLStr and gRLCount and then walks the result recursively.
 */
using UnityEngine;
using System.Collections;

public class New_ResultLogger : MonoBehaviour {

	public static int gInAppStatus = 0;
	public static int gInAppError = 0;
	public static string gIABOrderID = string.Empty;
	public static string gIABPayload = string.Empty;
	public static string gIABCheckProductID = string.Empty;
	public static string gIABCheckPayload = string.Empty;

	public static int gFBLoginStatus = 0;
	public static string gRLStr = string.Empty;
	public static int gRLCount = 0;

	//####
	//#### Listener - Plugin answers
	//####
	public void OnEnable() {
		GoogleIAB.billingSupportedEvent += () => { if (gInAppStatus == 2) gInAppStatus = 21; };
		GoogleIAB.queryInventorySucceededEvent += lPurchases => {
			// At 22, finding gIABCheckProductID among the returned purchases gives 23, otherwise
			// 3.
			if (gInAppStatus == 22) gInAppStatus = lPurchases.Exists(p => p.productId == gIABCheckProductID) ? 23 : 3;
		};
		GoogleIAB.purchaseFailedEvent += lError => {
			gInAppError = 2;
			gInAppStatus = -1;
		};
		GoogleIAB.purchaseSucceededEvent += lPurchase => {
			gIABOrderID = lPurchase.orderId;
			gIABPayload = lPurchase.developerPayload;
			gInAppStatus = 43;
		};
		GoogleIAB.consumePurchaseSucceededEvent += lSku => { if (gInAppStatus == 24) gInAppStatus = 3; };

		FacebookAndroid.sessionOpenedEvent += () => { if (gFBLoginStatus == 1) gFBLoginStatus = 2; };
		FacebookAndroid.reauthorizationSucceededEvent += () => { if (gFBLoginStatus == 3) gFBLoginStatus = 4; };
	}

	//####
	//#### Listener - Graph result into gRLStr as "key~value~", gRLCount the items of its lists
	//####
	public static void logObject(object lResult) {
		gRLStr = string.Empty;
		gRLCount = 0;
		logItem(lResult);
	}

	static void logItem(object lItem) {
		if (lItem is IList lList) {
			gRLCount += lList.Count;
			foreach (object lEntry in lList) logItem(lEntry);
		} else
		if (lItem is IDictionary lDictionary) {
			foreach (DictionaryEntry lEntry in lDictionary) {
				// Nested values are walked without writing their key, so { data: [ { id: x } ] }
				// adds only "id~x~".
				if (lEntry.Value is IList || lEntry.Value is IDictionary) logItem(lEntry.Value);
				else gRLStr += lEntry.Key + "~" + lEntry.Value + "~";
			}
		}
	}
}
