//####
//#### Facebook - Bridge the game sets and reads
//####
public class FBVar_CS {

	public static bool gFBCS_Init = false;
	public static bool gFBCS_Start = false;
	public static bool gFBCS_Stop = true;		// True while no post runs.

	public static string gFBCS_PostMsg = string.Empty;
	public static string gFBCS_PostLink = string.Empty;
	public static string gFBCS_PostLinkName = string.Empty;
	public static string gFBCS_PostLinkToImage = string.Empty;
	public static string gFBCS_PostCaption = string.Empty;
	public static int gFBCS_PostStatus = 0;
}
