using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuMusic : MonoBehaviour
{
    /// <summary>
    /// Static so it survives scene reloads and stops a second copy from restarting the music when
    /// the menu scene loads again.
    /// </summary>
    private static bool AudioBegin = false;

    private void Awake()
    {
        if (!AudioBegin)
        {
            GetComponent<AudioSource>().Play();
            // Only the first instance persists across scenes; later duplicates stay in their own
            // scene.
            DontDestroyOnLoad(gameObject);
            AudioBegin = true;
        }
    }

    private void Update()
    {
        // Entering the Game scene stops the music, clears the flag and lets the kept object go, so
        // the next menu instance starts it again.
        if (SceneManager.GetActiveScene().name == "Game")
        {
            GetComponent<AudioSource>().Stop();
            AudioBegin = false;
            Destroy(gameObject);
        }
    }
}
