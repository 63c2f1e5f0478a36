using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CPU : MonoBehaviour
{
    private Rigidbody2D rb;
    //minimum value for speedMult has to be >= 3
    private float speedMult = 5;   //CPU speed  (min 3)
    private float speed;
    //max speed for the CPU paddle = speed / divider
    private float maxSpeedDivider = 1.2f;
    private Player playerScript;
    private Transform ball;
    public TextMeshProUGUI difficultyText;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        // "Player" carries over from the menu, which sets cpuDifficulty before loading.
        playerScript = GameObject.Find("Player").GetComponent<Player>(); //access to "Player" script
        
        // A difficulty outside 1–3 keeps the field defaults of 5 and 1.2 and leaves the text as it
        // is.
        switch (playerScript.cpuDifficulty)
        {
            case 1:
                speedMult = 5;
                maxSpeedDivider = 1.5f;
                break;
            case 2:
                speedMult = 8;
                maxSpeedDivider = 1.3f;
                break;
            case 3:
                speedMult = 11;
                maxSpeedDivider = 1.1f;
                break;
        }

        switch (playerScript.cpuDifficulty)
        {
            case 1:
                difficultyText.text = "<b><cspace=-4><color=#A45B5B>Difficulty:</color></cspace></b> Easy";
                break;
            case 2:
                difficultyText.text = "<b><cspace=-4><color=#A45B5B>Difficulty:</color></cspace></b> Normal";
                break;
            case 3:
                difficultyText.text = "<b><cspace=-4><color=#A45B5B>Difficulty:</color></cspace></b> Hard";
                break;
        }

    }

    // Update is called once per frame
    void Update()
    {
        speed = playerScript.speed;

        if (GameObject.Find("Ball(Clone)"))
        {
            ball = GameObject.Find("Ball(Clone)").transform;
        }
        else
        {
            // With no ball the gap is zero, so the paddle stops.
            ball = transform;
        }
        var diff = ball.position.y - transform.position.y;
        // The pull is proportional to the vertical gap. For example, a 2 unit gap on Normal gives
        // 2 * 8 = 16, which the clamp then limits.
        rb.velocity = new Vector2(0, diff * speedMult);
        //set maxSpeed equal to speed / divider
        rb.velocity = new Vector2(0, Mathf.Clamp(rb.velocity.y, -speed/maxSpeedDivider, speed/maxSpeedDivider));
    }
}
