/*
 * Drives the game's UI through one scene-wide instance. It slides the main menu panel to and from
 * the shop, handles the Escape key according to the game state, and saves and shows scores and the
 * coin count through PlayerPrefs. Starting a game plays an animation chosen by screen shape,
 * followed by a timed splash. Most methods read GameController.Instance.GameState, so
 * GameController must exist before Start and Update run. The "countAmount", "lastScore" and
 * "bestScore" keys are the store these methods share.
 */
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using System.Collections.Generic;


namespace Com.ZenveTro.MMMFinger
{
    public class UIManager : MonoBehaviour
    {
        /// <summary>
        /// Set by Awake to the first instance; any later copy destroys its own GameObject.
        /// </summary>
        public static UIManager Instance = null;

        [Header("Main Menu UI")]
        public Animator mainMenuContainer;
        public GameObject menuUI;
        public GameObject popUpElement;
        public Text bestScoreTextMainMenu;

        [Header("Game Over UI")]
        public Animator gameOverContainer;
        public Text scoreTextGameOver;
        public Text bestScoreTextGameOver;

        [Header("In Game")]
        public Text scoreInGameText;
        public Text collectibleScoreText;
        public GameObject[] HealthBar;
        public GameObject[] ShieldBar;

        /// <summary>
        /// Last game-over score, rounded by SetScoreText from the distance moved.
        /// </summary>
        [HideInInspector]
        public float score;

        [HideInInspector]
        public int coinAmount;

        /// <summary>
        /// True for 0.25 seconds after BackBtnCD starts, which keeps one held Escape press from
        /// also reaching the quit branch on the main menu.
        /// </summary>
        private bool bckBtnPressed;

        [Header("Shop Menu")]
        public GameObject shopRoot;

        public RectTransform mainMenuPanel;

        /// <summary>
        /// While true in the MENU state, Update slides the main menu panel to x = -750 to reveal
        /// the shop; false slides it back to the origin.
        /// </summary>
        public bool toShop = false;

        public GameObject shop_NoIntElement;

        public GameObject proc_PopUpElement;

        private UIManager() { }

        public ScrollRect shopScrollRect;

        public GameObject choseInd;

        public Text shopCoinText;

        public Sprite selectedBox;

        public Sprite usualBox;

        public Button visitFBBtn;

        public Button claimSBBtn;

        public string fbPageURL;

        [HideInInspector]
        public Coroutine splashRoutine;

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

        void Start()
        {
            bckBtnPressed = false;

            SetScoreText();

            // Starts disabled; VisitFBPage enables it.
            claimSBBtn.interactable = false;
        }

        void Update()
        {
            if (toShop && GameController.Instance.GameState == GAMESTATE.MENU)
            {
                // At 500 units per second the full 750-unit slide takes 1.5 seconds; the
                // inequality check stops writing once the target is reached.
                if (mainMenuPanel.anchoredPosition != new Vector2(-750f, 0f))
                {
                    mainMenuPanel.anchoredPosition = Vector2.MoveTowards(mainMenuPanel.anchoredPosition, new Vector2(-750f, 0f), Time.deltaTime * 500.0f);
                }
                // Leaving the shop starts the cooldown and returns, so an Escape still held on the
                // next frames can't quit until 0.25 seconds pass.
                if (Input.GetKey(KeyCode.Escape) && !bckBtnPressed)
                {
                    toShop = false;
                    StartCoroutine(BackBtnCD());
                    return;
                }
            }

            else if (toShop == false && GameController.Instance.GameState == GAMESTATE.MENU)
            {
                if (mainMenuPanel.anchoredPosition != Vector2.zero)
                {
                    mainMenuPanel.anchoredPosition = Vector2.MoveTowards(mainMenuPanel.anchoredPosition, Vector2.zero, Time.deltaTime * 500.0f);
                }
                if (Input.GetKey(KeyCode.Escape) && !bckBtnPressed)
                {
                    Application.Quit();
                }
            }
            // In OVER or WAIT, Escape resets the game through GameController, and the cooldown it
            // starts guards the menu's quit check.
            if (Input.GetKey(KeyCode.Escape) && (GameController.Instance.GameState == GAMESTATE.OVER || GameController.Instance.GameState == GAMESTATE.WAIT))
            {
                StartCoroutine(BackBtnCD());
                GameController.Instance.Reset();
            }
        }

