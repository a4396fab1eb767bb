/*
 * Counts a TextMeshPro number from its current value to a target over a clamped duration, showing
 * it as a plain integer or as mm:ss, and holds an animator's "agitate" bool on while counting.
 * Callers set the target with SetTarget and then call AnimateValue; ResetValue jumps back to
 * InitialValue.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class SetTextWithAnim : MonoBehaviour {
    [SerializeField]
    private int InitialValue = 0;
    [SerializeField]
    private int targetValue = 0;
    [SerializeField]
    private float pas;
    [SerializeField]
    private float minAnimDuration;
    [SerializeField]
    private float maxAnimDuration;
    [SerializeField]
    public TextMeshProUGUI targetText;
    [SerializeField]
    private bool isTimeFormat = false;

    [SerializeField]
    private Animator anim;

    private int currentValue;

    private void Awake()
    {
        currentValue = InitialValue;
    }

    public void ResetValue()
    {
        currentValue = InitialValue;
        if (isTimeFormat)
        {
            targetText.text = GetTimeTextFromSeconds(InitialValue);
        }
        else
        {
            targetText.text = InitialValue.ToString();
        }
    }

    public void SetTarget(int tvalue)
    {
        targetValue = tvalue;
    }

    public void AnimateValue()
    {
        StopAllCoroutines();
        if (anim != null)
            anim.SetBool("agitate", false);
        StartCoroutine(MoveNumberTo());
    }

    private IEnumerator MoveNumberTo()
    {
        // InitialValue becomes the start of this run, so a later ResetValue returns here rather
        // than to the serialized value.
        InitialValue = currentValue;
        float updateDelai = 0.1f;
        int Diff = Mathf.Abs(currentValue - targetValue);
        // A difference of 50 with pas 5 gives 50 × 0.1 / 5 = 1 second before clamping to the min
        // and max durations.
        float duration = (Diff * updateDelai) / pas;
        duration = Mathf.Max(duration, minAnimDuration);
        duration = Mathf.Min(duration, maxAnimDuration);
        float speed = 0;
        if (anim != null)
            anim.SetBool("agitate", true);
        while(currentValue != targetValue)
        {
            speed = speed + Time.unscaledDeltaTime / duration;
            // Lerp clamps speed at 1, so the loop ends on the target; the int cast truncates the
            // values in between.
            currentValue = (int)Mathf.Lerp(InitialValue, targetValue, speed);
            if (isTimeFormat)
            {
                targetText.text = GetTimeTextFromSeconds(currentValue);
            }
            else
            {
                targetText.text = currentValue.ToString();
            }
            yield return null;
        }
        if (anim != null)
            anim.SetBool("agitate", false);
    }

    private string GetTimeTextFromSeconds(int seconds)
    {
        // 125 becomes "02:05"; 100 minutes or more give three minute digits.
        int minutes = seconds / 60;
        string minute = TimeToString(minutes);
        int Tseconds = seconds % 60;
        string second = TimeToString(Tseconds);

        return (minute + ":" + second);
    }

    private string TimeToString(int time)
    {
        string str = time.ToString();
        if (time < 10)
        {
            str = "0" + str;
        }
        return str;
    }
}
