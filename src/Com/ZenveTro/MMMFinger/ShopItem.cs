/*
 * Drives one shop entry. It loads the entry's owned and selected state from PlayerPrefs, wires its
 * buy and equip buttons, and keeps their enabled state and price colour in line with that state
 * and the coin balance. The PlayerPrefs int under the item's enum name encodes the state: 0 or
 * missing means not owned, 1 means owned, 2 means owned and equipped. Awake caches child UI by
 * fixed index, Start refreshes the display, and PurchaseChecks runs again after each buy or
 * surfboard equip and whenever SurfboardManager changes the equipped board. Update shows or hides
 * all Image and Text components under the entry depending on game state and the entry's position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Com.ZenveTro.MMMFinger
{
    public class ShopItem : MonoBehaviour
    {
        #region Variables

        [Header("Item Details")]
        public Item itemName;
        public Type itemType;
        public string itemUINaming;
        public int pricing;
        /// <summary>
        /// The in-world board object that SurfboardManager activates when this entry is equipped.
        /// </summary>
        public GameObject itemInstance;
        /// <summary>
        /// Chooses between the coin path and the in-app purchase path, and decides whether the
        /// price text shows a coin amount.
        /// </summary>
        public bool premium;

        [Header("Componenets (Automated)")]
        [SerializeField]
        private Image indvItemBG;

        // Buying // Equipment
        [SerializeField]
        private Button indvBuyBTN;
        [SerializeField]
        private Text itemPriceText;
        /// <summary>
        /// The price colour as set in the scene, restored when an item shown in red becomes
        /// affordable.
        /// </summary>
        private Color itemPriceColor;

        [SerializeField]
        private Text itemTitleText;
        [SerializeField]
        private Button indvEqpBTN;

        private Component[] myImgComponents;
        private Component[] myTextComponents;
        /// <summary>
        /// Whether the cached Image and Text components are currently enabled. Update flips them
        /// only when the wanted visibility differs, so they are not re-toggled every frame.
        /// </summary>
        private bool imgRendered;

        #endregion

        #region Properties

        public bool IsPurchased()
        {
            return owned;
        }
        #endregion

        #region Methods

        private void Awake()
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so an item that was never stored
            // reads as not owned.
            if (PlayerPrefs.GetInt(itemName.ToString()) == 0)
            {
                owned = false;
            }
            else
            {
                owned = true;
                if (PlayerPrefs.GetInt(itemName.ToString()) == 2)
                {
                    selected = true;
                }
            }

            indvItemBG = gameObject.GetComponent<Image>();
            // The child order is fixed: index 2 holds the title, 4 the price text, 5 the buy
            // button and 6 the equip button. Rearranging the children breaks these lookups.
            itemPriceText = transform.GetChild(4).GetComponent<Text>();
            itemPriceColor = itemPriceText.color;

            if (indvEqpBTN == null) indvEqpBTN = transform.GetChild(6).GetComponent<Button>();
            // Equip is wired for every item, including the two free boards.
            indvEqpBTN.onClick.AddListener(EquipItem);

            // draberaSB and defaultSB get no buy button wiring, so indvBuyBTN may stay null for
            // them. Every later use is guarded by the same name check.
            if (!(itemName.ToString() == "draberaSB" || itemName.ToString() == "defaultSB"))
            {
                if (indvBuyBTN == null) indvBuyBTN = transform.GetChild(5).GetComponent<Button>();
                if (premium == false)
                {
                    indvBuyBTN.onClick.AddListener(BuyNotPremium);
                    // Coin items show the price as x followed by the amount, e.g. x50.
                    itemPriceText.text = "x" + pricing;
                }
                else
                {
                    indvBuyBTN.onClick.AddListener(BuyPremium);
                    itemPriceText.text = "$0.99"; //temporary setting (for actual build would be much different)
                }
            }
            itemTitleText = transform.GetChild(2).GetComponentInChildren<Text>();
            itemTitleText.text = itemUINaming;
        }

        private void Start()
        {
            // Start runs after every Awake, so PurchaseChecks can use the children cached there.
            // The component lists are gathered here, before the first Update reads them.
            imgRendered = true;
            PurchaseChecks();
            ImageAssigning();

        }

        private void Update()
        {
            #region IOS
            #region Not In Game
            // Only in WAIT can the entry be visible: it shows while its x is below 13 and its y
            // lies within [-9.15, 9.15], and hides otherwise. Any other state hides it.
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

        private void ImageAssigning()
        {
            // GetComponentsInChildren includes the entry's own background Image and, by default,
            // skips components on inactive objects.
            myImgComponents = gameObject.GetComponentsInChildren<Image>();
            myTextComponents = gameObject.GetComponentsInChildren<Text>();
        }

        /// <summary>
        /// Derives the background and button states from selected, owned and the coin balance.
        /// Selected: background is selectedBox and both buttons are off. Owned: buy is off and
        /// equip is on. Not owned: equip is off and, except for the two free boards, buy is on only
        /// when purchasable. For example, price 50 with 40 coins leaves buy off and the price red.
        /// </summary>
        public void PurchaseChecks()
        {
            if (selected == true)
            {
                indvItemBG.sprite = UIManager.Instance.selectedBox;
                if (!(itemName.ToString() == "draberaSB" || itemName.ToString() == "defaultSB"))
                {
                    indvBuyBTN.interactable = false;
                }
                indvEqpBTN.interactable = false;
            }
            else
            {
                indvItemBG.sprite = UIManager.Instance.usualBox;
                if (owned == true)
                {
                    if (!(itemName.ToString() == "draberaSB" || itemName.ToString() == "defaultSB"))
                    {
                        indvBuyBTN.interactable = false;
                    }
                    indvEqpBTN.interactable = true;
                }
                else
                {
                    if (!(itemName.ToString() == "draberaSB" || itemName.ToString() == "defaultSB"))
                    {
                        if (premium == false)
                        {
                            // purchasable is recomputed only here, from the stored coin count.
                            // Premium items are always purchasable, since they are paid through
                            // the in-app purchase path.
                            if (PlayerPrefs.GetInt("countAmount") >= pricing)
                            {
                                purchasable = true;
                            }
                            else
                            {
                                purchasable = false;
                            }
                        }
                        else
                        {
                            purchasable = true;
                        }

                        if (purchasable == true)
                        {
                            indvBuyBTN.interactable = true;
                            itemPriceText.color = itemPriceColor;
                        }
                        else
                        {
                            indvBuyBTN.interactable = false;
                            itemPriceText.color = Color.red;
                        }
                    }
                    indvEqpBTN.interactable = false;
                }
            }

        }

        /// <summary>
        /// Public so SurfboardManager can set them directly. Changes reach the screen only after
        /// PurchaseChecks runs.
        /// </summary>
        public bool owned = false;
        public bool purchasable = false;
        public bool selected = false;

        /// <summary>
        /// PurchaseChecks runs first, so purchasable follows the current coin count. A bought item
        /// is stored as 1, owned but not equipped.
        /// </summary>
        private void BuyNotPremium()
        {
            PurchaseChecks();
            if (purchasable == true)
            {
                GameController.Instance.soundBuy.Play();
                // Coins are deducted before ownership is stored; e.g. 120 coins and a price of 50
                // leave 70.
                PlayerPrefs.SetInt("countAmount", PlayerPrefs.GetInt("countAmount") - pricing);
                PlayerPrefs.SetInt(itemName.ToString(), 1);
                //Update the UI
                owned = true;
                UIManager.Instance.shopCoinText.text = ": " + PlayerPrefs.GetInt("countAmount").ToString();
            }
            else
            {
                Debug.Log(itemName.ToString() + " is not owned~");
            }
            // The second check turns the now-owned item's buy button off and its equip button on.
            PurchaseChecks();
        }

        private void BuyPremium()
        {
            // The purchase is attempted only when the internet check succeeds. Otherwise the
            // shop's no-internet element is shown and nothing is bought.
            InternetDetector.Instance.ForcedCheckForInternet(() =>
            {
                // The product ID comes from the item's enum name, and UponPremiumPurchase runs as
                // the completion callback.
                UnityIAPManager.Instance.Buy(UnityIAPManager.Instance.GetID(itemName.ToString()), UponPremiumPurchase);
            },
            () => 
            {
                UIManager.Instance.shop_NoIntElement.SetActive(true);
            }
            );
        }

        public void UponPremiumPurchase()
        {
            GameController.Instance.soundBuy.Play();
            // Only surfboard items are recorded as owned and stored as 1. For other types, the
            // sound plays and the UI refreshes with no stored change.
            if (itemType.ToString() == "surfboard")
            {
                owned = true;
                PlayerPrefs.SetInt(itemName.ToString(), 1);
            }
            PurchaseChecks();
        }

        private void EquipItem()
        {
            if (owned == true)
            {
                if (itemType.ToString() == "surfboard")
                {
                    // SelectSurfboard updates selected on every board and stores 2 for this one.
                    // The indicator shows for two seconds.
                    StartCoroutine(ShowIndicator(2));
                    SurfboardManager.Instance.SelectSurfboard(this);
                }
                else
                {
                    // Owned items of any other type return here without refreshing the UI.
                    return;
                }
            }
            else
            {
                Debug.Log(itemName.ToString() + " is not owned~");
            }
            PurchaseChecks();
        }

        private IEnumerator ShowIndicator(float duration)
        {
            // The indicator object is shared by all entries. When runs overlap, the first one to
            // finish hides it.
            UIManager.Instance.choseInd.SetActive(true);

            yield return new WaitForSeconds(duration);

            UIManager.Instance.choseInd.SetActive(false);
        }
        #endregion
    }
}
