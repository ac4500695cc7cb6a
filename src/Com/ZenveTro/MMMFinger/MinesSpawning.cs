/*
 * Runs the mine wave. MinesInit brings in the fog and spawns rows of falling mines, and Update
 * then waits until every mine is destroyed. When they are all gone it clears the list, releases
 * the fog and asks GameController to respawn obstacles. MineEventReset ends a wave early.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Com.ZenveTro.MMMFinger
{
    public class MinesSpawning : MonoBehaviour
    {
        public static MinesSpawning Instance = null;

        public FogBehaviour theFogController;
        public GameObject ExplosiveMine;

        [SerializeField]
        List<GameObject> minesList;
        int initCount;

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else if (Instance != this)
            {
                Destroy(this.gameObject);
            }
        }

        public void MinesInit()
        {
            theFogController.FogsInit();     //fogs appear!

            // initCount grows with each wave: the number of rows is 4 + 4 × initCount (8 on the
            // first wave, then 12), and each mine gains 0.5 × initCount speed.
            initCount++;
            int minesCount = 4 + (initCount * 4);
            minesList = new List<GameObject>();

            float yPos = 6.5f;
            for (int i = 0; i < minesCount; i++)
            {
                // Rounding a value between 1 and 2.2 gives one or two mines per row; draws from
                // 1.5 upward round to 2.
                int minesRandCount = Mathf.RoundToInt(Random.Range(1f, 2.2f));

                float[] xTrace = new float[minesRandCount];

                for (int j = 0; j < minesRandCount; j++)
                {
                    if (j == 0)
                    {
                        xTrace[j] = Random.Range(-3.5f, 3.5f);
                    }
                    else
                    {

                        // Redraws until the second x is more than 1.8 units from the first. The
                        // first x stays within ±3.5, so such a value always exists within ±5 on at
                        // least one side.
                        while (true)
                        {
                            xTrace[j] = Random.Range(-5f, 5f);

                            if ((xTrace[j] < xTrace[j - 1]) && (xTrace[j] < xTrace[j - 1] - 1.8f))
                            {
                                break;
                            }
                            else
                            {
                                if ((xTrace[j] > xTrace[j - 1]) && (xTrace[j] > xTrace[j - 1] + 1.8f))
                                {
                                    break;
                                }
                            }
                        }
                    }

                    // Row i sits near y = 6.5 × (i + 2) with up to one unit of jitter, so the rows
                    // start at 13 and are 6.5 apart.
                    GameObject theMine = Instantiate(ExplosiveMine,
                    new Vector2(xTrace[j], (Random.Range(-1f, 1f) + (yPos + (6.5f * (i + 1))))),
                    Quaternion.identity);

                    theMine.GetComponent<IndvMineBehaviour>().IncreMineSpeed(initCount);
                    minesList.Add(theMine);
                }
            }
        }

        

        void Update()
        {
            if (minesList.Count != 0)
            {
                MinesCheck();
            }
        }

        void MinesCheck()
        {
            // Destroyed mines compare equal to null in Unity, so the wave ends only when every
            // entry is gone.
            bool minesFinish = true;

            foreach (GameObject go in minesList)
            {
                if (go != null)
                {
                    minesFinish = false;
                    break;
                }
            }

            if (minesFinish)
            {
                Debug.Log("All Gone");

                minesList.Clear();
                theFogController.eventFin = true;
                GameController.Instance.PostMiniEventRespawn();      // Spawning more obstacles
            }
        }

        public void MineEventReset()
        {
            theFogController.FogsReset();

            if (minesList.Count != 0)
            {
                foreach (GameObject go in minesList)
                {
                    if (go != null)
                    {
                        Destroy(go);
                    }
                }
                // Clearing the list keeps MinesCheck from calling PostMiniEventRespawn for an
                // aborted wave.
                minesList.Clear();
            }
        }
    }
}
