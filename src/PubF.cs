public class PubF {

	public static string[] gGDArr = new string[2];

	//####
	//#### Public - First lLength characters of lStr
	//####
	public static string Left(string lStr, int lLength) {
		return lStr.Length <= lLength ? lStr : lStr.Substring(0, lLength);
	}

	//####
	//#### Public - 1-based position of lFind in lStr, 0 when absent
	//####
	public static int inStr(string lStr, string lFind) {
		return lStr.IndexOf(lFind) + 1;
	}

	//####
	//#### Public - Split lStr at the first lDelim: { before, after }
	//####
	public static string[] getData(string lStr, string lDelim) {
		int lPos = lStr.IndexOf(lDelim);
		if (lPos < 0) return new string[] { lStr, string.Empty };
		return new string[] { lStr.Substring(0, lPos), lStr.Substring(lPos + lDelim.Length) };
	}
}
