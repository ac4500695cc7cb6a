/*
 * Shows the restore-purchases button only on iPhone and macOS players. Even there, it shows only
 * while the game is in WAIT and the button sits in the visible region. Awake fixes the platform
 * once, Start collects the Image and Text components under the button, and Update enables or
 * disables them as a group. imgRendered records the current state, so the components are switched
 * only when the wanted visibility changes.
 */
using UnityEngine;
using UnityEngine.UI;
using Com.ZenveTro.MMMFinger;

/// <summary>
/// Add this to the object with the restore purchases button. Make sure it's only enabled and available on iOS device.
/// </summary>
public class IAPRestorerIOS : MonoBehaviour
{
    private Component[] myImgComponents;
    private Component[] myTextComponents;
    private bool imgRendered;

    /// <summary>
    /// Decided once in Awake from Application.platform. It is true for iPhone and macOS players.
    /// </summary>
    private bool isIOS;
    private void Awake()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            isIOS = true;
        }
        else
        {
            isIOS = false;
        }
        // Starts true because the components begin enabled, so the first Update that wants them
        // hidden switches them off.
        imgRendered = true;
    }

    private void Start()
    {
        // Components are collected once, so children added later or inactive now are never
        // toggled.
        myImgComponents = gameObject.GetComponentsInChildren<Image>();
        myTextComponents = gameObject.GetComponentsInChildren<Text>();
    }



    private void Update()
    {
        if (isIOS == true)
        {
            #region IOS
            #region Not In Game
            // Same rule as the shop entries: visible only in WAIT, while x is below 13 and y is
            // within [-9.15, 9.15].
            if (GameController.Instance.GameState == GAMESTATE.WAIT) //Not in game mode is displayed
            {
                // X (13, 21) Y (-9.15, 9.15)
                if (gameObject.GetComponent<RectTransform>().position.x < 13)
                {
                    if (gameObject.GetComponent<RectTransform>().position.y > 9.15 ||
                        gameObject.GetComponent<RectTransform>().position.y < -9.15)
                    {
                        if (imgRendered == true)
                        {
                            foreach (Image i in myImgComponents)
                            {
                                i.enabled = false;
                            }
                            foreach (Text i in myTextComponents)
                            {
                                i.enabled = false;
                            }
                            imgRendered = false;
                        }
                    }
                    else
                    {
                        if (imgRendered == false)
                        {
                            foreach (Image i in myImgComponents)
                            {
                                i.enabled = true;
                            }
                            foreach (Text i in myTextComponents)
                            {
                                i.enabled = true;
                            }
                            imgRendered = true;
                        }
                    }
                }
                else //else, disappear
                {
                    if (imgRendered == true)
                    {
                        foreach (Image i in myImgComponents)
                        {
                            i.enabled = false;
                        }
                        foreach (Text i in myTextComponents)
                        {
                            i.enabled = false;
                        }
                        imgRendered = false;
                    }
                }
            }
            #endregion
            #region In Game
            else
            {
                if (imgRendered == true)
                {
                    foreach (Image i in myImgComponents)
                    {
                        i.enabled = false;
                    }
                    foreach (Text i in myTextComponents)
                    {
                        i.enabled = false;
                    }
                    imgRendered = false;
                }
            }
            #endregion
            #endregion
        }
        else
        {
            // On any other platform, the button is hidden on the first frame and never shown
            // again.
            if (imgRendered == true)
            {
                foreach (Image i in myImgComponents)
                {
                    i.enabled = false;
                }
                foreach (Text i in myTextComponents)
                {
                    i.enabled = false;
                }
                imgRendered = false;
            }
        }
    }
}
