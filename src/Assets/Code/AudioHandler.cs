/*
 * Plays one-shot sound effects through a shared effects source and stores the sound and music
 * switches in PlayerPrefs under "SFX" and "MSC", where 0 means on and 1 means off.
 * PlayerPrefs.GetInt returns 0 for a missing key, so both start on. Muting works by volume, so the
 * Play methods still run silently when sound is off. UpdateTexts reapplies the stored state
 * whenever LocalizationManager announces a new translation, and the Turn methods flip that state
 * from the settings buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioHandler : MonoBehaviour {

    public AudioClip useBoosterSfx;
    public AudioClip noCashSfx;
    public AudioClip addToInvSfx;
    public AudioClip xChangeSfx;
    public AudioClip simpleClickSfx;
    public AudioClip simpleOtherClickSfx;
    public AudioClip switchSfx;

    public AudioSource myAudioMusic;
    public AudioSource myAudioSfx;

    public Text textMusicBtn;
    public Text textSoundsBtn;

    public static AudioHandler instance;

    public void Awake()
    {
        // Set in Awake so other scripts can call AudioHandler.instance from their Start.
        instance = this;
    }

    void OnEnable()
    {
        // Subscribed only while enabled, so the static event never calls into a disabled handler.
        LocalizationManager.OnUpdateTranslation += UpdateTexts;
    }
    void OnDisable()
    {
        LocalizationManager.OnUpdateTranslation -= UpdateTexts;
    }

    void UpdateTexts()
    {
        // Uses the same volumes as the Turn methods: effects at 1 and music at 0.4 when on, 0 when
        // off, with labels translated for the current language.
        if (PlayerPrefs.GetInt("SFX") == 0)
        {
            myAudioSfx.volume = 1;
            textSoundsBtn.text = LocalizationManager.instace.TranslateDynamicText("Dynamic.On");
        }
        else
        {
            myAudioSfx.volume = 0;
            textSoundsBtn.text = LocalizationManager.instace.TranslateDynamicText("Dynamic.Off");
        }
        if (PlayerPrefs.GetInt("MSC") == 0)
        {
            myAudioMusic.volume = 0.4f;
            textMusicBtn.text = LocalizationManager.instace.TranslateDynamicText("Dynamic.On");
        }
        else
        {
            myAudioMusic.volume = 0;
            textMusicBtn.text = LocalizationManager.instace.TranslateDynamicText("Dynamic.Off");
        }
    }

    public void PlayUseBoostSfx()
    {
        // PlayOneShot lets clips overlap on the single effects source without cutting each other
        // off.
        myAudioSfx.PlayOneShot(useBoosterSfx);
    }

    public void PlayClickSfx()
    {
        myAudioSfx.PlayOneShot(simpleClickSfx);
    }

    public void PlayOtherClickSfx()
    {
        myAudioSfx.PlayOneShot(simpleOtherClickSfx);
    }

    public void PlayNoCashSfx()
    {
        myAudioSfx.PlayOneShot(noCashSfx);
    }

    public void PlayAddToInventorySfx()
    {
        myAudioSfx.PlayOneShot(addToInvSfx);
    }

    public void PlayxChangeSfx()
    {
        myAudioSfx.PlayOneShot(xChangeSfx);
    }

    public void SwitchPlanetSfx()
    {
        myAudioSfx.PlayOneShot(switchSfx);
    }

    public void TurnSounds()
    {
        // Writes the flipped value first so it persists, then applies the volume and the
        // translated label.
        if(PlayerPrefs.GetInt("SFX") == 0)
        {
            PlayerPrefs.SetInt("SFX", 1);
            myAudioSfx.volume = 0;
            textSoundsBtn.text = LocalizationManager.instace.TranslateDynamicText("Dynamic.Off");
        }
        else
        {
            PlayerPrefs.SetInt("SFX", 0);
            myAudioSfx.volume = 1;
            textSoundsBtn.text = LocalizationManager.instace.TranslateDynamicText("Dynamic.On");
        }
    }

    public void TurnMusic()
    {
        if (PlayerPrefs.GetInt("MSC") == 0)
        {
            PlayerPrefs.SetInt("MSC", 1);
            myAudioMusic.volume = 0;
            textMusicBtn.text = LocalizationManager.instace.TranslateDynamicText("Dynamic.Off");
        }
        else
        {
            PlayerPrefs.SetInt("MSC", 0);
            myAudioMusic.volume = 0.4f;
            textMusicBtn.text = LocalizationManager.instace.TranslateDynamicText("Dynamic.On");
        }
    }
}
