using UnityEngine;
using UnityEngine.SceneManagement;

public class Ball : MonoBehaviour
{
    private Rigidbody2D rb;
    private GameManager gameManager;
    private AudioManager audioManager;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        //serve straight towards the side of the last scorer (+1 right, -1 left)
        rb.velocity = new Vector2(gameManager.lastToScore * gameManager.ballSpeed, 0);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        GameObject other = collision.gameObject;
        if (other.name == "Player" || other.name == "Player2" || other.name == "CPU")
        {
            //back the other way, steeper the further from the paddle's centre it met it
            float side = transform.position.x < other.transform.position.x ? -1 : 1;
            float hit = (transform.position.y - other.transform.position.y) / other.GetComponent<BoxCollider2D>().size.y;
            rb.velocity = new Vector2(side, hit).normalized * gameManager.ballSpeed;
            if (other.name == "Player")
            {
                audioManager.Pong1();
            }
            else
            {
                audioManager.Pong2();
            }
        }
        else if (other.name == "Wall")
        {
            //Wall mode: each hit scores and the ball stays in play
            gameManager.AddScore1();
            audioManager.Score1();
            rb.velocity = new Vector2(-rb.velocity.x, rb.velocity.y);
        }
        else
        {
            //top or bottom border
            rb.velocity = new Vector2(rb.velocity.x, -rb.velocity.y);
            audioManager.Pong3();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        //Goal1 is behind player 1, Goal2 behind player 2
        if (collision.gameObject.name == "Goal2")
        {
            gameManager.AddScore1();
            audioManager.Score1();
        }
        else if (SceneManager.GetActiveScene().name != "Wall")
        {
            gameManager.AddScore2();
            audioManager.Score2();
        }
        else
        {
            //a miss ends the Wall game
            gameManager.GameOverWall();
            audioManager.Explode();
            audioManager.GameOver();
        }
        Destroy(gameObject);
    }
}
