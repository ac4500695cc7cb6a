using System.Collections.Generic;
using UnityEngine;

namespace Com.ZenveTro.MMMFinger
{
    public class RewardEventSpawn : MonoBehaviour
    {
        public static RewardEventSpawn Instance = null;

        public GameObject starFish;

        [SerializeField]
        List<GameObject> starFishList;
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

        /// <summary>
        /// The number of runs so far; the starfish get faster with it.
        /// </summary>
        public int GetInitCount()
        {
            return initCount;
        }

        /// <summary>
        /// Each run adds four more rows of starfish above the screen: the first gives 8, the
        /// second 12.
        /// </summary>
        public void RewardInit()
        {
            initCount++;
            int rowCount = 4 + (initCount * 4);
            starFishList = new List<GameObject>();

            for (int i = 0; i < rowCount; i++)
            {
                starFishList.Add(Instantiate(starFish,
                    new Vector2(Random.Range(-3.5f, 3.5f), 6.5f + (2f * (i + 1))),
                    Quaternion.identity));
            }
        }

        void Update()
        {
            // The event ends once every starfish is collected or gone.
            if (starFishList.Count != 0 && starFishList.TrueForAll(go => go == null))
            {
                starFishList.Clear();
                GameController.Instance.PostMiniEventRespawn();
            }
        }

        public void RewardEventReset()
        {
            foreach (GameObject go in starFishList)
            {
                if (go != null)
                {
                    Destroy(go);
                }
            }
            starFishList.Clear();
        }
    }
}
