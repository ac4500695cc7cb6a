/*
 * Drives the player's surfboard from mouse or touch input and ends a run on death. Awake registers
 * one shared Instance, and Start prepares a pointer event used to test whether a press lands on
 * UI. In the WAIT state, a press that hits no UI starts play through GameBegin, which snaps the
 * board to the press point. While the finger flag is set in PLAY, each frame FingerMove eases the
 * board toward the finger, then GameController updates score, mini events and enemies. waveTrigger
 * and the PostWave coroutine override the easing direction or speed, and Die tears the run down
 * and resets the event spawners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Com.ZenveTro.MMMFinger
{
    public class PlayerControl : MonoBehaviour
    {
        #region Variables
        [Header("SurfBoard")]
        public Animator rippleAnim;
        public Animator movableSurfBoardAnim;
        public Animator deadAnim;
        public Animator tutorialAnim;
        public Animator splashEffectAnim;
        public GameObject controlledSB;

        [Header("Power Up Effect")]
        public GameObject shieldEffect;

        [Header("Script")]
        public RandomBigWave randomBigWave;

        [HideInInspector]
        public int health = 3; //3 health point
        [HideInInspector]
        public bool shield;
        [HideInInspector]
        public bool preShielder;
        [HideInInspector]
        public int maxShield = 1;
        [HideInInspector]
        public int shieldCount;
        [HideInInspector]
        public Vector3 lastPosition = new Vector3(0f, -5.4f, 0f);

        private float moveSpeed;
        private float maxDistance = 6f;

        //Wave interaction force
        public bool waveTrigger;
        /// <summary>
        /// Set only by PostWave. While true, FingerMove uses postWaveSpeed instead of its fixed
        /// minimum of 10.
        /// </summary>
        private bool postWaveTrig;
        public int postWaveSpeed;

        // player position
        private Vector3 m_fingerPosition;
        /// <summary>
        /// Frame counter for the idle check in FingerMove. Starting at 10 makes the first moving
        /// frame run that check.
        /// </summary>
        private int count = 10;
        private float yOffset = 0.8f;

        private bool m_fingerOnScreen;

        private int playCount;
        #endregion

        #region Property + Singleton
        private PlayerControl() { }

        //finger controll
        public bool FingerOnScreen
        {
            get { return m_fingerOnScreen; }
            set { m_fingerOnScreen = value; }
        }

        public static PlayerControl Instance = null;
        #endregion

        #region Method


        #region Built-in Engine Method
        /// <summary>
        /// A second PlayerControl destroys its own GameObject, so Instance keeps pointing at the
        /// first one. playCount restarts at zero for each instance.
        /// </summary>
        private void Awake()
        {
            playCount = 0;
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

        private PointerEventData pointer;
        private List<RaycastResult> raycastResult;
        private void Start()
        {
            // Built once and reused for every press, so Update creates no pointer data per click.
            // EventSystem.current must exist when Start runs.
            pointer = new PointerEventData(EventSystem.current);
            raycastResult = new List<RaycastResult>();
        }


        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (GameController.Instance.GameState == GAMESTATE.WAIT)
                {
                    //This line could determine the mouse click, if it's start or not
                    pointer.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                    // RaycastAll fills raycastResult with every UI element under the press. An
                    // empty list is what lets a press on open water start the game, while a press
                    // on a button does not.
                    EventSystem.current.RaycastAll(pointer, raycastResult);
                    //Start playing
                    if (!m_fingerOnScreen)
                    {
                        // The flag is set even when UI was hit, so it stays set until release. In
                        // WAIT, the release clears it again.
                        m_fingerOnScreen = true;

                        if (raycastResult.Count == 0)
                        {
                            GameBegin();
                        }
                    }
                }
            }
            if (Input.GetMouseButtonUp(0) && m_fingerOnScreen)
            {
                // Only a release in WAIT clears the flag. In PLAY the flag stays set after
                // release, so the board keeps following the last pointer position until Die clears
                // it.
                if (GameController.Instance.GameState == GAMESTATE.WAIT)
                {
                    m_fingerOnScreen = false;
                }
                else if (GameController.Instance.GameState == GAMESTATE.PLAY)
                {
                    //*Reserve*
                }

            }


            // Runs every frame of play. The board is moved before GameController computes score,
            // checks mini events and spawns enemies.
            if (m_fingerOnScreen && GameController.Instance.GameState == GAMESTATE.PLAY)
            {
                tutorialAnim.gameObject.SetActive(false);
                rippleAnim.gameObject.SetActive(true);
                FingerMove();
                //Calculate score *method separation was intended*
                GameController.Instance.CalculateScore();
                GameController.Instance.MiniEventCheck();
                GameController.Instance.SpawnEnemy();
            }
        }
        #endregion


        #region Private method
        /// <summary>
        /// Called from Update once a press lands outside UI. It relies on pointer.position still
        /// holding that press.
        /// </summary>
        public void GameBegin()
        {
            //Play the default music
            if (!GameController.Instance.soundPlay.isPlaying)
            {
                    // Starting the track only when it is idle keeps music that is already playing
                    // from jumping back to its start.
                    GameController.Instance.soundPlay.Play();
            }
            //GAME PLAY STATE
            GameController.Instance.GameState = GAMESTATE.PLAY;
            //Move the surfboard directly to the clicking position at the start
            controlledSB.transform.position = lastPosition = (Vector2)Camera.main.ScreenToWorldPoint(pointer.position);
        }
        #endregion

        /// <summary>
        /// Eases the board toward the finger, clamps it to x in [-5, 5] and drives the tilt
        /// triggers. It then stores the result in lastPosition for the next frame.
        /// </summary>
        private void FingerMove() // this will receive button input
        {
            m_fingerPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            m_fingerPosition.y += yOffset; //such that the surfboard will not appear right under the finger
            // z is zeroed so the distance and the lerp below stay in the board's plane.
            m_fingerPosition.z = 0f;

            //Smooth motion according to distance
            moveSpeed = maxDistance - (m_fingerPosition - lastPosition).magnitude;

            // The distance term is never negative, so moveSpeed is at most 6, and outside the
            // post-wave window it is always raised to 10 below. When the finger is under 0.01
            // units away, the frame is skipped entirely, leaving count and lastPosition untouched.
            if ((m_fingerPosition - lastPosition).magnitude < 0.01f)
            {
                return;
            }

            #region smoothness attempt (if boat is too fast than could not catch the surfboard)
            //10 is the lowest speed allowed
            if ((moveSpeed < 10f) && postWaveTrig == false)
            {
                moveSpeed = 10f;
            }
            else if (postWaveTrig == true)
            {
                moveSpeed = postWaveSpeed;
            }
            #endregion

            if (waveTrigger)
            {
                if (randomBigWave.leftWave == false)
                {
                    // During a wave the finger is ignored. The board drifts toward a point one
                    // unit left and one down, or, in the else branch, one right and one down. With
                    // t = Time.deltaTime, that is about one unit per second on each axis.
                    controlledSB.transform.position = Vector2.Lerp(lastPosition, lastPosition - new Vector3(1f, 1f, 0f), Time.deltaTime);
                }
                else
                {
                    controlledSB.transform.position = Vector2.Lerp(lastPosition, lastPosition - new Vector3(-1f, 1f, 0f), Time.deltaTime);
                }
            }
            else
            {
                // Vector2.Lerp clamps t to [0, 1]. At 60 fps and speed 10, t is about 0.17, so the
                // board covers roughly a sixth of the remaining gap each frame. Assigning the
                // Vector2 sets z to 0.
                controlledSB.transform.position = Vector2.Lerp(lastPosition, m_fingerPosition, Time.deltaTime * moveSpeed);
            }

            //Edge Control
            if (controlledSB.transform.position.x > 5)
            {
                controlledSB.transform.position = new Vector3(5f, controlledSB.transform.position.y, controlledSB.transform.position.z);
            }
            else if (controlledSB.transform.position.x < -5)
            {
                controlledSB.transform.position = new Vector3(-5f, controlledSB.transform.position.y, controlledSB.transform.position.z);
            }

            //Reset 
            if (count == 10)
            {
                // On every tenth moving frame, if the board moved at most 1 unit in x this frame,
                // its Right and Left triggers are cleared and Idle is set. The tilt checks below
                // can set a direction again in the same frame.
                if (CloseEnoughForMe(controlledSB.transform.position.x, lastPosition.x, 1))
                {
                    movableSurfBoardAnim.ResetTrigger("Right");
                    movableSurfBoardAnim.ResetTrigger("Left");
                    movableSurfBoardAnim.SetTrigger("Idle");
                }

                count = 0;
            }
            //Tilted Animation
            if (controlledSB.transform.position.x > lastPosition.x + 0.05f)
            {
                // A shift of more than 0.05 units in x since the last frame tilts the board.
                // Smaller shifts leave the current trigger in place.
                movableSurfBoardAnim.ResetTrigger("Idle");
                movableSurfBoardAnim.SetTrigger("Right");
            }
            else if (controlledSB.transform.position.x < lastPosition.x - 0.05f)
            {
                movableSurfBoardAnim.ResetTrigger("Idle");
                movableSurfBoardAnim.SetTrigger("Left");
            }

            count++;
            // Stored after clamping, so the next frame's distance, wave drift and tilt all start
            // from the clamped position.
            lastPosition = controlledSB.transform.position;

        }

        /// <summary>
        /// Sets the OVER state so Update stops moving the board, then reports the integer score,
        /// plays the death animations and resets the mine, pirate and reward events. An
        /// interstitial is shown on every second death: deaths 1 and 3 show none, deaths 2 and 4
        /// do.
        /// </summary>
        public void Die() // when health is below 0. Enemy collision
        {
            m_fingerOnScreen = false;
            // The music is stopped and the death sound played only if the death sound is not
            // already playing, so a repeated call does not restart it.
            if (!GameController.Instance.soundDie.isPlaying)
            {
                    GameController.Instance.soundPlay.Stop();

                GameController.Instance.soundDie.Play();
            }

            GameController.Instance.GameState = GAMESTATE.OVER;
            UIManager.Instance.SetScoreText();
            PlayGamesManager.Instance.ReportToLeaderboard("leaderboard_score_leaderboard", (int)UIManager.Instance.score); //leaderboard gogogogo

            deadAnim.gameObject.SetActive(true); //The sea water splash effect
            movableSurfBoardAnim.SetBool("FadeOut", true);
            deadAnim.SetBool("Die", true);
            rippleAnim.gameObject.SetActive(false);
            UIManager.Instance.gameOverContainer.gameObject.SetActive(true);

            MinesSpawning.Instance.MineEventReset();
            PirateShipBehaviour.Instance.PirateEventReset();
            RewardEventSpawn.Instance.RewardEventReset();

            playCount++;
            if (playCount >= 2)
            {
                playCount = 0;
                ModulesManager.Instance.ShowInterstitial();

            }
        }

        #region Time methods

        /// <summary>
        /// The bound is inclusive: values exactly acceptableDifference apart count as close.
        /// </summary>
        private bool CloseEnoughForMe(double value1, double value2, double acceptableDifference)
        {
            return System.Math.Abs(value1 - value2) <= acceptableDifference;
        }

        /// <summary>
        /// Must run as a coroutine. After 0.1 s it sets postWaveTrig for waitTime seconds, during
        /// which FingerMove moves at postWaveSpeed. If two runs overlap, the first to finish clears
        /// the flag.
        /// </summary>
        public IEnumerator PostWave(float waitTime)
        {
            yield return new WaitForSeconds(.1f);
            postWaveTrig = true;
            yield return new WaitForSeconds(waitTime);
            postWaveTrig = false;
        }
        #endregion

        #endregion
    }
}
