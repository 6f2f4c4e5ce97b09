/// <summary>
/// Two shared static strings, each starting empty.
/// </summary>
public class LangF {

	public static string gFBAppID = string.Empty;
	public static string gAndroidInAppRSA = string.Empty;
}