        public void SetScoreText()
        {
            // A new score is taken only at game over. For example, a distance of 123.6 rounds to
            // 124, which is saved as lastScore and, being above a stored best of 100, as
            // bestScore.
            if (GameController.Instance.GameState == GAMESTATE.OVER)
            {
                score = Mathf.Round(GameController.Instance.MovedDistance);
                PlayerPrefs.SetFloat("lastScore", score);

                if (score > PlayerPrefs.GetFloat("bestScore", 0))
                {
                    PlayerPrefs.SetFloat("bestScore", score);
                }
            }

            // The texts always read back from PlayerPrefs, so outside game over they show the
            // saved values, or 0 when none exist.
            bestScoreTextMainMenu.text = "BEST\n" + PlayerPrefs.GetFloat("bestScore", 0);
            scoreTextGameOver.text = PlayerPrefs.GetFloat("lastScore", 0) + string.Empty;
            bestScoreTextGameOver.text = PlayerPrefs.GetFloat("bestScore", 0) + string.Empty;

            collectibleScoreText.text = " " + PlayerPrefs.GetInt("countAmount", 0) + string.Empty;
        }

        public void StartGame()
        {
            // Width over height picks the animation. For example, 1080x1920 gives 0.5625 and uses
            // the small-screen start, while 720x1200 gives 0.6 and uses the big-screen one.
            float ratio = (float)Screen.width / Screen.height;

            if (ratio <= 0.5675)
            {
                mainMenuContainer.SetBool("GameStartSmallScreen", true);
            }
            else
            {
                mainMenuContainer.SetBool("GameStartBigScreen", true);
            }

            GameController.Instance.GameState = GAMESTATE.WAIT;

            splashRoutine = StartCoroutine(DoSplashEffect());

        }

        /// <summary>
        /// Waits 2 seconds, then shows the splash and tutorial and runs the shield perk check. It
        /// hides the splash after the length of the animator's layer-0 state, read just after
        /// activation.
        /// </summary>
        IEnumerator DoSplashEffect()
        {
            yield return new WaitForSeconds(2f);

            GameController.Instance.soundSplash.Play();
            PlayerControl.Instance.splashEffectAnim.gameObject.SetActive(true);
            PlayerControl.Instance.tutorialAnim.gameObject.SetActive(true);


            GameController.Instance.ShielderPerkCheck();

            yield return new WaitForSeconds(PlayerControl.Instance.splashEffectAnim.GetCurrentAnimatorStateInfo(0).length);

            PlayerControl.Instance.splashEffectAnim.gameObject.SetActive(false);
        }

        public void PopUpButton()
        {
            popUpElement.SetActive(false);
        }

        public void ShopPopUpButton()
        {
            shop_NoIntElement.SetActive(false);
        }
        /// <summary>
        /// Visiting the page lets the Drabera board be claimed.
        /// </summary>
        public void VisitFBPage()
        {
            Application.OpenURL(fbPageURL);
            claimSBBtn.interactable = true;
        }

        /// <summary>
        /// Grants the board without coins: if it is not yet purchased, it is marked owned and saved
        /// as 1 under its item name. PurchaseChecks runs either way, and disabling the button makes
        /// each page visit good for one claim.
        /// </summary>
        public void ClaimDraberaSB()
        {
            ShopItem draberaSB = SurfboardManager.Instance.theDraberaSB_SI;
            if (!draberaSB.IsPurchased())
            {
                draberaSB.owned = true;
                PlayerPrefs.SetInt(draberaSB.itemName.ToString(), 1);
            }
            draberaSB.PurchaseChecks();
            claimSBBtn.interactable = false;
        }

        /// <summary>
        /// Persists coinAmount under "countAmount", the key that SetScoreText and TransitionToShop
        /// read for their coin displays.
        /// </summary>
        public void setCoinCountText()
        {
            PlayerPrefs.SetInt("countAmount", coinAmount);
            collectibleScoreText.text = " " + coinAmount;
        }

        /// <summary>
        /// Sets the flag Update uses to slide the panel and refreshes the shop's coin text from the
        /// saved count.
        /// </summary>
        public void TransitionToShop()
        {
            toShop = true;
            shopCoinText.text = " " + PlayerPrefs.GetInt("countAmount");
        }

        IEnumerator BackBtnCD()
        {
            bckBtnPressed = true;
            yield return new WaitForSeconds(.25f);
            bckBtnPressed = false;
        }
    }
}
