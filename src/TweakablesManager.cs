/*
 * Applies per-build settings to the static Tweakables fields once, from a persistent singleton
 * component. Awake keeps the first instance, destroys the game object of any later copy and marks
 * the survivor to outlive scene loads. It then applies the super-move test if its flag is already
 * set, reads the BuildVersion setup type and runs switches over it that overwrite Tweakables'
 * mutable fields. Code that reads those fields before this Awake runs sees their starting values.
 */
using UnityEngine;

public class TweakablesManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake to run; Instance returns null until then.
    /// </summary>
    private static TweakablesManager instance = null;

    public static TweakablesManager Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        // A later copy destroys its whole game object, not just this component, so the first
        // instance stays the only one.
        if (instance != null && instance != this)
        {
            Debug.LogWarning("TweakablesManager already exists, no need to re-instinciate");
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            // Keeps the object across scene loads, which is why a copy in a later-loaded scene
            // lands in the branch above.
            DontDestroyOnLoad(gameObject);

            BuildVersion.SetupType type = BuildVersion.GetInstance().setupType;
            
            // Applied before the build-type switches. Those switches touch neither
            // superMeterIncrementPerNewMove nor godModeEnemy, so this order does not change the
            // result.
            if (Tweakables.testSuperMove)
            {
                Tweakables.SetTestSuperMove(true);
            }
            
            Logger.Log(Logger.Mask_Startup, "Seting up tweakables for " + type.ToString(), gameObject);

            // Pairs build types for store and service settings. Only the two AMAZON_STABLE types
            // enable Amazon IAP and turn off useExternalLinks. Only DEV_STABLE and PROD_STABLE
            // keep disablePlayhaven false and enableMoreNickMainScreenButton true. A type with no
            // case falls to default and leaves every field at its current value.
            switch (type)
            {
                case (BuildVersion.SetupType.DEV_STABLE):
                case (BuildVersion.SetupType.PROD_STABLE):
                    Tweakables.flurryId = string.Empty;
                    Tweakables.CrittercismAppID = string.Empty;
                    Tweakables.enableMoreNickMainScreenButton = true;
					Tweakables.disablePlayhaven = false;
                    break;
                case (BuildVersion.SetupType.DEV_DEVICE):
                case (BuildVersion.SetupType.DEV_HYBRID):
                    Tweakables.useAmazonIAPInsteadOfGooglePlay = false;
                    Tweakables.flurryId = string.Empty;
                    Tweakables.CrittercismAppID = "YOUR_CRITTERCISM_APP_ID";
                    Tweakables.enableMoreNickMainScreenButton = false;
					Tweakables.disablePlayhaven = true;
                    break;
                case (BuildVersion.SetupType.DEV_AMAZON_STABLE):
                case (BuildVersion.SetupType.PROD_AMAZON_STABLE):
					Tweakables.useExternalLinks = false;
                    Tweakables.useAmazonIAPInsteadOfGooglePlay = true;
					Tweakables.flurryId = string.Empty;
                    Tweakables.CrittercismAppID = "YOUR_CRITTERCISM_APP_ID";
                    Tweakables.enableMoreNickMainScreenButton = false;
					Tweakables.disablePlayhaven = true;
					break;
                case (BuildVersion.SetupType.DEV_AMAZON_DEVICE):
                case (BuildVersion.SetupType.DEV_AMAZON_HYBRID):
                    Tweakables.useAmazonIAPInsteadOfGooglePlay = false;
                    Tweakables.flurryId = string.Empty;
                    Tweakables.CrittercismAppID = "YOUR_CRITTERCISM_APP_ID";
                    Tweakables.enableMoreNickMainScreenButton = false;
				    Tweakables.disablePlayhaven = true;
                    break;
                // this case should never happen
                default:
                    break;
            }

            // Groups types differently from the switch above: the DEV stable and device types,
            // Amazon or not, get the god-mode cheat code and test mode, while the PROD and hybrid
            // types get neither; both branches assign the same kontagent key.
            switch (type)
            {
                case (BuildVersion.SetupType.DEV_STABLE):
                case (BuildVersion.SetupType.DEV_DEVICE):
                case (BuildVersion.SetupType.DEV_AMAZON_STABLE):
                case (BuildVersion.SetupType.DEV_AMAZON_DEVICE):
                    Tweakables.activeGodModeCheatCode = true;
                    Tweakables.kontagentApiKey = "YOUR_KONTAGENT_API_KEY";
                    Tweakables.kontagentTestMode = true;
                    Tweakables.kontagentEnableDebugging = false;
                    break;
                case (BuildVersion.SetupType.PROD_STABLE):
                case (BuildVersion.SetupType.DEV_HYBRID):
                case (BuildVersion.SetupType.PROD_AMAZON_STABLE):
                case (BuildVersion.SetupType.DEV_AMAZON_HYBRID):
                    Tweakables.activeGodModeCheatCode = false;
                    Tweakables.kontagentApiKey = "YOUR_KONTAGENT_API_KEY";
                    Tweakables.kontagentTestMode = false;
                    Tweakables.kontagentEnableDebugging = false;
                    break;
                // this case should never happen
                default:
                    break;
            }
            
            switch (type)
            {
                case (BuildVersion.SetupType.DEV_STABLE):
                    break;
                case (BuildVersion.SetupType.DEV_DEVICE):
                    break;
                case (BuildVersion.SetupType.PROD_STABLE):
                    break;
                case (BuildVersion.SetupType.DEV_HYBRID):
                    break;
                case (BuildVersion.SetupType.DEV_AMAZON_STABLE):
                    break;
                case (BuildVersion.SetupType.DEV_AMAZON_DEVICE):
                    break;
                case (BuildVersion.SetupType.PROD_AMAZON_STABLE):
                    break;
                case (BuildVersion.SetupType.DEV_AMAZON_HYBRID):
                    break;
                // this case should never happen
                default:
                    break;
            }
        }
    }
}
