using UnityEngine;
using GoogleMobileAds.Api;
using GoogleMobileAds;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class adMobManager : MonoBehaviour
{
    public string AppID;

    public BannerView bannerView1;
    public BannerView bannerView2;

    public string BannerIdHome;
    public string BannerIdGameplay;

    public bool isOnTop;

    private bool hasShownOnce = false;


    public string interAndroidIDPlay;
    public string interAndroidIDGameFinish;
    public string interAndroidIDGameExit;


    public static adMobManager _instance;
    public static adMobManager myAdmobInstance;

    private InterstitialAd interstitialPlay;
    private InterstitialAd interstitialExit;
    private InterstitialAd interstitialLevel;

    string consent;
    int value;

    public GameObject concentPromptObj;

    bool adsAllowed = true;

    void Awake()
    {
        // When a second manager appears, such as after reloading the scene, the newer copy
        // destroys itself so that only one instance keeps ads.
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _instance = this;
        }
    }

    void Start()
    {
        //############################show GDPR pop up
        if (!PlayerPrefs.HasKey("myconcent"))
        {
            concentPromptObj.SetActive(true);
        }
        else
        {
            // A stored Unset counts as no choice made, so the prompt opens just as when the key is
            // absent.
            if (PlayerPrefs.GetInt("myconcent") == (int)GDPRConsent.Unset)
            {
                concentPromptObj.SetActive(true);
            }
        }
        //#########################################################

        adsAllowed = true;

        // The object survives scene loads so the banners and interstitials it owns stay available
        // throughout the game.
        DontDestroyOnLoad(this.gameObject);
        myAdmobInstance = this;


        SetAdsOnOff();

        value = PlayerPrefs.GetInt("myconcent");
        // Unset (0, also what GetInt returns when the key is absent) and Accept both map to "0",
        // so ads stay personalized until the player actively denies.
        if (value == (int)GDPRConsent.Unset || value == (int)GDPRConsent.Accept)
        {
            consent = "0";
        }

        else
        {
            consent = "1";
        }
        // Initialize the Google Mobile Ads SDK.
        MobileAds.Initialize(AppID);

        // Initialization is started just before the first requests are issued.
        RequestInterstitial();

        
    }

    public void LoadBanner1()
    {
        // Banners are gated only on "RemoveAds"; values of 1 or more skip creating, showing and
        // hiding them.
        if(PlayerPrefs.GetInt("RemoveAds") < 1)
        {
            // A banner loaded before is destroyed, so that it is not left on screen.
            bannerView1?.Destroy();
            bannerView1 = new BannerView(BannerIdHome, AdSize.Banner, AdPosition.Bottom);
            // Create an ad request that carries the consent's "npa" value.
            AdRequest request = new AdRequest.Builder().AddExtra("npa", consent).Build();
            // Load the banner with the request.
            bannerView1.LoadAd(request);
        }
    }

    public void hideBannerView1()
    {
        if (PlayerPrefs.GetInt("RemoveAds") < 1)
        {
            bannerView1.Hide();
        }
    }

    public void showBannerView1()
    {
        if (PlayerPrefs.GetInt("RemoveAds") < 1)
        {
            bannerView1.Show();
        }
    }

    public void LoadBanner2()
    {
        if (PlayerPrefs.GetInt("RemoveAds") < 1)
        {
            bannerView2?.Destroy();
            if (isOnTop)
            {
                bannerView2 = new BannerView(BannerIdGameplay, AdSize.Banner, AdPosition.Top);
                // Every banner request sends the "npa" extra, so a denied consent is honoured.
                AdRequest request = new AdRequest.Builder().AddExtra("npa", consent).Build();
                bannerView2.LoadAd(request);
            }
            else
            {
                bannerView2 = new BannerView(BannerIdGameplay, AdSize.Banner, AdPosition.Bottom);
                // Create an ad request that carries the consent's "npa" value.
                AdRequest request = new AdRequest.Builder().AddExtra("npa", consent).Build();
                // Load the banner with the request.
                bannerView2.LoadAd(request);
            }
        }

    }

    public void hideBannerView2()
    {
        if (PlayerPrefs.GetInt("RemoveAds") < 1)
        {
            bannerView2.Hide();
        }
    }

    public void showBannerView2()
    {
        if (PlayerPrefs.GetInt("RemoveAds") < 1)
        {
            bannerView2.Show();
        }
    }

    public void SetGameConsent(int value)
    {
        if (value == (int)GDPRConsent.Unset || value == (int)GDPRConsent.Accept)
        {
            consent = "0";

            // The stored value is Accept even when Unset was passed in, so after this call Start no
            // longer reopens the prompt.
            PlayerPrefs.SetInt("myconcent", (int)GDPRConsent.Accept);

            // The interstitials are requested again so that their new requests carry the updated
            // "npa" value.
            RequestInterstitial();
        }
        else
        {
            consent = "1";
            // Deny is stored; Start reads it back and sets consent to "1" on the next
            // launch.
            PlayerPrefs.SetInt("myconcent", (int)GDPRConsent.Deny);

            RequestInterstitial();
        }
    }

    /// <summary>
    /// This runs the "AdRemove12" check again first, so a purchase made since the last check stops
    /// new loads.
    /// </summary>
    private void RequestInterstitial()
    {
        print("Ads requested");
        SetAdsOnOff();
        if (adsAllowed)
        {
            // The interstitials requested before are destroyed before they are replaced.
            interstitialPlay?.Destroy();
            interstitialLevel?.Destroy();
            interstitialExit?.Destroy();
            RequestPlayInterStital();
            RequestLevelsInterStital();
            RequestExitInterStital();
        }
    }

    private void RequestPlayInterStital()
    {
        interstitialPlay = new InterstitialAd(interAndroidIDPlay);
        // Called when the ad is closed.
        interstitialPlay.OnAdClosed += HandleOnAdClosedPlay;
      

        AdRequest request = new AdRequest.Builder().AddExtra("npa", consent).Build();
        // Load the interstitial with the request.
        interstitialPlay.LoadAd(request);
    }

    private void RequestExitInterStital()
    {
        interstitialExit = new InterstitialAd(interAndroidIDGameExit);
        // Called when the ad is closed.
        interstitialExit.OnAdClosed += HandleOnAdClosedExit;

        AdRequest request = new AdRequest.Builder().AddExtra("npa", consent).Build();
        // Load the interstitial with the request.
        interstitialExit.LoadAd(request);
    }

    private void RequestLevelsInterStital()
    {
        interstitialLevel = new InterstitialAd(interAndroidIDGameFinish);
        // Called when the ad is closed.
        interstitialLevel.OnAdClosed += HandleOnAdClosedLevels;

        AdRequest request = new AdRequest.Builder().AddExtra("npa", consent).Build();
        // Load the interstitial with the request.
        interstitialLevel.LoadAd(request);
    }


    public void ShowInterAdPlay()
    {

        // Interstitials check three gates in turn: "OfferspecialNoAds", then "AdRemove12" through
        // SetAdsOnOff, then whether the ad has finished loading.
        if (PlayerPrefs.GetInt("OfferspecialNoAds") != 1)
        {
            SetAdsOnOff();
            if (adsAllowed)
            {
                print("Showed adMob interstitial play");
                // If the ad is not ready nothing is shown on this call; a new request is started
                // so a later call can show it.
                if (interstitialPlay.IsLoaded())
                {
                    interstitialPlay.Show();

                }
                else
                {
                    //if not loaded try loading again
                    interstitialPlay.Destroy();
                    RequestPlayInterStital();
                }
            }
        }
    }

    public void ShowInterAdExit()
    {
        if (PlayerPrefs.GetInt("OfferspecialNoAds") != 1)
        {
            SetAdsOnOff();
            if (adsAllowed)
            {
                print("Showed adMob interstitial exit");
                if (interstitialExit.IsLoaded())
                {
                    interstitialExit.Show();
                }
                else
                {
                    //if not loaded try loading again
                    interstitialExit.Destroy();
                    RequestExitInterStital();
                }
            }
        }
        
    }

    public void ShowInterAdLevelCompletion()
    {
        if (PlayerPrefs.GetInt("OfferspecialNoAds") != 1)
        {
            SetAdsOnOff();
            if (adsAllowed)
            {
                print("Showed adMob interstitial levelCompletion");
                if (interstitialLevel.IsLoaded())
                {
                    interstitialLevel.Show();
                }
                else
                {
                    //if not loaded try loading again
                    interstitialLevel.Destroy();
                    RequestLevelsInterStital();
                }
            }
        }
        
    }

    void OnApplicationQuit()
    {
        // Destroy is only called when all three interstitials were requested, which happens only
        // while adsAllowed is true.
        if (adsAllowed)
        {
            interstitialPlay.Destroy();
            interstitialExit.Destroy();
            interstitialLevel.Destroy();
        }
    }

    /// <summary>
    /// Each closed interstitial is destroyed and a fresh one is requested at once, so the next show
    /// call has a loaded ad ready.
    /// </summary>
    public void HandleOnAdClosedPlay(object sender, System.EventArgs args)
    {
        interstitialPlay.Destroy();
        RequestPlayInterStital();
    }
    public void HandleOnAdClosedLevels(object sender, System.EventArgs args)
    {
        interstitialLevel.Destroy();
        RequestLevelsInterStital();
    }
    public void HandleOnAdClosedExit(object sender, System.EventArgs args)
    {
        interstitialExit.Destroy();
        RequestExitInterStital();
    }

    /// <summary>
    /// The numeric values are stored in PlayerPrefs under "myconcent", so changing them would
    /// change how saved choices are read.
    /// </summary>
    public enum GDPRConsent
    {
        // When set, your ads will be personalized.
        Unset = 0,

        // When set, your ads will be personalized.
        Accept = 1,

        // When set, your ads will be non-personalized.
        Deny = 2
    }

    public void SetAdsOnOff()
    {
        // This is the only place adsAllowed is updated from stored data; the assignment at the top
        // of Start is overwritten here before any request is made.
        if (PlayerPrefs.GetInt("AdRemove12") == 1)
        {
            adsAllowed = false;
        }
        else
        {
            adsAllowed = true;
        }
    }
}
