/*
 * Runs one match: it spawns a ball after a delay, keeps two scores that other code raises through
 * AddScore1 and AddScore2, and shows the score labels every frame. In normal scenes reaching
 * goalScore ends the game. In the "Wall" scene no ball respawns, and other code must call
 * GameOverWall, which compares score1 with the best score saved in PlayerPrefs. Escape pauses by
 * setting Time.timeScale. Space returns to the menu while paused, or once the game-over panel has
 * appeared.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    private int score1;
    private int score2;
    public GameObject ball;
    public Text score1Text;
    public Text score2Text;
    public GameObject win1;
    public GameObject win2;

    public GameObject gameOverUI;
    public GameObject wallGameOver;
    public GameObject wallNewScore;
    public GameObject wallOldScore;

    public TextMeshProUGUI wallScore;
    private bool gameOver;
    private bool gameOverWait;
    private bool gamePaused;
    public GameObject pauseUI;
    [HideInInspector] public int lastToScore = 1;
    private int goalScore = 10;
    public float ballSpeed = 20;
    public bool isSinglePlayer;
    private float ballMaxSpeed = 30;

    private void Awake()
    {
        Application.targetFrameRate = 0;
        QualitySettings.vSyncCount = 0;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Player2 survives scene loads, so single-player scenes have to remove it here.
        if (isSinglePlayer)
        {
            Destroy(GameObject.Find("Player2"));
        }
        StartCoroutine(SpawnBall());
    }

    // Update is called once per frame
    void Update()
    {

        Scores();
        if (SceneManager.GetActiveScene().name != "Wall")  //if current scene is not "Wall"
        {
            if (score1 == goalScore)
            {
                GameOver(1);
            }
            if (score2 == goalScore)
            {
                GameOver(2);
            }
        }
        
        // This grows by 1/20 per second, so from 20 it reaches the cap of 30 after 200 seconds. It
        // doesn't grow while paused, because deltaTime is 0 when timeScale is 0.
        ballSpeed += Time.deltaTime/20; //increase ball speed over time
        ballSpeed = Mathf.Clamp(ballSpeed, -ballMaxSpeed, ballMaxSpeed); //set minimum and maximum value of ballSpeed
        // After game over the pause menu can't open, and any active pause is cancelled so the
        // delayed game-over coroutine can finish.
        if (!gameOver)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                gamePaused = !gamePaused;
                PauseGame();
            }
        }
        else
        {
            Time.timeScale = 1;
            pauseUI.SetActive(false);
        }

        // gameOverWait becomes true only when GameOverUI has finished waiting, so Space can't skip
        // the 1.5 s delay.
        if ((gamePaused || gameOverWait) && Input.GetKeyDown(KeyCode.Space))
        {
            Menu();
        }
    }

    //Add Score
    public void AddScore1()
    {
        score1++;
        lastToScore = 1; // score1 is 1
        // In Wall one miss ends the run through GameOverWall, so no new ball is spawned.
        if (SceneManager.GetActiveScene().name != "Wall") //if current scene is not "Wall"
        {
            StartCoroutine(SpawnBall());
        }
    }
    public void AddScore2()
    {
        score2++;
        lastToScore = -1; // score2 is -1;
        if (SceneManager.GetActiveScene().name != "Wall")
        {
            StartCoroutine(SpawnBall());
        }
    }
    void Scores()
    {
        score1Text.text = score1.ToString();
        if (SceneManager.GetActiveScene().name != "Wall")
        {
            score2Text.text = score2.ToString();
        }
    }

    IEnumerator SpawnBall()
    {
        yield return new WaitForSeconds(1);
        // This is checked after the wait, so a point scored just before game over doesn't drop a
        // new ball onto the results screen.
        if (!gameOver)
        {
            Instantiate(ball, new Vector3(0, 0), Quaternion.identity);
        }

    }
    
    void GameOver(int i)
    {
        gameOver = true;
        StartCoroutine(GameOverUI());
        if (i == 1)
        {
            win1.SetActive(true);
        }
        if (i == 2)
        {
            win2.SetActive(true);
        }
    }

    public void GameOverWall()
    {
        gameOver = true;
        wallGameOver.SetActive(true);
        // GetInt returns 0 for a missing key, so any positive first score becomes the record. For
        // example, with 7 saved and score1 at 9, 9 is stored and the new-score panel shows; an
        // equal score counts as the old record.
        if (score1 > PlayerPrefs.GetInt("wallScore"))
        {
            PlayerPrefs.SetInt("wallScore", score1);
            wallNewScore.SetActive(true);
            wallOldScore.SetActive(false);
        }
        else
        {
            wallOldScore.SetActive(true);
            wallNewScore.SetActive(false);
        }
        wallScore.text = PlayerPrefs.GetInt("wallScore").ToString();
        StartCoroutine(GameOverUI());
    }

    IEnumerator GameOverUI()
    {
        // WaitForSeconds uses scaled time. It completes because timeScale is forced back to 1 once
        // gameOver is set.
        yield return new WaitForSeconds(1.5f);
        gameOverWait = true;
        gameOverUI.SetActive(true);
    }

    void PauseGame()
    {
        if (gamePaused)
        {
            // Update still runs at timeScale 0, so Escape can still reach this method to unpause.
            Time.timeScale = 0;
            pauseUI.SetActive(true);
        }
        else
        {
            Time.timeScale = 1;
            pauseUI.SetActive(false);
        }
    }

    public void Menu()
    {
        SceneManager.LoadSceneAsync("MainMenu");
    }
}
