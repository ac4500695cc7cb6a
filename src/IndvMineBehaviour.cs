/*
 * Moves a mine straight down and destroys it when it leaves x -5 to 5, falls to y = -10 or touches
 * the Player.
 */
using UnityEngine;

public class IndvMineBehaviour : MonoBehaviour
{

    float MineMoveSpeed;     //float value for the speed of the mine

    public void IncreMineSpeed(int times)
    {
        // Awake sets 2.5 during Instantiate, so a call made right after spawning adds to that
        // value: times 2 gives 3.5 units/s. Each further call adds again.
        MineMoveSpeed += 0.5f * times;
    }

    private void Awake()
    {
        MineMoveSpeed = 2.5f;
    }

    // Update is called once per frame
    void Update()
    {
        MineMovement();

        if (this.transform.position.x < -5f)
            destroyGameObject();
        else if (this.transform.position.x > 5f)
            destroyGameObject();

        if (this.transform.position.y <= -10f)
            destroyGameObject();
    }

    private void MineMovement()
    {
        transform.Translate(Vector3.down * MineMoveSpeed * Time.deltaTime);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            destroyGameObject();
        }
    }

    private void destroyGameObject()
    {
        Destroy(this.gameObject);
    }
}
