/*
 * Forwards interstitial ad requests to Services.Ads through one static Instance; a later copy
 * destroys its own game object.
 */
using UnityEngine;

public class ModulesManager : MonoBehaviour
{
    public static ModulesManager Instance = null;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void ShowInterstitial()
    {
        Services.Ads.ShowInterstitial();
    }
}
