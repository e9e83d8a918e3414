// Plain stand-in for the ad service (not rebuilt): it only says that an interstitial showed.
using UnityEngine;

namespace PrilaVo.Communication
{
    public class AdsManager : MonoBehaviour
    {
        public static AdsManager Instance;

        void Awake()
        {
            Instance = this;
        }

        public void ShowInterstitial()
        {
            Debug.Log("Ad: interstitial shown");
        }
    }
}
