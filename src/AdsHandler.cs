using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shows interstitial ads, kept across scene loads.
/// </summary>
public class AdsHandler : MonoBehaviour
{
    public static AdsHandler Instance;

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void ShowUnityAd()
    {
        Advertisement.Show();
    }
}
