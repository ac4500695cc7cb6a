/*
 * Runs the pirate ship event. Once pirateEventBool is set, the ship sails in from y = -20 through
 * 2 + initCounter random stops, warning and firing one or two cannons at each. It then sails to y
 * = 20, hides and asks GameController to respawn obstacles. Each finished run raises initCounter,
 * which adds stops, speeds the ship and shortens the warning. Update moves the ship while the
 * ReadyToShoot coroutine handles firing at a stop, and shootPrep keeps the two from overlapping.
 * PirateEventReset ends a run early without raising initCounter or the speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Com.ZenveTro.MMMFinger
{
    public class PirateShipBehaviour : MonoBehaviour
    {
        public static PirateShipBehaviour Instance = null;
        /// <summary>
        /// Setting this true starts a run on the next Update; ResetBools clears it when the run
        /// ends.
        /// </summary>
        public bool pirateEventBool 
        { 
            get { return toInit;  } 
            set { toInit = value; } 
        }

        public GameObject[] cannonPoints;
        int initCounter;

        public GameObject cannonBall;

        Vector3 targetPos;
        int targetPosIndex;
        /// <summary>
        /// The one or two cannon points picked by SetUpCannons. With one active cannon only slot 0
        /// is read.
        /// </summary>
        GameObject[] randomedCannons;

        [SerializeField]
        int actvCannon;
        bool shootPrep;

        Vector3 startPos;
        [SerializeField]
        List<Vector3> shootingPos;
        Vector3 endPos;

        int sailSpeed;
        bool toInit, stopsSetUp;

        void Awake()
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

        // Start is called before the first frame update
        void Start()
        {
            initCounter = 1;
            sailSpeed = 10;

            ResetBools();

            randomedCannons = new GameObject[2];
            startPos = new Vector3(6, -20, 0);
            endPos = new Vector3(6, 20);

            // Update does not run on an inactive object, so the ship must be reactivated as well
            // as flagged before a run can move.
            this.gameObject.SetActive(false);
        }

        void ResetBools()
        {
            stopsSetUp = false;
            shootPrep = false;
            toInit = false;
        }

        // Update is called once per frame
        void Update()
        {
            if (toInit)
            {
                // Stops and cannons are picked once, on the first frame of a run.
                if (!stopsSetUp)
                {
                    SetUpShootingPnt();
                    SetUpCannons();

                    stopsSetUp = true;
                }

                if (targetPosIndex != (2 + initCounter))
                {
                    // MoveTowards returns the target exactly once it is within reach, so this
                    // exact comparison does end each leg.
                    if (transform.position.y != targetPos.y)
                    {
                        transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * sailSpeed);
                    }
                    else if (!shootPrep)
                    {
                        StartCoroutine(ReadyToShoot());    //Start if the ship has reached a certain point
                    }
                }
                else
                {
                    if (transform.position.y != endPos.y)
                    {
                        transform.position = Vector3.MoveTowards(transform.position, endPos, Time.deltaTime * sailSpeed);
                    }
                    else
                    {
                        transform.position = startPos;
                        ResetBools();
                        this.gameObject.SetActive(false);

                        GameController.Instance.PostMiniEventRespawn();

                        // Across runs the speed goes 10, 12, 16, 22, then 20 for every later run.
                        if (sailSpeed < 20)
                        {
                            sailSpeed += (2 * initCounter);
                        }
                        else
                        {
                            sailSpeed = 20;
                        }

                        initCounter++;
                        // The stops are built again when the next run starts, because ResetBools
                        // cleared stopsSetUp.
                        SetUpShootingPnt();
                    }
                }
            }
        }

        void SetUpShootingPnt()
        {
            if (shootingPos != null)
            {
                shootingPos.Clear();
            }

            shootingPos = new List<Vector3>();

            // Each stop's y lies between -4.5 and 1.6 and is more than one unit from the previous
            // stop's y.
            for (int i = 0; i < (2 + initCounter); i++)
            {
                float stopY;
                while (true)
                {
                    stopY = Random.Range(-4.5f, 1.6f);
                    if (i == 0)
                    {
                        break;
                    }
                    else if (stopY > shootingPos[shootingPos.Count - 1].y + 1f ||
                             stopY < shootingPos[shootingPos.Count - 1].y - 1f)
                    {
                        break;
                    }
                }

                // Every stop keeps the ship's current x, so travel between stops is vertical.
                shootingPos.Add(new Vector3(this.transform.position.x, stopY));
            }

            targetPos = shootingPos[0];
            targetPosIndex = 0;
        }

        void SetUpCannons()
        {
            // Draws below 1.5 round to one cannon (about 36% of the range); the rest round to two.
            actvCannon = Mathf.RoundToInt(Random.Range(1f, 2.4f));

            if (actvCannon == 1)
            {
                // Integer Random.Range excludes 2, so a lone cannon is point 0 or 1.
                randomedCannons[0] = cannonPoints[Random.Range(0, 2)];
            }
            else if (actvCannon == 2)
            {
                // Skips point rand and keeps the other two of the first three points: rand 0 keeps
                // points 1 and 2, rand 1 keeps 0 and 2. So cannonPoints needs at least three
                // entries.
                int rand = Random.Range(0, 2);
                int index = 0;

                for (int n = 0; n < 3; n++)
                {
                    if (n != rand)
                    {
                        randomedCannons[index] = cannonPoints[n];
                        index++;

                        if (index == 2)
                        {
                            break;
                        }
                    }
                }
            }
        }

        IEnumerator ReadyToShoot()
        {
            // The warning shrinks by 0.15 s per run: 2 s on run 1, 1.7 s on run 3, and 1 s from
            // run 8 on, when the waiver reaches its cap.
            float shootWaiver = (0.15f * (initCounter - 1));

            if (shootWaiver >= 1)
            {
                shootWaiver = 1;
            }

            // Set before the first yield, so the frames spent waiting at the stop do not start
            // another coroutine.
            shootPrep = true;

            if (actvCannon == 1)
            {

                // Child 1 of a cannon point is the warning shown during the wait; child 0 holds
                // the Animator that plays the shot.
                randomedCannons[0].transform.GetChild(1).gameObject.SetActive(true);

                yield return new WaitForSeconds(2f - shootWaiver);

                randomedCannons[0].transform.GetChild(1).gameObject.SetActive(false);
                randomedCannons[0].transform.GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("Fire");
                GameController.Instance.soundCannonFire.Play();

                Instantiate(cannonBall, randomedCannons[0].transform.position, Quaternion.identity);

            }
            else
            {
                for (int i = 0; i < 2; i++)
                {
                    randomedCannons[i].transform.GetChild(1).gameObject.SetActive(true);
                }

                yield return new WaitForSeconds(2f - shootWaiver);

                for (int i = 0; i < 2; i++)
                {
                    randomedCannons[i].transform.GetChild(1).gameObject.SetActive(false);
                }

                randomedCannons[0].transform.GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("Fire");
                GameController.Instance.soundCannonFire.Play();
                Instantiate(cannonBall, randomedCannons[0].transform.position, Quaternion.identity);

                randomedCannons[1].transform.GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("Fire");
                GameController.Instance.soundCannonFire.Play();
                Instantiate(cannonBall, randomedCannons[1].transform.position, Quaternion.identity);
            }

            yield return new WaitForSeconds(1f);

            shootPrep = false;
            // After the last stop targetPos is left unchanged, and Update's other branch sails the
            // ship to endPos.
            targetPosIndex += 1;
            SetUpCannons();

            if (targetPosIndex < 2 + initCounter)
            {
                targetPos = shootingPos[targetPosIndex];
            }
        }

        public void PirateEventReset()
        {
            // Deactivating the object also stops any ReadyToShoot coroutine still running on it.
            transform.position = startPos;
            ResetBools();
            this.gameObject.SetActive(false);
            GameController.Instance.PostMiniEventRespawn();
        }
    }
}
