/*
 * xUnit tests drive the game scripts through one shared Host as the game would: they set a bridge
 * flag or call a script, run frames until a status returns to idle, and then check the results.
 * Because the scripts keep their state in statics, the constructor clears the plugin queue, the
 * billing stub, the friends list and the two status numbers before each test. The me entries, the
 * posts and the bridge fields carry over.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The scripts keep their state in statics: one test at a time, on one host, as the program runs them.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests {

	/// <summary>
	/// Static, so one Host and one set of event handlers serve every test; xUnit builds a new
	/// JobTests, and so runs the constructor, for each test.
	/// </summary>
	static Host gHost = new Host();

	public JobTests() {
		// Drops answers an earlier test left undelivered, which would otherwise change this test's
		// statuses.
		PluginMessages.queue.Clear();
		GoogleIAB.gPays = false;
		GoogleIAB.gOwned.Clear();
		New_ResultLogger.gInAppStatus = 0;
		New_ResultLogger.gFBLoginStatus = 0;
		Facebook.instance.friends.Clear();
	}

	//####
	//#### Buying an item
	//####
	static void StartBuy(int lItem, string lRndNo) {
		InAppVar_CS.gInAppCS_Item = lItem;
		InAppVar_CS.gInAppCS_RndNo = lRndNo;
		InAppVar_CS.gInAppCS_Start = true;
		gHost.Frame();
	}

	static void RunBuyToEnd() {
		Assert.True(gHost.RunUntil(() => InAppVar_CS.gInAppCS_Status == 0));
	}

	[Fact]
	public void PaidPurchaseBringsOrderAndPayloadAndIsConsumed() {
		GoogleIAB.gPays = true;
		StartBuy(3, "r1");
		RunBuyToEnd();
		Assert.Equal(0, InAppVar_CS.gInAppCS_Error);
		Assert.StartsWith("GPA.", InAppVar_CS.gInAppCS_OrderID);
		Assert.Equal("r1", InAppVar_CS.gInAppCS_Payload);
		Assert.Equal(4, InAppF.gBuyStatus);
		Assert.Empty(GoogleIAB.gOwned);
	}

	[Fact]
	public void UnpaidPurchaseGivesError2() {
		StartBuy(1, "r2");
		RunBuyToEnd();
		Assert.Equal(2, InAppVar_CS.gInAppCS_Error);
		Assert.Equal(string.Empty, InAppVar_CS.gInAppCS_OrderID);
	}

	[Fact]
	public void PurchaseStillOwnedIsConsumedBeforeBuying() {
		GoogleIAB.gPays = true;
		// The stub refuses a product already in gOwned, so a purchase carrying r3 with gOwned
		// empty afterward shows the old one was consumed first.
		GoogleIAB.gOwned.Add(new GooglePurchase { productId = "rtwars_tw_chest", orderId = "GPA.old", developerPayload = "old" });
		StartBuy(7, "r3");
		RunBuyToEnd();
		Assert.Equal(0, InAppVar_CS.gInAppCS_Error);
		Assert.Equal("r3", InAppVar_CS.gInAppCS_Payload);
		Assert.Empty(GoogleIAB.gOwned);
	}

	[Fact]
	public void PayloadThatDoesNotMatchGivesError3() {
		GoogleIAB.gPays = true;
		StartBuy(2, "r4");
		Assert.True(gHost.RunUntil(() => New_ResultLogger.gInAppStatus == 35));
		// Set only once status 35 is reached, so the payload the purchase returned no longer
		// matches.
		InAppF.gInAppAndroidPayLoad = "other";
		RunBuyToEnd();
		Assert.Equal(3, InAppVar_CS.gInAppCS_Error);
	}

	[Fact]
	public void InitNeverAnsweredGivesError5After30Seconds() {
		StartBuy(4, "r5");
		PluginMessages.queue.Clear();
		// StartBuy's frame plus these 298 make 299 frames, 29.9 s at 0.1 s each, just short of the
		// 30 s the test name gives; status is still 1, and error 5 follows in the frames after.
		for (int i = 0; i < 298; i++) gHost.Frame();
		Assert.Equal(1, InAppVar_CS.gInAppCS_Status);
		RunBuyToEnd();
		Assert.Equal(5, InAppVar_CS.gInAppCS_Error);
	}

	[Fact]
	public void WindowsPhoneStoreCallbacksFinishOrFailThePurchase() {
		StartBuy(5, "r6");
		// The Windows Phone callbacks are called directly, with no plugin queue; the listing
		// answer sets status 3 at once.
		InAppF.WP8_LoadListingInfo(null);
		Assert.Equal(3, New_ResultLogger.gInAppStatus);
		InAppF.WP8_PurchaseProcess("receipt-1", null);
		gHost.Frame();
		Assert.Equal(4, InAppF.gBuyStatus);
		Assert.Equal(0, InAppVar_CS.gInAppCS_Status);

		StartBuy(6, "r7");
		// A null receipt with an error text ends in error 4.
		InAppF.WP8_PurchaseProcess(null, "cancelled");
		gHost.Frame();
		Assert.Equal(4, InAppVar_CS.gInAppCS_Error);
		Assert.Equal(0, InAppVar_CS.gInAppCS_Status);
	}

	//####
	//#### Facebook
	//####
	static void RunLogin(int lType, bool lLogin) {
		Assert.True(Host.LoginUntilDone(gHost, lType, lLogin));
	}

	[Fact]
	public void PostThroughTheBridge() {
		FBVar_CS.gFBCS_Init = true;
		gHost.Frame();
		FBVar_CS.gFBCS_PostMsg = "Hello";
		FBVar_CS.gFBCS_Start = true;
		Assert.True(gHost.RunUntil(() => FBVar_CS.gFBCS_Stop));
		Assert.Equal(3, FBVar_CS.gFBCS_PostStatus);
		// posts is never cleared between tests, so the last entry is this test's post.
		Assert.Equal("Hello", Facebook.instance.posts[Facebook.instance.posts.Count - 1][0]);
	}

	[Fact]
	public void OwnIdAndName() {
		Facebook.instance.me["id"] = "1001";
		Facebook.instance.me["name"] = "Ann";
		RunLogin(3, true);
		Assert.Equal(0, New_ResultLogger.gFBLoginStatus);
		Assert.Equal("1001", FBF.gFBMeID);
		Assert.Equal("Ann", FBF.gFBMeName);
	}

	[Fact]
	public void EmptyIdFails() {
		Facebook.instance.me["id"] = string.Empty;
		RunLogin(3, true);
		Assert.Equal(-1, New_ResultLogger.gFBLoginStatus);
	}

	[Fact]
	public void FriendsWhoHaveTheGameOnly() {
		Facebook.instance.friends.Add(new Dictionary<string, object> { { "id", "f1" }, { "installed", true } });
		Facebook.instance.friends.Add(new Dictionary<string, object> { { "id", "f2" }, { "installed", false } });
		Facebook.instance.friends.Add(new Dictionary<string, object> { { "id", "f3" }, { "installed", true } });
		RunLogin(5, true);
		Assert.Equal(2, FBF.gFBNoofFriend);
		// Index 0 stays null; friends with the game fill from index 1, and f2 is left out.
		Assert.Equal(new string[] { null, "f1", "f3" }, FBF.gFBFriendID);
	}

	[Fact]
	public void ScreenCapture() {
		RunLogin(4, false);
		Assert.Equal(0, New_ResultLogger.gFBLoginStatus);
		Assert.Equal(File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "TempScrShot.png")), FBF.gFBbytes);
	}

	[Fact]
	public void TapDismissesTheWorkingBox() {
		FBF.FacebookLogin(2, false, true);
		Assert.True(gHost.RunUntil(() => New_ResultLogger.gFBLoginStatus == 3));
		Input.mouseButtonUp[0] = true;
		gHost.Frame();
		Input.mouseButtonUp[0] = false;
		Assert.Equal(0, New_ResultLogger.gFBLoginStatus);
		Assert.Equal(1, FBF.gFBPostStatus);
	}

	[Fact]
	public void LoginDialogClosedWithNoAnswerFailsThePost() {
		FBVar_CS.gFBCS_Start = true;
		gHost.Frame();
		PluginMessages.queue.Clear();
		// With the login answer dropped, two pauses in a row end the post with status 4 and the
		// login status back at 0.
		gHost.lFBF.OnApplicationPause();
		gHost.lFBF.OnApplicationPause();
		Assert.True(gHost.RunUntil(() => FBVar_CS.gFBCS_Stop));
		Assert.Equal(4, FBVar_CS.gFBCS_PostStatus);
		Assert.Equal(0, New_ResultLogger.gFBLoginStatus);
	}

	[Fact]
	public void LogObjectWritesNestedEntriesAndCountsListItems() {
		New_ResultLogger.logObject(new Dictionary<string, object> {
			{ "data", new List<object> { new Dictionary<string, object> { { "id", "x" }, { "installed", true } }, new Dictionary<string, object> { { "id", "y" } } } },
			{ "paging", new Dictionary<string, object> { { "next", "n" } } } });
		// List items are counted, not dictionary entries: the data list gives 2, and the paging
		// dictionary adds nothing.
		Assert.Equal("id~x~installed~True~id~y~next~n~", New_ResultLogger.gRLStr);
		Assert.Equal(2, New_ResultLogger.gRLCount);
		New_ResultLogger.logObject(new Dictionary<string, object> { { "id", "z" } });
		Assert.Equal("id~z~", New_ResultLogger.gRLStr);
		Assert.Equal(0, New_ResultLogger.gRLCount);
	}

	[Fact]
	public void PubFRules() {
		Assert.Equal("ab", PubF.Left("abc", 2));
		Assert.Equal("ab", PubF.Left("ab", 100));
		Assert.Equal(3, PubF.inStr("id~1", "~"));
		Assert.Equal(0, PubF.inStr("id", "~"));
		// Only the first ~ splits; the rest stays in the second part.
		Assert.Equal(new string[] { "id", "1~name~" }, PubF.getData("id~1~name~", "~"));
	}
}
