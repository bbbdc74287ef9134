// Plain stand-in for the Unity Ads service, which cannot be had here: there is no ad network, so
// showing an ad prints a line.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Show()
        {
            System.Console.WriteLine("[ad] interstitial shown");
        }
    }
}
