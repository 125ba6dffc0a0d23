/*
 * Keeps one persistent instance that shows a banner ad unless the "blockAds" pref is nonzero,
 * retrying every 3 seconds while showing fails. It also keeps a static timer of seconds since the
 * last reset, which interstitial code reads. getFirst returns true only on its first call after
 * Start and resets that timer.
 */
using UnityEngine;

public class InterstitialBannerLauncher_CS : MonoBehaviour
{

    private static float counter = 0;
    private bool first = true;
    public static InterstitialBannerLauncher_CS instance = null;
    public static InterstitialBannerLauncher_CS Instance
    {
        get
        {
            // Falls back to finding an instance in the scene if none has registered yet, and marks
            // it persistent.
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType<InterstitialBannerLauncher_CS>();
                DontDestroyOnLoad(instance.gameObject);
            }

            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else if (this != instance)
        {
            // Later copies destroy themselves, so only one timer and banner loop exist.
            Destroy(gameObject);
        }
    }

    void Start()
    {
        first = true;

        // Static, so the value is shared by every instance.
        counter = 0;

        if (PlayerPrefs.GetInt("blockAds") == 0)
        {
            bool successful = GoogleAds_CS.Instance.ShowBanner();

            if (!successful)
                Invoke("showBanner", 3.0f);
        }

    }

    void Update()
    {
        counter += Time.deltaTime;
    }

    public float getCounter()
    {
        return counter;
    }

    public void resetCounter()
    {
        counter = 0;
    }

    /// <summary>
    /// Returns true only once after Start and resets the counter at that point.
    /// </summary>
    public bool getFirst()
    {
        if (first == true)
        {
            first = false;
            counter = 0;
            return true;
        }

        return false;
    }

    public void showBanner()
    {
        if (PlayerPrefs.GetInt("blockAds") == 0)
        {
            bool successful = GoogleAds_CS.Instance.ShowBanner();

            // Retries by method name until ShowBanner succeeds. If ads become blocked, the next
            // call hides the banner instead.
            if (!successful)
                Invoke("showBanner", 3.0f);
        }

        else
            GoogleAds_CS.Instance.BannerHide();
    }
}
