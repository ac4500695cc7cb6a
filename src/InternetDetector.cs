/*
 * Checks whether the internet can be reached and reports the result through callbacks and an
 * optional debug text. Requests from ForcedCheckForInternet wait in a queue, which
 * MainCoroutineForInternetChecking drains one at a time whenever no check is running. An optional
 * background loop runs periodic checks, but only while that queue is empty. Both paths share the
 * checker handle, so only one CheckForInternet runs at a time. Reset frees that slot, clears the
 * callbacks and keeps the status for change detection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class InternetDetector : MonoBehaviour
{
    public enum INTERNET_STATUS
    {
        IDLE, NOT_AVAILABLE, CONNECTED, FAILED_TO_ESTABLISH_CONNECTION, TIMEOUT
    }

    public bool useBackgroundCheck;
    public float backgroundCheckInterval = 0.5f;
    public float timeoutCheckInterval = 3.0f;

    public bool overrideDefaultLink;

    public Text debugText;

    //STATIC CLASS's OBJECT
    protected static InternetDetector _instance;
    /// <summary>
    /// Finds the scene's InternetDetector on first access and keeps its GameObject across scene
    /// loads.
    /// </summary>
    public static InternetDetector Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (InternetDetector)FindObjectOfType(typeof(InternetDetector));
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    protected InternetDetector() { }
    //DEFAULT INTERNET CHECKING LINK
    [SerializeField]
    private string defaultLink = "https://www.google.com/";

    //OVERRIDE INTERNET CHECKING LINK ONLY AFTER DEFAULT LINK IS SET
    public string overrideLink = string.Empty;

    private Queue<Action> internetCheckQueue = new Queue<Action>();
    private Action _succeedFunc;
    private Action _failedFunc;

    Coroutine checker;
    private float currentBackgroundCheckInterval = 0.0f;
    private WaitUntil noUserTriggeredChecker;

    private INTERNET_STATUS previousStatus;
    private INTERNET_STATUS currentStatus;
    private WWW www;
    private bool waitingForWWWRespond;
    private float currentTimeoutCounter;

    // Use this for initialization
    void Awake()
    {
        if (_instance == null)
        {
            // Reading Instance here runs the lookup, which also applies DontDestroyOnLoad to this
            // object.
            _instance = Instance;
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }
    }
    void Start()
    {
        // Built once and reused; it lets the background loop continue only on frames when no user
        // request is waiting.
        noUserTriggeredChecker = new WaitUntil(() => internetCheckQueue.Count == 0);
        StartCoroutine(MainCoroutineForInternetChecking());

        if (useBackgroundCheck)
        {
            StartCoroutine("BackgroundCheckForInternet");
        }

    }

    public void ForcedCheckForInternet(Action succeedFunc = null, Action failedFunc = null)
    {
        // The check isn't started here; the queued action runs later from the main loop, carrying
        // these callbacks with it.
        internetCheckQueue.Enqueue(() =>
        {
            StartCoroutine(StartCheck(succeedFunc, failedFunc));
        });
    }

    IEnumerator StartCheck(Action succeedFunc = null, Action failedFunc = null)
    {
        // Callbacks go into shared fields that CheckForInternet invokes and Reset clears, so only
        // one request's callbacks are live at a time.
        _succeedFunc = succeedFunc;
        _failedFunc = failedFunc;
        
        checker = StartCoroutine("CheckForInternet");
        yield return checker;
    }

    IEnumerator MainCoroutineForInternetChecking()
    {
        while (true)
        {
            //Check if there is any requests from user
            if (internetCheckQueue.Count > 0 && checker == null)
            {
                //Check internet for user requests first (like log in, verify...)
                internetCheckQueue.Dequeue()();
            }
            yield return null;
        }
    }

    IEnumerator BackgroundCheckForInternet()
    {
        while (true)
        {
            //Continue When There are NO OTHER QUEUE
            yield return noUserTriggeredChecker;
            // Counts unscaled time, so it keeps advancing when timeScale is 0. With the default
            // interval, a check starts about half a second after the last Reset.
            currentBackgroundCheckInterval += Time.unscaledDeltaTime;

            if(currentBackgroundCheckInterval >= backgroundCheckInterval && checker == null)
            {
                checker = StartCoroutine("CheckForInternet");
                yield return checker;
            }
            yield return null;
        }
    }


    /// <summary>
    /// Sets one status per run. NOT_AVAILABLE is set without sending a request when the device
    /// reports no reachability; otherwise the polled request yields CONNECTED,
    /// FAILED_TO_ESTABLISH_CONNECTION or TIMEOUT. Each outcome calls its matching callback once.
    /// </summary>
    IEnumerator CheckForInternet()
    {
        waitingForWWWRespond = true;

        //No Internet Available or Internet is not reachable
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            currentStatus = INTERNET_STATUS.NOT_AVAILABLE;
            if (_failedFunc != null) { _failedFunc(); }

            // The debug text changes only when the status differs from the one kept by the
            // previous Reset.
            if(currentStatus != previousStatus && debugText != null)
            {
                debugText.text = "No Internet available.";
            }
        }
        else
        {
            //User overriden default link
            if (overrideDefaultLink && overrideLink != string.Empty)
            {
                www = new WWW(overrideLink);
            }
            else//Use default link
            {
                www = new WWW(defaultLink);
            }

            while (waitingForWWWRespond)
            {
                //Internet Available
                if (www.isDone && www.error == null)
                {
                    currentStatus = INTERNET_STATUS.CONNECTED;
                    if (_succeedFunc != null) { _succeedFunc(); }
                    if (currentStatus != previousStatus && debugText != null)
                    {
                        debugText.text = "Connected!";
                    }
                    waitingForWWWRespond = false;
                }
                else if(www.error != null)//Failed to establish connection
                {
                    currentStatus = INTERNET_STATUS.FAILED_TO_ESTABLISH_CONNECTION;
                    if (_failedFunc != null) { _failedFunc(); }
                    if (currentStatus != previousStatus && debugText != null)
                    {
                        debugText.text = "Failed to establish connection.";
                    }
                    waitingForWWWRespond = false;
                }

                // The timeout is measured in unscaled seconds from when the request began, 3 by
                // default; a success or error on the same frame wins over it.
                else if(currentTimeoutCounter > timeoutCheckInterval)
                {
                    currentStatus = INTERNET_STATUS.TIMEOUT;
                    if (_failedFunc != null) { _failedFunc(); }
                    if (currentStatus != previousStatus && debugText != null)
                    {
                        debugText.text = "Timeout.";
                    }
                    waitingForWWWRespond = false;
                }
                currentTimeoutCounter += Time.unscaledDeltaTime;

                yield return null;
            }
        }
        // One more frame passes before Reset, so no new check can start on the frame the result
        // arrived.
        yield return null;
        Reset();
    }

    /// <summary>
    /// Runs after every check: it frees the checker slot, restarts both timers and disposes the
    /// request.
    /// </summary>
    void Reset()
    {
        previousStatus = currentStatus;
        checker = null;
        currentBackgroundCheckInterval = 0.0f;
        currentTimeoutCounter = 0;
        www?.Dispose();
        www = null;

        _succeedFunc = null;
        _failedFunc = null;
        waitingForWWWRespond = false;
    }
}
