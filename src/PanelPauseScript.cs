/*
 * The pause panel shows the current level number. On cancel it plays a click, hides the panel,
 * resumes the game through the mapper's gameManager and fades the screen out.
 */
using TMPro;
using UnityEngine;

public class PanelPauseScript : MonoBehaviour
{
    public Mapper mapper;
    public Animator panelAnim;
    public UnityEngine.UI.Button soundButton;
    public UnityEngine.UI.Button musicButton;
    private bool soundState;
    private bool musicState;
    public Transform hiddenPos;
    public TextMeshProUGUI currentLevel;

    public SFX clickNormal;
    public SFX clickClose;

    private void Awake()
    {
        // The label is read once in Awake, so it shows the level number from when the panel is
        // created.
        currentLevel.text = "Level " + GlobalScript.Instance.levelNumber;
    }

    public void Cancel()
    {
        SoundManager.Play(clickNormal, Vector3.zero);
        panelAnim.Play("hide");
        mapper.gameManager.Resume();
        Fade.FadeOut();
    }

    /// <summary>
    /// The mute buttons of the pause panel: SoundManager keeps the state for the next launch.
    /// </summary>
    public void ToggleMuteSound()
    {
        soundState = SoundManager.ToggleMuteSound();
    }

    public void ToggleMuteMusic()
    {
        musicState = SoundManager.ToggleMuteMusic();
    }
}
