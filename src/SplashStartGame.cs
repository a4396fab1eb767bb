/*
 * Runs the splash screen. Awake starts the menu music, sets the bar to a quarter full and shows
 * the stored mute states. StartGame reveals the progress bar and the global object and hides the
 * fbbtn object and the start button's image. The sound drawer toggles between its show and hide
 * animations.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SplashStartGame : MonoBehaviour
{
    public GameObject fbbtn;
    [SerializeField]
    private GameObject globalObj;
    [SerializeField]
    private GameObject progressBar;
    [SerializeField]
    private GameObject progressBG;
    [SerializeField]
    private GameObject muteSound;
    [SerializeField]
    private GameObject muteMusic;
    bool soundState;
    bool musicState;
    bool soundSettingsShowen = false;
    public Animator soundAnim;
    public Animator fadeAnim;
    public Image bar;
    public SFX clickNormal;
    public SFX clickNormal2;

    public MFX EnvMusic;
    private void Awake()
    {
        // The bar starts a quarter full while its object is still hidden.
        bar.fillAmount = 0.25f;
        progressBar.SetActive(false);
        SoundManager.PlayMusic(EnvMusic, true);
        muteSound.SetActive(SoundManager.GetMuteSoundValue());
        muteMusic.SetActive(SoundManager.GetMuteMusicValue());

    }
    public void StartGame()
    {

        SoundManager.Play(clickNormal2, Vector3.zero);
        // Disabling the button first keeps a second tap from running the start sequence again.
        GetComponent<Button>().interactable = false;
        bool isReady = true;

        if (isReady)
        {
            progressBG.gameObject.SetActive(true);
            progressBar.gameObject.SetActive(true);
            globalObj.SetActive(true);
            fbbtn.SetActive(false);
            // Only the button's Image is disabled, so this object itself stays active.
            gameObject.GetComponent<Image>().enabled = false;

        }
    }

    public void ToggleSoundSettings()
    {
        SoundManager.Play(clickNormal, Vector3.zero);
        // soundSettingsShowen records whether the drawer is open, so each tap plays the opposite
        // animation.
        if (soundSettingsShowen)
        {

            soundSettingsShowen = false;

            soundAnim.Play("hide");
        }
        else
        {
            soundSettingsShowen = true;

            soundAnim.Play("show");
        }

    }

    /// <summary>
    /// The mute buttons of the drawer: SoundManager keeps the state for the next launch, the mute
    /// image shows it.
    /// </summary>
    public void ToggleMuteSound()
    {
        soundState = SoundManager.ToggleMuteSound();
        muteSound.SetActive(soundState);
    }

    public void ToggleMuteMusic()
    {
        musicState = SoundManager.ToggleMuteMusic();
        muteMusic.SetActive(musicState);
    }
    
}
