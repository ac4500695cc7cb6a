/*
 * A surfboard component that fills in any unset animators and shield effect from its first five
 * children, hands them and its perk values to the shared PlayerControl instance in SurfboardSetUp,
 * and turns 2D trigger contacts into game effects. Waves set and clear PlayerControl's wave flag.
 * Cannon balls, mines and the listed enemy tags each cost one shield or one health through Damage,
 * then set the Invulnerable animator flag. Cannon balls and mines also play an explosion at the
 * board's position, and Update keeps that explosion pinned there every frame.
 */
using UnityEngine;

namespace Com.ZenveTro.MMMFinger
{
    public class IndvSurfBoard : MonoBehaviour
    {
        public Animator myMovableAnim;
        public Animator myRippleAnim;
        public Animator myDieAnim;
        public Animator myTutorialAnim;
        public GameObject myShieldEffect;
        [Header("Explosion Animation")]
        public Animator ExplosionAnim;
        [Header("Perks (leave blank if none)")]
        public int myMaxShields;
        public bool waveSmoother;
        public bool imPreShielder;
        [HideInInspector]
        public bool exploding;
        [HideInInspector]
        public Vector3 explodedLocation;


        void Awake()
        {
            if(myMaxShields <= 1)
            {
                myMaxShields = 1;
            }
            // Each fallback relies on a fixed child order: 0 ripple, 1 die, 2 tutorial, 3 shield
            // effect, 4 explosion. Reordering the prefab's children wires the wrong objects, and
            // GetChild throws if there are fewer than five children.
            if(myMovableAnim == null)
            {
                myMovableAnim = gameObject.GetComponent<Animator>();
            }
            if (myRippleAnim == null)
            {
                myRippleAnim = transform.GetChild(0).gameObject.GetComponent<Animator>();
            }
            if (myDieAnim == null)
            {
                myDieAnim = transform.GetChild(1).gameObject.GetComponent<Animator>();
            }
            if (myTutorialAnim == null)
            {
                myTutorialAnim = transform.GetChild(2).gameObject.GetComponent<Animator>();
            }
            if(myShieldEffect == null)
            {
                myShieldEffect = transform.GetChild(3).gameObject;
            }
            if(ExplosionAnim == null)
            {
                ExplosionAnim = transform.GetChild(4).gameObject.GetComponent<Animator>();
            }
        }
        void Update()
        {
            // The explosion object is a child of the board and would otherwise move with it, so
            // this reset runs every frame to hold it at the hit point.
            ExplosionAnim.gameObject.transform.position = explodedLocation;
        }

        /// <summary>
        /// Must run before any collision, because the trigger handlers and Damage read the animator
        /// and shield effect back from PlayerControl rather than from this board's fields. For
        /// example, waveSmoother true sets postWaveSpeed to 6, and false sets it to 2.
        /// </summary>
        public void SurfboardSetUp()
        {
            PlayerControl.Instance.movableSurfBoardAnim = myMovableAnim;
            PlayerControl.Instance.rippleAnim = myRippleAnim;
            PlayerControl.Instance.deadAnim = myDieAnim;
            PlayerControl.Instance.tutorialAnim = myTutorialAnim;
            PlayerControl.Instance.shieldEffect = myShieldEffect;
            PlayerControl.Instance.controlledSB = gameObject;
            PlayerControl.Instance.maxShield = myMaxShields;
            PlayerControl.Instance.preShielder = imPreShielder;
            if (waveSmoother)
            {
                PlayerControl.Instance.postWaveSpeed = 6;
            }
            else
            {
                PlayerControl.Instance.postWaveSpeed = 2;
            }
        }

