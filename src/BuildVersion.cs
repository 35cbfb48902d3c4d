/// <summary>
/// The build's setup: which store and services it targets, its version numbers and bundle id.
/// One instance holds the values this build was made with.
/// </summary>
public class BuildVersion
{
	public enum SetupType
	{
		DEV_STABLE,
		DEV_DEVICE,
		DEV_HYBRID,
		PROD_STABLE,
		DEV_AMAZON_STABLE,
		DEV_AMAZON_DEVICE,
		DEV_AMAZON_HYBRID,
		PROD_AMAZON_STABLE
	}

	private static BuildVersion instance = null;

	public SetupType setupType = SetupType.PROD_STABLE;
	// Compared with the build number saved with the cached game parameters; a new build
	// downloads them again.
	public int appVersionBuild = 1;
	public string bundleVersion = "1.0.0";
	public string bundleId = "com.example.game";
	// The second build setup: GameParameters reads its own set of game service and store ids.
	public bool forNick = false;

	public static BuildVersion GetInstance()
	{
		if (instance == null)
		{
			instance = new BuildVersion();
		}
		return instance;
	}

	/// <summary>
	/// Every setup that is not an Amazon one is made for Google Play.
	/// </summary>
	public static bool IsSetupForGooglePlay(SetupType type)
	{
		switch (type)
		{
			case SetupType.DEV_STABLE:
			case SetupType.DEV_DEVICE:
			case SetupType.DEV_HYBRID:
			case SetupType.PROD_STABLE:
				return true;
			default:
				return false;
		}
	}

	public string GetBundleId()
	{
		return bundleId;
	}

	/// <summary>
	/// The version shown to the player, with the build number: "1.0.0 (1)".
	/// </summary>
	public string GetBundleVersionFull()
	{
		return bundleVersion + " (" + appVersionBuild + ")";
	}
}
