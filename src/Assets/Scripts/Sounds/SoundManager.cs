/*
 * Plays the game's music and sound effects and keeps the music and sfx switches, their button
 * sprites and their PlayerPrefs values in step. Every sfx method checks sfxIsOn first. Music on
 * and off starts and stops the music source, while pausing only silences it. ChangeSong crossfades
 * to a new clip through a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;
    
    [Header("Music")]
    public AudioSource musicAS;
    public Image musicImage;
    public Sprite musicOn;
    public Sprite musicOff;

    [Header("Sfx")]
    public AudioSource sfxAS;
    public Image sfxImage;
    public Sprite sfxOn;
    public Sprite sfxOff;

	[Space(10)]
    public AudioClip MenuClick;

    [Header("Kill sounds")]
    public AudioClip spider1_clip;
    public AudioClip spider2_clip;
    public AudioClip ant1_clip;
    public AudioClip ant2_clip;
    public AudioClip bee_clip;
    public AudioClip firefly_clip;

    [Header("Wave sfx")] 
    public List<AudioClip> waveSfxs;

    public float changeSongTimer = 1f;
    public bool musicIsOn = true;
    public bool sfxIsOn = true;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        // Both switches default to on (1) when nothing is saved.
        musicIsOn = (PlayerPrefs.GetInt("music", 1) == 1) ? true : false;
        sfxIsOn = (PlayerPrefs.GetInt("sfx", 1) == 1) ? true : false;
        UpdateSoundButtons();
    }

	void Start ()
    {
        if (musicIsOn)
        {
            musicAS.Play();
        }
	}

    public void PauseMusic()
    {
        // Silences the music rather than stopping it, so playback keeps its position and
        // ResumeMusic continues from there.
        musicAS.volume = 0f;
    }
    public void ResumeMusic()
    {
        musicAS.volume = 1f;
    }
    private void SaveSettings()
    {
        PlayerPrefs.SetInt("music", (musicIsOn) ? 1 : 0);
        PlayerPrefs.SetInt("sfx", (sfxIsOn) ? 1 : 0);
    }
    public void ChangeMusicState()
    {
        musicIsOn = !musicIsOn;
        if (musicIsOn)
        {
            musicAS.Play();
        }
        else
        {
            musicAS.Stop();
        }
        // Also saves the settings, through UpdateSoundButtons.
        UpdateSoundButtons();
    }

    public void ChangeSfxState()
    {
        sfxIsOn = !sfxIsOn;
        UpdateSoundButtons();
    }

    private void UpdateSoundButtons()
    {
        if (musicIsOn)
        {
            musicImage.sprite = musicOn;
        }
        else
        {
            musicImage.sprite = musicOff;
        }

        if (sfxIsOn)
        {
            sfxImage.sprite = sfxOn;
        }
        else
        {
            sfxImage.sprite = sfxOff;
        }
        // Every toggle goes through here, so each change is written to PlayerPrefs at once.
        SaveSettings();
    }

    public bool SfxCheck()
    {
        return sfxIsOn;
    }

    public void PlayOnClickSfx()
    {
        // The pitch is set back to 1 so that clicks always play at normal pitch.
        sfxAS.pitch = 1f;
        if (sfxIsOn)
            sfxAS.PlayOneShot(MenuClick);
    }

    public void ChangeSong(AudioClip newSong)
    {
        StartCoroutine(SongChanger(newSong));
    }

    private IEnumerator SongChanger(AudioClip newSong)
    {
        // With music off, the clip is only swapped, and the next Play in ChangeMusicState uses it.
        if (!musicIsOn)
        {
            musicAS.clip = newSong;
            yield break;
        }
        float timer = 0f;
        while (timer < changeSongTimer)
        {
            timer += Time.deltaTime;
            // A linear fade over changeSongTimer seconds. With a 1-second timer and 0.25-second
            // frames, the volume goes 0.75, 0.5, 0.25, 0.
            musicAS.volume = Mathf.Lerp(1f, 0f, timer / changeSongTimer);
            yield return null;
        }
        musicAS.Stop();
        musicAS.clip = newSong;
        musicAS.Play();
        timer = 0f;
        while (timer < changeSongTimer)
        {
            timer += Time.deltaTime;
            musicAS.volume = Mathf.Lerp(0f, 1f, timer / changeSongTimer);
            yield return null;
        }
    }

    public void PlayOnSpider1KillSfx()
    {
        if (sfxIsOn)
            sfxAS.PlayOneShot(spider1_clip);
    }

    public void PlayOnSpider2KillSfx()
    {
        if (sfxIsOn)
            sfxAS.PlayOneShot(spider2_clip);
    }

    public void PlayOnAnt1KillSfx()
    {
        if (sfxIsOn)
            sfxAS.PlayOneShot(ant1_clip);
    }

    public void PlayOnAnt2KillSfx()
    {
        if (sfxIsOn)
            sfxAS.PlayOneShot(ant2_clip);
    }

    public void PlayOnBeeKillSfx()
    {
        if(sfxIsOn)
            sfxAS.PlayOneShot(bee_clip);
    }

    public void PlayOnFireflyKillSfx()
    {
        if(sfxIsOn)
            sfxAS.PlayOneShot(firefly_clip);
    }
    
    public void PlayOnWaveRandomSfx()
    {
        if (sfxIsOn)
        {
            int randomIndex = Random.Range(0, waveSfxs.Count);
            // Needs at least one clip in waveSfxs. The integer Random.Range picks an index from 0
            // to Count - 1.
            sfxAS.PlayOneShot(waveSfxs[randomIndex]);
        }
    }
}
