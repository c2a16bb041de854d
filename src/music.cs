/*
 * Plays an intro clip, then switches to a looping clip just before the intro ends. The on/off
 * choice is kept in PlayerPrefs key Music, which defaults to on. StopMusic halts the audio and
 * cancels the pending switch.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
public class music : MonoBehaviour
{
    AudioSource aud;
    Coroutine music_routine;
    public AudioClip start_music, loop_music;
    public bool is_play = false;
    void Awake()
    {
        aud = GetComponent<AudioSource>();
        if (!PlayerPrefs.HasKey("Music")) { PlayerPrefs.SetInt("Music", 1); }

        if(PlayerPrefs.GetInt("Music") == 1) { is_play = true;music_routine = StartCoroutine(StartMusic()); }
    }
    public void PlayMusic()
    {
        music_routine = StartCoroutine(StartMusic());
        is_play = true;
        PlayerPrefs.SetInt("Music", 1);
    }
    public void StopMusic()
    {
        aud.Stop();
        is_play = false;
        PlayerPrefs.SetInt("Music", 0);
        // Cancelling the routine stops a pending switch from restarting the audio after a stop.
        if (music_routine != null) { StopCoroutine(music_routine); music_routine = null; }
    }

    IEnumerator StartMusic()
    {
        aud.clip = start_music;
        aud.Play();
        // The switch comes 0.1 s early, so a 5 s intro hands over at 4.9 s.
        yield return new WaitForSeconds(start_music.length - 0.1f);
        aud.clip = loop_music;
        aud.Play();
        aud.loop = true;
    }
}
