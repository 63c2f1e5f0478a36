/*
 * Drives the main menu: its buttons swap between the main, how-to-play and CPU-difficulty panels,
 * or load a game scene. For one-player games it first stores the chosen difficulty on the "Player"
 * object, which persists across loads. Every frame it finds the player arrow markers and the
 * AudioManager again, then applies the sound setting saved in PlayerPrefs.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    //UI
    public GameObject howToPlayUI;
    public GameObject howToPlayUL;
    public GameObject mainMenuUI;
    public GameObject mainMenuUL;
    public GameObject cpuUI;
    public GameObject cpuUL;
    private GameObject p1Tag;
    private GameObject p2Tag;

    private Player player1;
    //References
    private AudioManager audioManager;

    //VolumeStuff
    public TextMeshProUGUI soundText;

    // Start is called before the first frame update
    void Start()
    {
        // A game can send the player back here while paused at timeScale 0, so time is restored on
        // entry.
        Time.timeScale = 1;
    }

    // Update is called once per frame
    void Update()
    {
        // The second child of each paddle holds its arrows. Both paddle objects must exist in this
        // scene, or Find returns null and these lines throw.
        p1Tag = GameObject.Find("Player").transform.GetChild(1).gameObject; //P1 arrows
        p2Tag = GameObject.Find("Player2").transform.GetChild(1).gameObject; //P2 arrows
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        

        //VolumeStuff
        if (PlayerPrefs.GetInt("volumeOff") == 0) //Check volume
        {
            audioManager.audioSource.volume = 1;
            soundText.text = "Sound: On";
        }
        else
        {
            audioManager.audioSource.volume = 0;
            soundText.text = "Sound: Off";
        }
    }

    //Buttons
    public void Play_2P()
    {
        SceneManager.LoadSceneAsync("2P"); //load Game Scene
    }

    public void Play_Wall()
    {
        SceneManager.LoadSceneAsync("Wall"); //load Game Scene
    }

    //Play 1P buttons
    public void Play1P_Easy()
    {
        // The value survives the scene load because Player is kept with DontDestroyOnLoad. CPU
        // reads it in Start, where 1, 2 and 3 choose Easy, Normal and Hard.
        player1 = GameObject.Find("Player").GetComponent<Player>();
        player1.cpuDifficulty = 1;
        Play_1P();
    }
    public void Play1P_Normal() 
    {
        player1 = GameObject.Find("Player").GetComponent<Player>();
        player1.cpuDifficulty = 2;
        Play_1P();
    }
    public void Play1P_Hard()
    {
        player1 = GameObject.Find("Player").GetComponent<Player>();
        player1.cpuDifficulty = 3;
        Play_1P();
    }
    void Play_1P()
    {
        SceneManager.LoadSceneAsync("1P"); //load Game Scene
    }

    public void HowToPlay()
    {
        howToPlayUI.SetActive(true);
        howToPlayUL.SetActive(true);
        mainMenuUI.SetActive(false);
        mainMenuUL.SetActive(false);
        // p1Tag and p2Tag are set only in Update, so these calls depend on at least one frame
        // having run.
        p1Tag.SetActive(true);
        p2Tag.SetActive(true);

    }
    public void HowToPlayBack()
    {
        howToPlayUI.SetActive(false);
        howToPlayUL.SetActive(false);
        mainMenuUI.SetActive(true);
        mainMenuUL.SetActive(true);
        p1Tag.SetActive(false);
        p2Tag.SetActive(false);
    }
    public void CPUdif()
    {
        cpuUI.SetActive(true);
        cpuUL.SetActive(true);
        mainMenuUI.SetActive(false);
        mainMenuUL.SetActive(false);
    }
    public void CPUdifBack()
    {
        cpuUI.SetActive(false);
        cpuUL.SetActive(false);
        mainMenuUI.SetActive(true);
        mainMenuUL.SetActive(true);
    }

    /// <summary>
    /// This only flips the saved flag between 0 and 1; Update applies it to the AudioSource and the
    /// label.
    /// </summary>
    public void Volume()
    {
        //toggle between on and off
        PlayerPrefs.SetInt("volumeOff", PlayerPrefs.GetInt("volumeOff") == 0 ? 1 : 0);
    }
}
