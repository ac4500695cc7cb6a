/*
 * Moves a cannonball left at 20 units per second and destroys it once it passes x = -10 or touches
 * a Player-tagged collider.
 */
using UnityEngine;

public class CannonBallBehaviour : MonoBehaviour
{
    void Update()
    {
        transform.Translate(Vector2.left * Time.deltaTime * 20f);

        if (this.transform.position.x < -10f)
        {
            Destroy(this.gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            Destroy(this.gameObject);
        }
    }
}
