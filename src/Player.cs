/*
 * A paddle controlled by the "VerticalP" axis plus its playerNumber. One object per number is kept
 * across scene loads, and extra copies are destroyed. Its speed rises slowly during play, is reset
 * in the menu, and is read by CPU to cap the computer paddle. Player 2 removes itself in the
 * "Wall" and "1P" scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Player : MonoBehaviour
{
    private Rigidbody2D rb;
    private float input;
    public static Player instance1;
    public static Player instance2;
    public float speed = 15;
    private float maxSpeed = 25;
    public string playerNumber = "1";
    public int cpuDifficulty = 1;

    private void Awake()
    {
        // Any number other than "1" is treated as player 2.
        switch (playerNumber)
        {
            case "1":
                if (instance1 == null)
                {
                    instance1 = this;
                }
                else
                {
                    Destroy(this.gameObject);
                }

                DontDestroyOnLoad(this.gameObject);
                break;
            default:
                if (instance2 == null)
                {
                    instance2 = this;
                }
                else
                {
                    Destroy(this.gameObject);
                }

                DontDestroyOnLoad(this.gameObject);
                break;

        }
    }

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        //VerticalP + playerNumber
        //P1- "VerticalP1"
        //P2 - "VerticalP2"
        input = Input.GetAxisRaw("VerticalP" + playerNumber);

        // This rises by 1/10 per second, so from 15 it reaches the cap of 25 after 100 seconds.
        speed += Time.deltaTime/10; //increase speed/difficulty over time
        speed = Mathf.Clamp(speed, -maxSpeed, maxSpeed); //set minimum and maximum value of speed

        if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            speed = 15;
        }
            if ((SceneManager.GetActiveScene().name == "Wall" && playerNumber == "2") || (SceneManager.GetActiveScene().name == "1P" && playerNumber == "2"))
        {
            Destroy(this.gameObject);
        }
    }

    private void FixedUpdate()
    {
        // The raw axis is -1, 0 or 1, so at speed 15 the paddle moves at 15 units per second or
        // stops. Horizontal velocity is kept unchanged.
        rb.velocity = new Vector2(rb.velocity.x, speed * input);
    }
}
