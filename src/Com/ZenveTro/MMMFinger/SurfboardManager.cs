/*
 * Tracks which surfboard is equipped, shows only that board's world object and its sprite in the
 * main menu, and hands it to PlayerControl as the controlled board. Start rebuilds the choice from
 * PlayerPrefs, where 2 marks the equipped board, and falls back to the board named defaultSB on
 * first launch. SelectSurfboard, called when an owned board is equipped in the shop, moves the 2
 * to the new board, sets selected on each entry and refreshes every entry's buttons.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Com.ZenveTro.MMMFinger
{
    public class SurfboardManager : MonoBehaviour
    {
        #region Variables

        [Header("The SurfBoards")]
        public ShopItem[] sbShopItems;
        public Image mainMenuSB;
        /// <summary>
        /// Filled in Start with the entry named draberaSB.
        /// </summary>
        public ShopItem theDraberaSB_SI;

        [SerializeField]
        private GameObject prevSelected;
        /// <summary>
        /// Entry and world object of the currently equipped board. SelectSurfboard uses them to
        /// hide the old board and reset its stored value to 1.
        /// </summary>
        private ShopItem prevSItemScript;
        #endregion

        #region Singleton and properties

        public static SurfboardManager Instance = null;

        #endregion

        #region Methods
        private void Awake()
        {
            //First set up singleton
            if (Instance == null)
            {
                Instance = this;
            }
            else if (Instance != this)
            {
                Destroy(gameObject);
            }
        }
        private void Start()
        {
            GameObject defSB = null;
            ShopItem defSI = null;
            bool sbExists = false;

            // Every entry whose stored value is 2 is activated. If several are, the last one
            // becomes the equipped board.
            foreach (ShopItem sbShopItem in sbShopItems)
            {
                sbShopItem.PurchaseChecks(); //instant check if the item has been purchased

                //For Player Pref = 2 and thus 'selected'
                if (PlayerPrefs.GetInt(sbShopItem.itemName.ToString()) == 2)
                {
                    sbExists = true;

                    sbShopItem.itemInstance.SetActive(true);
                    //The currently selected
                    prevSItemScript = sbShopItem;
                    prevSelected = sbShopItem.itemInstance;
                    ChangeMenuSB(prevSelected);
                }
                else
                {
                    sbShopItem.itemInstance.SetActive(false);
                }

                if(defSB == null)
                {
                    if(sbShopItem.itemName.ToString() == "defaultSB")
                    {
                        defSB = sbShopItem.itemInstance;
                        defSI = sbShopItem;
                    }
                }
                if (sbShopItem.itemName.ToString() == "draberaSB")
                {
                    theDraberaSB_SI = sbShopItem;
                }
            }

            //this will be used if none of the surfboard is equiped
            //starting the game for the first time 
            if (sbExists == false) //let the default be equipped at the start
            {
                // Requires an entry named defaultSB in sbShopItems, otherwise defSB is null here.
                // The default board is stored as 2 and marked owned and selected, so its entry
                // shows as equipped.
                PlayerPrefs.SetInt("defaultSB", 2);
                defSB.SetActive(true);
                prevSelected = defSB;
                prevSItemScript = defSI;
                defSI.owned = defSI.selected = true;
                defSI.PurchaseChecks();
            }

            // PlayerControl.Instance must exist by now. The equipped board becomes the object
            // PlayerControl moves.
            PlayerControl.Instance.controlledSB = prevSelected;
            prevSelected.GetComponent<IndvSurfBoard>().SurfboardSetUp();
        }

        public void SelectSurfboard(ShopItem targetSB)
        {
            // Reselecting the current board first stores 1 and then 2 for it, so it stays
            // equipped.
            if(prevSelected != null)
            {
                prevSelected.SetActive(false);
                //so the original surfboard pref could go back to normal
                PlayerPrefs.SetInt(prevSItemScript.itemName.ToString(), 1);

                targetSB.itemInstance.SetActive(true);

                foreach (ShopItem item in sbShopItems)
                {
                    if(item == targetSB)
                    {
                        item.selected = true;
                    }
                    else
                    {
                        item.selected = false;
                    }
                    item.PurchaseChecks();
                }
            }
            else
            {
                // With no previous board, every entry is cleared and owned ones are stored as 1
                // before the target is chosen.
                foreach (ShopItem item in sbShopItems)
                {
                    item.itemInstance.SetActive(false);
                    item.selected = false;
                    item.PurchaseChecks();
                    if (item.IsPurchased())
                    {
                        PlayerPrefs.SetInt(item.itemName.ToString(), 1);
                    }
                }
                targetSB.itemInstance.SetActive(true);
                targetSB.selected = true;
            }

            prevSelected = targetSB.itemInstance;
            prevSItemScript = targetSB;

            PlayerPrefs.SetInt(targetSB.itemName.ToString(), 2);

            PlayerControl.Instance.controlledSB = prevSelected;
            prevSelected.GetComponent<IndvSurfBoard>().SurfboardSetUp();

            ChangeMenuSB(prevSelected);
        }

        private void ChangeMenuSB(GameObject theSB)
        {
            // The board object must carry a SpriteRenderer; its sprite is copied to the menu
            // image.
            mainMenuSB.sprite = theSB.GetComponent<SpriteRenderer>().sprite;
        }

        #endregion
    }
}
