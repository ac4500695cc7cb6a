/*
 * Keeps each enemy's child sprite facing its direction of travel by setting its x scale to -1 or 1
 * at a pair of horizontal thresholds chosen by tag. Between the two thresholds nothing is written,
 * so the last facing holds until the enemy reaches the other side. An object whose tag matches no
 * case is never changed.
 */
using UnityEngine;

public class EnemyAnimationController : MonoBehaviour
{
    /// <summary>
    /// Index used for each tag: Shark and DeepShark 0, DeepSharkL 1, DeepSharkR 2, JellyFish 3,
    /// SwordFishL 4, SwordFishR 5, Stingray 6. A Stingray therefore needs at least seven entries.
    /// </summary>
    public SpriteRenderer[] sprite;

    void Update()
    {
        // call the animation start method
        AnimationStart();
    }

    /*
     * This method is essentially a switch that depending on 
     * if a prefab has a certain tag (e.g., for the shark prefab, the tag would be "Shark")
     * will have the sprite renderer of the child of that prefab will flip its x scale depending
     * on how much its position increases depending on the x-axis or decreases
     * depending on the x-axis
     */
    public void AnimationStart()
    {
        switch (this.tag)
        {
            case "Shark":

                if (this.transform.position.x >= 8f)
                {
                    // Every case also sets the z scale to 0.
                    sprite[0].transform.localScale = new Vector3(-1, 1, 0);
                }
                else if (this.transform.position.x <= -7f)
                {
                    sprite[0].transform.localScale = new Vector3(1, 1, 0);
                }
                break;

            // Stingray, JellyFish and DeepShark use the reverse sign to Shark: -1 at the left edge
            // and 1 at the right.
            case "Stingray":

                if (this.transform.position.x <= -7.99f)
                {
                    sprite[6].transform.localScale = new Vector3(-1, 1, 0);
                }
                else if (this.transform.position.x >= 7.99f)
                {
                    sprite[6].transform.localScale = new Vector3(1, 1, 0);
                }
                break;

            case "DeepShark":

                if (this.transform.position.x <= -7f)
                {
                    sprite[0].transform.localScale = new Vector3(-1, 1, 0);
                }
                else if (this.transform.position.x >= 7.9f)
                {
                    sprite[0].transform.localScale = new Vector3(1, 1, 0);
                }
                break;

            // DeepSharkL and DeepSharkR mirror each other: L takes -1 from x 5.79 and 1 from
            // -7.10, while R takes -1 from -5.79 and 1 from 7.1.
            case "DeepSharkL":

                if (this.transform.position.x >= 5.79f)
                {
                    sprite[1].transform.localScale = new Vector3(-1, 1, 0);
                }
                else if (this.transform.position.x <= -7.10f)
                {
                    sprite[1].transform.localScale = new Vector3(1, 1, 0);
                }
                break;

            case "DeepSharkR":

                if (this.transform.position.x <= -5.79f)
                {
                    sprite[2].transform.localScale = new Vector3(-1, 1, 0);
                }
                else if (this.transform.position.x >= 7.1f)
                {
                    sprite[2].transform.localScale = new Vector3(1, 1, 0);
                }
                break;

            case "JellyFish":
                if (this.transform.position.x <= -7.99f)
                {
                    sprite[3].transform.localScale = new Vector3(-1, 1, 0);
                }
                else if (this.transform.position.x >= 7.99f)
                {
                    sprite[3].transform.localScale = new Vector3(1, 1, 0);
                }
                break;

            // The swordfish pair mirror each other in the same way, with wider bounds of 9.49 and
            // 9.
            case "SwordFishL":

                if (this.transform.position.x >= 9.49f)
                {
                    sprite[4].transform.localScale = new Vector3(-1, 1, 0);
                }
                else if (this.transform.position.x <= -9f)
                {
                    sprite[4].transform.localScale = new Vector3(1, 1, 0);
                }
                break;

            case "SwordFishR":

                if (this.transform.position.x <= -9.49f)
                {
                    sprite[5].transform.localScale = new Vector3(-1, 1, 0);
                }
                else if (this.transform.position.x >= 9f)
                {
                    sprite[5].transform.localScale = new Vector3(1, 1, 0);
                }
                break;
        }
    }
}
