/*
 * Sets a falling pickup's sprite in Start, and on Player contact credits coins or a shield, shows
 * the effect and floating score, and destroys itself. The reward is chosen by comparing the
 * renderer's sprite with the three assigned sprites, so those sprites must be distinct. Without
 * the powerUp flag every pickup is a starfish.
 */
using TMPro;
using UnityEngine;
using Com.ZenveTro.MMMFinger;

public class Collectible : MonoBehaviour
{
    [Header("Collectibles & PowerUp")]
    public Sprite starfish;

    public Sprite treasure;

    public Sprite shield;

    [Header("Collectible Prefab")]
    public SpriteRenderer collectiblePrefab;

    public Animator collectiblePrefabAnim;

    [Header("Scripts")]
    public CollectEffect collectEffectScript;

    public FloatingText floatingTextScript;

    [Header("Floating Text")]
    public TextMeshPro scoreText;

    // Start is called before the first frame update
    void Start()
    {
        if (!GameController.Instance.powerUp)
        {
            collectiblePrefab.sprite = starfish;
            collectiblePrefabAnim.SetTrigger("ToStar");
        }
        else
        {
            // Integer Random.Range excludes 6, so roll is 1 to 5: starfish and treasure come up 2
            // in 5 each, and shield 1 in 5.
            int roll = Random.Range(1, 6);

            if (roll == 1 || roll == 2)
            {
                collectiblePrefab.sprite = starfish;
                collectiblePrefabAnim.SetTrigger("ToStar");
            }

            else if (roll == 3 || roll == 4)
            {
                collectiblePrefab.sprite = treasure;
                collectiblePrefabAnim.SetTrigger("ToChest");
            }

            else
            {
                collectiblePrefab.sprite = shield;
                collectiblePrefabAnim.SetTrigger("ToShield");
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Pickups that reach y = -19 are removed without being collected.
        if (this.transform.position.y <= -19f)
        {
            Destroy(this.gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            GameController.Instance.soundCollect.Play();
            // The coin total is reloaded from the saved value before adding, so a treasure on a
            // saved 10 shows 15.
            UIManager.Instance.coinAmount = PlayerPrefs.GetInt("countAmount", 0);

            if (collectiblePrefab.sprite == starfish)
            {
                UIManager.Instance.coinAmount += 1;
            }
            else if (collectiblePrefab.sprite == treasure)
            {
                UIManager.Instance.coinAmount += 5;
            }
            else if (collectiblePrefab.sprite == shield &&
                     PlayerControl.Instance.shieldCount < PlayerControl.Instance.maxShield)
            {
                // ShieldBar is indexed by the count before it is incremented, so the first shield
                // lights entry 0. At maxShield a shield pickup is consumed and gives nothing.
                UIManager.Instance.ShieldBar[PlayerControl.Instance.shieldCount].SetActive(true);
                PlayerControl.Instance.shieldCount++;

                if (PlayerControl.Instance.shieldCount == 1)
                {
                    PlayerControl.Instance.shieldEffect.SetActive(true);
                    PlayerControl.Instance.shield = true;
                }


            }

            UIManager.Instance.setCoinCountText();

            // score text
            if (collectiblePrefab.sprite == starfish)
            {
                scoreText.text = "+1";
            }
            else if (collectiblePrefab.sprite == treasure)
            {
                scoreText.text = "+5";
            }

            // A shield pickup leaves scoreText as it was. The text rises one unit over half a
            // second while floatingTextScript hides it after 0.5 s.
            LeanTween.moveY(scoreText.gameObject, scoreText.transform.position.y + 1f, 0.5f);

            collectEffectScript.collectEffect();
            floatingTextScript.RemoveText();

            Destroy(this.gameObject);
        }
    }
}
