//####
//#### In-App - Bridge the game sets and reads
//####
public class InAppVar_CS {

	public static bool gInAppCS_Start = false;
	public static int gInAppCS_Item = 0;
	public static string gInAppCS_RndNo = string.Empty;
	public static string gInAppCS_OrderID = string.Empty;
	public static string gInAppCS_Payload = string.Empty;
	public static int gInAppCS_Status = 0;
	/// <summary>
	/// 0 after a paid purchase; the tests expect 2 unpaid, 3 payload mismatch, 4 failed store
	/// callback and 5 unanswered init.
	/// </summary>
	public static int gInAppCS_Error = 0;
}
