/*
 * Sweeps a wave down the screen at random times during play. A countdown between minWait and
 * maxWait runs only while the state is PLAY. The wave then drops from y = 14 at waveSpeed until it
 * is below -14, and parks at (0, 30). Leaving PLAY mid-sweep parks it at once with a fresh
 * countdown.
 */
using UnityEngine;

namespace Com.ZenveTro.MMMFinger
{
    /// <summary>
    /// During play, after a random wait, a wide wave sweeps down across the screen from a random
    /// side, then parks off-screen until the next wait is over.
    /// </summary>
    public class RandomBigWave : MonoBehaviour
    {
        [HideInInspector]
        public bool leftWave;

        public float minWait = 8f;
        public float maxWait = 16f;
        public float waveSpeed = 6f;

        float waitTimer;
        bool sweeping;
        Vector3 parkPos = new Vector3(0f, 30f, 0f);

        void Start()
        {
            Park();
        }

        void Update()
        {
            if (GameController.Instance.GameState != GAMESTATE.PLAY)
            {
                if (sweeping)
                {
                    Park();
                }
                return;
            }

            if (!sweeping)
            {
                waitTimer -= Time.deltaTime;
                if (waitTimer <= 0f)
                {
                    sweeping = true;
                    leftWave = Random.Range(0, 2) == 0;
                    // Starts at x = -2 for a left wave or 2 for a right one.
                    transform.position = new Vector3(leftWave ? -2f : 2f, 14f, 0f);
                }
            }
            else
            {
                transform.Translate(Vector3.down * waveSpeed * Time.deltaTime);
                // 28 units at the default speed of 6 take about 4.7 seconds.
                if (transform.position.y < -14f)
                {
                    Park();
                }
            }
        }

        void Park()
        {
            sweeping = false;
            waitTimer = Random.Range(minWait, maxWait);
            transform.position = parkPos;
        }
    }
}
