/*
 * Keeps the round's bookkeeping for whoever calls it. CalculateScore grows the distance that
 * serves as both score and event clock, and SpawnEnemy scrolls and spawns obstacles.
 * MiniEventCheck starts mines, the pirate ship or the reward in turn once the distance passes a
 * mark. A running event halts spawning until PostMiniEventRespawn clears it and sets the next
 * mark. Reset puts distance, events, obstacles, player and UI back to the menu state, and callers
 * reach the class through the static Instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Com.ZenveTro.MMMFinger
{
    public enum GAMESTATE
    {
        MENU, WAIT, PLAY, OVER
    }

    public class GameController : MonoBehaviour
    {
        /// <summary>
        /// Set to the first GameController to wake; any later one destroys its own game object in
        /// Awake.
        /// </summary>
        public static GameController Instance = null;

        [Header("Sounds")]
        public AudioSource soundCollect;
        public AudioSource soundExplosion;
        public AudioSource soundImpact;
        public AudioSource soundPlay;
        public AudioSource soundDie;
        public AudioSource soundSplash;
        public AudioSource soundBuy;
        public AudioSource soundCannonFire;

        [Header("Spawning")]
        public GameObject[] enemies;
        public GameObject collectible;
        public bool powerUp;
        public float scrollSpeed = 5f;
        public float spawnInterval = 1.5f;
        public float miniEventInterval = 30f;

        [HideInInspector]
        public GAMESTATE GameState = GAMESTATE.MENU;
        [HideInInspector]
        public float MovedDistance;

        /// <summary>
        /// Spawned copies; RemoveAll drops destroyed ones, which compare equal to null from the
        /// next frame.
        /// </summary>
        List<GameObject> spawnedObstacles = new List<GameObject>();
        float spawnTimer;
        /// <summary>
        /// Distance at which the next mini event may start; Awake sets it to miniEventInterval, 30
        /// by default.
        /// </summary>
        float nextEventDistance;
        /// <summary>
        /// 0 for mines, 1 for the pirate ship and 2 for the reward, cycling.
        /// </summary>
        int nextEvent;
        bool miniEventRunning;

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
            nextEventDistance = miniEventInterval;
        }

        public void CalculateScore()
        {
            // At the default speed of 5 with 1/60-second frames, each call adds 1/12, or 5 per
            // second; the label shows the rounded distance.
            MovedDistance += scrollSpeed * Time.deltaTime;
            UIManager.Instance.scoreInGameText.text = Mathf.Round(MovedDistance) + string.Empty;
        }

        /// <summary>
        /// Starts the next mini event, in turn mines, pirate ship and reward, each time the distance
        /// passes the next event distance while none runs. Spawning waits for PostMiniEventRespawn,
        /// which counts the next event distance from where the event ends.
        /// </summary>
        public void MiniEventCheck()
        {
            // With the default interval, the first event starts once the distance reaches 30.
            if (miniEventRunning || MovedDistance < nextEventDistance)
            {
                return;
            }
            miniEventRunning = true;

            switch (nextEvent)
            {
                case 0:
                    MinesSpawning.Instance.MinesInit();
                    break;
                case 1:
                    PirateShipBehaviour.Instance.gameObject.SetActive(true);
                    PirateShipBehaviour.Instance.pirateEventBool = true;
                    break;
                default:
                    RewardEventSpawn.Instance.RewardInit();
                    break;
            }
            // After the reward at index 2, the cycle wraps back to mines.
            nextEvent = (nextEvent + 1) % 3;
        }

        /// <summary>
        /// Moves the spawned obstacles down at the scroll speed and removes those below y = -19;
        /// while no mini event runs, spawns an enemy or a collectible above the screen every
        /// interval.
        /// </summary>
        public void SpawnEnemy()
        {
            // Destroy is deferred to the end of the frame, so an obstacle destroyed below becomes
            // null and leaves the list one frame later.
            spawnedObstacles.RemoveAll(obstacle => obstacle == null);
            foreach (GameObject obstacle in spawnedObstacles)
            {
                obstacle.transform.position += Vector3.down * scrollSpeed * Time.deltaTime;
                // From y = 12 to below -19 is 31 units, about 6.2 seconds at speed 5.
                if (obstacle.transform.position.y < -19f)
                {
                    Destroy(obstacle);
                }
            }

            if (miniEventRunning)
            {
                return;
            }
            spawnTimer += Time.deltaTime;
            if (spawnTimer >= spawnInterval)
            {
                spawnTimer = 0f;
                // One in three is a collectible.
                GameObject template = Random.Range(0, 3) == 0 ? collectible : enemies[Random.Range(0, enemies.Length)];
                // Spawns at y = 12, with x anywhere from -4.5 to 4.5.
                spawnedObstacles.Add(Instantiate(template, new Vector2(Random.Range(-4.5f, 4.5f), 12f), Quaternion.identity));
            }
        }

        public void PostMiniEventRespawn()
        {
            miniEventRunning = false;
            spawnTimer = 0f;
            // Counts from where the event ends: an event that ends at 52 sets the next mark at 82.
            nextEventDistance = MovedDistance + miniEventInterval;
        }

        /// <summary>
        /// A pre-shielder board starts with one shield, given as a shield pickup gives it.
        /// </summary>
        public void ShielderPerkCheck()
        {
            PlayerControl player = PlayerControl.Instance;
            if (player.preShielder && player.shieldCount < player.maxShield)
            {
                // The bar index is the count before the increment, so the first shield lights
                // ShieldBar[0]; one call adds at most one shield.
                UIManager.Instance.ShieldBar[player.shieldCount].SetActive(true);
                player.shieldCount++;
                player.shieldEffect.SetActive(true);
                player.shield = true;
            }
        }

        /// <summary>
        /// Brings the round back to the menu in place, without reloading the scene.
        /// </summary>
        public void Reset()
        {
            GameState = GAMESTATE.MENU;
            MovedDistance = 0f;
            foreach (GameObject obstacle in spawnedObstacles)
            {
                Destroy(obstacle);
            }
            spawnedObstacles.Clear();
            nextEvent = 0;
            // Runs after MovedDistance is zeroed, so it also clears the running-event flag and the
            // spawn timer and sets the next mark at miniEventInterval.
            PostMiniEventRespawn();
            if (UIManager.Instance.splashRoutine != null)
            {
                UIManager.Instance.StopCoroutine(UIManager.Instance.splashRoutine);
            }

            PlayerControl player = PlayerControl.Instance;
            player.FingerOnScreen = false;
            player.health = 3;
            player.shieldCount = 0;
            player.shield = false;
            player.shieldEffect.SetActive(false);
            player.splashEffectAnim.gameObject.SetActive(false);
            player.tutorialAnim.gameObject.SetActive(false);
            foreach (GameObject bar in UIManager.Instance.HealthBar)
            {
                bar.SetActive(true);
            }
            foreach (GameObject bar in UIManager.Instance.ShieldBar)
            {
                bar.SetActive(false);
            }
            // (0, -5.4) is where the scene builds each board.
            player.lastPosition = new Vector3(0f, -5.4f, 0f);
            player.controlledSB.transform.position = player.lastPosition;
            player.movableSurfBoardAnim.SetBool("FadeOut", false);
            player.movableSurfBoardAnim.SetBool("Invulnerable", false);
            player.deadAnim.SetBool("Die", false);
            player.deadAnim.gameObject.SetActive(false);

            UIManager.Instance.gameOverContainer.gameObject.SetActive(false);
            UIManager.Instance.mainMenuContainer.SetBool("GameStartSmallScreen", false);
            UIManager.Instance.mainMenuContainer.SetBool("GameStartBigScreen", false);
            UIManager.Instance.scoreInGameText.text = "0";
            UIManager.Instance.SetScoreText();
        }
    }
}
