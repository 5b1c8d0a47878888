// Stand-in for the Heyzap ads SDK entry point: starting it only logs.
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public static void Start(string publisherId, int flags)
        {
            Debug.Log("HeyzapAds started (no ads on this machine)");
        }

        public static void ShowMediationTestSuite()
        {
            Debug.Log("HeyzapAds: no mediation test suite on this machine");
        }
    }
}
