/*
 * Drops a starfish and removes it below y = -10. On Player contact it plays the collect sound,
 * adds one to the saved coin total through UIManager and shows the collect effect.
 */
using UnityEngine;

public class IndvStarFishBehaviour : MonoBehaviour
{

    private float sfSpeed;

    public CollectEffect collectEffectScript;

    public void IncreSFSpeed(int times)
    {
        sfSpeed += 0.5f * times;
    }

    void Start()
    {
        sfSpeed = 2.5f;
        // Speed is 2.5 plus 0.5 × RewardEventSpawn's count, so a count of 2 gives 3.5 units/s.
        // RewardEventSpawn.Instance must exist when Start runs.
        IncreSFSpeed(Com.ZenveTro.MMMFinger.RewardEventSpawn.Instance.GetInitCount());
    }

    // Update is called once per frame
    void Update()
    {
        StarFishMovement();
        if (this.transform.position.y <= -10f)
        {
            Destroy(this.gameObject);
        }
    }

    private void StarFishMovement()
    {
        transform.Translate(Vector3.down * sfSpeed * Time.deltaTime);
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            Com.ZenveTro.MMMFinger.GameController.Instance.soundCollect.Play();
            var ui = Com.ZenveTro.MMMFinger.UIManager.Instance;
            ui.coinAmount = PlayerPrefs.GetInt(Com.ZenveTro.MMMFinger.Constants.COIN_AMOUNT, 0);
            ui.coinAmount++;

            ui.setCoinCountText();
            collectEffectScript.collectEffect();
            Destroy(this.gameObject);
        }
    }
}
