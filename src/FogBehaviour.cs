/*
 * Moves a fog overlay through a wave. FogsInit shows it, and it slides down at 10 units/s to y = 0
 * and holds there until eventFin is set. It then slides at 15 units/s to y = -50, and FogsReset
 * hides it and puts it back at its start.
 */
using UnityEngine;

public class FogBehaviour : MonoBehaviour
{
    public GameObject theFog;

    [HideInInspector]
    public bool eventFin;

    bool eventInit;
    bool atPos;

    int fogSpeed;
    Vector3 iniPos;
    Vector3 endPos;

    void Start()
    {
        eventFin = false;

        // FogsReset returns the fog to this starting position.
        iniPos = transform.position;
        endPos = new Vector3(0, -50, 0);

        theFog.SetActive(false);
    }

    public void FogsInit()
    {
        theFog.SetActive(true);
        eventInit = true;
    }

    private void Update()
    {
        if (eventInit)
        {
            if (!atPos)
            {
                if (transform.position.y > 0f)
                {
                    transform.Translate(Vector3.down * 10 * Time.deltaTime);
                }
                else
                {
                    atPos = true;
                }
            }
            else
            {
                // If eventFin is set while the fog is still descending, it takes effect once the
                // fog reaches y = 0.
                if (eventFin)
                {
                    if (transform.position.y > endPos.y)
                    {
                        transform.Translate(Vector3.down * 15f * Time.deltaTime);
                    }
                    else
                    {
                        FogsReset();
                    }
                }
            }
        }
    }

    public void FogsReset()
    {
        eventInit = false;
        eventFin = false;
        atPos = false;

        transform.position = iniPos;
        theFog.SetActive(false);
    }
}
