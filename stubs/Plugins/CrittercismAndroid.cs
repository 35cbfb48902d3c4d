// Stand-in for the crash-reporting plug-in (CrittercismAndroid): nothing is kept or sent.
public static class CrittercismAndroid
{
	public static void Init(string appId, bool shouldCollectLogcat, bool delaySendingAppLoad, string customVersionName)
	{
	}

	public static void SetOptOut(bool optOut)
	{
	}

	public static void LeaveBreadcrumb(string breadcrumb)
	{
	}
}
