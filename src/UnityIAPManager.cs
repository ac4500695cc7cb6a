/*
 * Forms store product ids from a prefix and runs purchases through Services.Store, keeping one
 * static Instance.
 */
using System;
using UnityEngine;

public class UnityIAPManager : MonoBehaviour
{
    public static UnityIAPManager Instance = null;

    public string productIDPrefix;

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

    public string GetID(string itemName)
    {
        // For example, a prefix of shop. with goldSB gives shop.goldSB.
        return productIDPrefix + itemName;
    }

    /// <summary>
    /// Calls back only when the store answers paid.
    /// </summary>
    public void Buy(string productID, Action onPurchased)
    {
        if (Services.Store.Purchase(productID))
        {
            onPurchased();
        }
    }
}
