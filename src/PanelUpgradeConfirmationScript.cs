/*
 * Confirmation popup for upgrading an object. For a non-null GameObject, Init shows the popup,
 * caches its UpgradableScript and pauses the game. Confirm levels the object up and Cancel only
 * closes; both hide the panel at hiddenPos with zero scale and resume the game. Confirm depends on
 * an earlier non-null Init.
 */
using UnityEngine;

public class PanelUpgradeConfirmationScript : MonoBehaviour
{
    public Mapper mapper;
    public Transform hiddenPos;

    private UpgradableScript upgradableScript;

    public void Init(GameObject upgradableGameObject)
    {
        if (upgradableGameObject != null)
        {
            base.transform.localPosition = Vector3.zero;
            base.transform.localScale = Vector3.one;
            upgradableScript = upgradableGameObject.GetComponent<UpgradableScript>();
            mapper.gameManager.Pause();
            Fade.FadeIn();
        }
    }

    public void Confirm()
    {
        upgradableScript.LevelUp(true);

        base.transform.localPosition = hiddenPos.localPosition;
        base.transform.localScale = Vector3.zero;
        mapper.gameManager.Resume();
        Fade.FadeOut();
    }

    public void Cancel()
    {
        base.transform.localPosition = hiddenPos.localPosition;
        base.transform.localScale = Vector3.zero;
        mapper.gameManager.Resume();
        Fade.FadeOut();
    }
}
