/*
 * Keeps one sound player alive across scene loads and gives each game sound its own method, which
 * plays a fixed slot of audioClips once through the shared AudioSource.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{

    public static AudioManager instance;
    //AudioManager
    public AudioClip[] audioClips;

    public AudioSource audioSource;

    private void Awake()
    {
        //Singleton
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // A second copy, such as the one in a reloaded scene, removes itself so the first
            // instance stays the one in use.
            Destroy(this.gameObject);
        }

        DontDestroyOnLoad(this.gameObject);
        //1 - gameOver
        //2 - pong1
        //3 - pong2
        //4 - pong3
        //5 - score1
        //6 - score2
        //7 - explode

        audioSource = GetComponent<AudioSource>();

    }

    public void GameOver()
    {
        // The slots run from index 0 here to 6 in Explode, so audioClips needs at least seven
        // entries.
        audioSource.PlayOneShot(audioClips[0]);
    }
    public void Pong1()
    {
        audioSource.PlayOneShot(audioClips[1]);
    }
    public void Pong2()
    {
        audioSource.PlayOneShot(audioClips[2]);
    }
    public void Pong3()
    {
        audioSource.PlayOneShot(audioClips[3]);
    }
    public void Score1()
    {
        audioSource.PlayOneShot(audioClips[4]);
    }
    public void Score2()
    {
        audioSource.PlayOneShot(audioClips[5]);
    }
    public void Explode()
    {
        audioSource.PlayOneShot(audioClips[6]);
    }
}