        private void OnTriggerEnter2D(Collider2D col)
        {
            //Wave hits surf board
            if(col.gameObject.tag == "RandomWave")
            {
                // Only sets the flag; the wave response itself is left to PlayerControl.
                PlayerControl.Instance.waveTrigger = true;
            }
            //Surf board hit by mine/ cannon ball
            else if(col.gameObject.tag == "CannonBall" || col.gameObject.tag == "Mines")
            {
                ExplosionAnim.gameObject.SetActive(true);
                //Range of explosion is based on surfboard current position
                explodedLocation = transform.position;
                //Animation and sound
                ExplosionAnim.SetTrigger("Explotion");
                GameController.Instance.soundExplosion.Play();
                Handheld.Vibrate();
                //Damages surfboard
                Damage();
                //Gives invulnerability state to the surfboard after damaged
                Invulnerable();
            }
            //Surfboard hit by enemy
            else if (col.gameObject.tag == "Enemy" || col.gameObject.tag == "Enemy1" || col.gameObject.tag == "Stingray" || col.gameObject.tag == "DeepShark" || col.gameObject.tag == "DeepSharkR" || col.gameObject.tag == "DeepSharkL" || col.gameObject.tag == "JellyFish" || col.gameObject.tag == "SwordFishL" || col.gameObject.tag == "SwordFishR" || col.gameObject.tag == "Ship" || col.gameObject.tag == "FatFish" || col.gameObject.tag == "Shark" || col.gameObject.tag == "PirateShip")
            {
                Handheld.Vibrate();
                //Damages surfboard
                Damage();
                //Gives invulnerability state to the surfboard after damaged
                Invulnerable();
            }
        }

        private void OnTriggerExit2D(Collider2D col)
        {
            //Wave trigger is cleared when surfboard no longer exposes to wave, some delay applied before complete smoothed down in this case, here is 3 secs
            if (col.gameObject.tag == "RandomWave")
            {
                PlayerControl.Instance.waveTrigger = false;
                // The 3-second PostWave coroutine is started on this board, so it stops if this
                // board is disabled or destroyed before it finishes.
                StartCoroutine(PlayerControl.Instance.PostWave(3f));
            }
            //Surfboard no longer hits enemy/cannonball/mine => angle set to default 0, 0, 0
            else if (col.gameObject.tag == "Enemy" || col.gameObject.tag == "Enemy1" || col.gameObject.tag == "Stingray" || col.gameObject.tag == "DeepShark" || col.gameObject.tag == "DeepSharkR" || col.gameObject.tag == "DeepSharkL" || col.gameObject.tag == "JellyFish" || col.gameObject.tag == "SwordFishL" || col.gameObject.tag == "SwordFishR" || col.gameObject.tag == "Ship" || col.gameObject.tag == "FatFish" || col.gameObject.tag == "Shark" || col.gameObject.tag == "PirateShip" || col.gameObject.tag == "CannonBall" || col.gameObject.tag == "Mines")
            {
                // Straightens the object behind PlayerControl's stored animator. That object is
                // this board only if this board was the last one passed to SurfboardSetUp.
                PlayerControl.Instance.movableSurfBoardAnim.gameObject.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
            }
        }

        /// <summary>
        /// Shields absorb hits first. shieldCount is decremented before it is used as an index, so
        /// with 3 shields a hit hides ShieldBar[2], and reaching 0 hides the shield effect and
        /// clears the shield flag. Without a shield, health is decremented and HealthBar[health] is
        /// hidden. When health was 1, it becomes 0, HealthBar[0] is hidden and Die is called.
        /// </summary>
        void Damage()
        {
            GameController.Instance.soundImpact.Play();
            if (PlayerControl.Instance.shield)
            {
                PlayerControl.Instance.shieldCount--;
                UIManager.Instance.ShieldBar[PlayerControl.Instance.shieldCount].SetActive(false);
                if (PlayerControl.Instance.shieldCount == 0)
                {
                    PlayerControl.Instance.shieldEffect.SetActive(false);
                    PlayerControl.Instance.shield = false;
                }
            }
            else
            {
                if (PlayerControl.Instance.health > 1)
                {
                    PlayerControl.Instance.health--;
                    UIManager.Instance.HealthBar[PlayerControl.Instance.health].SetActive(false);
                }
                else
                {
                    PlayerControl.Instance.health--;
                    UIManager.Instance.HealthBar[PlayerControl.Instance.health].SetActive(false);
                    PlayerControl.Instance.Die();
                }
            }
        }

        void Invulnerable()
        {
            // Targets PlayerControl's board animator, which SurfboardSetUp points at this board's
            // myMovableAnim.
            PlayerControl.Instance.movableSurfBoardAnim.SetBool("Invulnerable", true);
        }

        void DisableInvulnerable()
        {
            // Turns off the same animator flag that Invulnerable sets.
            PlayerControl.Instance.movableSurfBoardAnim.SetBool("Invulnerable", false);
        }
    }
}
