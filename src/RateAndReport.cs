/*
 * Drives the rate prompt and feedback form, shown and hidden by scale. OpenProposation shows the
 * prompt, and Proposation branches to the rating or report view. Enjoy may open the store page,
 * and FeedBack may send the typed review to the server.
 */
using UnityEngine;
using BestHTTP;
using System;
using TMPro;

public class RateAndReport : MonoBehaviour
{
    [SerializeField]
    private Transform proposing;
    [SerializeField]
    private Transform enjoying;
    [SerializeField]
    private Transform reporting;
    [SerializeField]
    private Transform normalButtons;
    [SerializeField]
    private TextMeshProUGUI review;

    [SerializeField]
    int later24HinSeconds = 86400;


    public void OpenProposation()
    {
        // "appRated" holds 1 once the player has chosen to rate. Otherwise it holds the Unix time
        // in seconds when the prompt was last shown, and a missing key starts at 0.
        if (!PlayerPrefs.HasKey("appRated")) PlayerPrefs.SetInt("appRated", 0);
        if (PlayerPrefs.GetInt("appRated") != 1)
        {
            System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            int CurrentTime = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;

            // With the default delay of 86400 s, the prompt reappears at most once a day. A stored
            // 0 makes the first call show it at once.
            if (CurrentTime > PlayerPrefs.GetInt("appRated") + later24HinSeconds)
            {
                proposing.localScale = Vector3.one;
                normalButtons.localScale = Vector3.zero;
                PlayerPrefs.SetInt("appRated", CurrentTime);

            }
        }
    }

    public void Proposation(bool enjoy)
    {
        proposing.localScale = Vector3.zero;
        if (enjoy) enjoying.localScale = Vector3.one;
        else reporting.localScale = Vector3.one;
    }

    /// <summary>
    /// Both choices return to the normal buttons, and only agreeing to rate opens the store.
    /// </summary>
    public void Enjoy(bool willrate)
    {
        enjoying.localScale = Vector3.zero;
        proposing.localScale = Vector3.zero;
        normalButtons.localScale = Vector3.one;
        if (willrate)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
            // Storing 1 stops OpenProposation from showing the prompt again.
            PlayerPrefs.SetInt("appRated", 1);
        }
    }

    public void FeedBack(bool sending)
    {
        reporting.localScale = Vector3.zero;
        normalButtons.localScale = Vector3.one;
        // The review is URL-escaped so spaces and ampersands do not break the query string. An empty
        // input field's text still holds a zero-width space, which does not count as a review.
        if (sending && review.text.Trim('\u200B') != string.Empty)
        {
            string os;
            os = "android";
            string version = Application.version;
            string surl = "https://www.game-api.example" + "/index.php?menu=feedback&OS=" + os + "&&v=" + version + "&&review=" + Uri.EscapeDataString(review.text);
            HTTPRequest detailRequest = new HTTPRequest(new Uri(surl));
            
            detailRequest.Send();
        }
    }
}
