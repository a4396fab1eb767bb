/*
 * Builds the "more games" list. Awake sends a lvl=-1 request with the device identifier, then asks
 * the server for the game list. The list's callback logs failures through HandleTimeout and
 * creates one gameGO entry per game under listContainer. The list button becomes interactable only
 * once at least one game arrives, and the panel opens by itself if any game is flagged new. The
 * panel is shown and hidden by scale, so it stays active either way.
 */
using System;
using BestHTTP;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MoreGamesList : MonoBehaviour
{
    public GameObject gameGO;
    public const string DOMAIN = "https://www.game-api.example";
    public Transform listContainer;
    public Transform moreGamesPanel;
    HTTPRequest requestMoreGames;
    bool newGames = false;
    private void Awake()
    {
        //Call external URL
        HTTPRequest req = new HTTPRequest(new System.Uri("https://www.game-api.example/explor?lvl=" + "-1" + "&mobileUid=" + SystemInfo.deviceUniqueIdentifier));
        req.Send();
        LoadMoreGames();
    }
    public void ShowMoreGames()
    {
        moreGamesPanel.localScale = Vector3.one;
        // Each opening puts the list back at the same local position.
        listContainer.localPosition = new Vector3(175, -100, 0);
    }
    public void HideMoreGames()
    {
        moreGamesPanel.localScale = Vector3.zero;
    }

    private void LoadMoreGames()
    {
        string os = "android";
        string t = string.Empty;
        // t joins two random seven-digit numbers into a fourteen-digit value, so each request URL
        // differs.
        t += UnityEngine.Random.Range(1000000, 8000000).ToString();
        t += UnityEngine.Random.Range(1000000, 8000000).ToString();
        string surl = DOMAIN + "/index.php?menu=moregamesv2&OS=" + os + "&t=" + t;
        requestMoreGames = new HTTPRequest(new Uri(surl), onRequestMoreGamesLoadFinished);
        // Past eight seconds the request ends in a timed-out state, which the callback logs.
        requestMoreGames.Timeout = TimeSpan.FromSeconds(8);
        requestMoreGames.Send();
    }

    private void onRequestMoreGamesLoadFinished(HTTPRequest originalRequest, HTTPResponse res)
    {
        
        HandleTimeout(originalRequest, res);
        // A failed request arrives without a usable response, and this check then adds no entries.
        if ((res != null) && (res.DataAsText != string.Empty))
        {
            JSONObject json = new JSONObject(res.DataAsText);
            JSONObject objmsg = json["games"];

            string iconGamelink;
            string title;
            string achievementLink;
            string iconlink;
            string localIcon;
            float rate = 2f;
            string androidLink = string.Empty;
            if (objmsg != null && objmsg.Count > 0)
            {
                GetComponent<Button>().interactable = true;
                for (int i = 0; i < objmsg.Count; i++)
                {
                    GameObject gameInList = GameObject.Instantiate(gameGO) as GameObject;
                    gameInList.transform.SetParent(listContainer);
                    gameInList.transform.localScale = Vector3.one;

                    // JSONObject.ToString returns JSON text, so string values keep their quotes
                    // and backslash escapes. The Replace calls below strip both.
                    string isNew = objmsg[i]["new"].ToString();
                    title = objmsg[i]["name"].ToString();
                    iconGamelink = objmsg[i]["iconLink"].ToString();
                    achievementLink = objmsg[i]["coverLink"].ToString();
                    localIcon = objmsg[i]["iconLink"].ToString();
                    isNew = isNew.Replace("\"", string.Empty);
                    title = title.Replace("\"", string.Empty);
                    iconGamelink = iconGamelink.Replace("\"", string.Empty).Replace("\\", string.Empty);
                    achievementLink = achievementLink.Replace("\"", string.Empty).Replace("\\", string.Empty);
                    // localIcon ends up equal to the cleaned icon link.
                    localIcon = iconGamelink;
                    string sRate = objmsg[i]["rate"].ToString();
                    sRate = sRate.Replace("\"", string.Empty);
                    // Invariant culture makes "4.5" parse the same on devices whose locale uses a
                    // decimal comma. A value that is not a number throws here.
                    rate = float.Parse(sRate, System.Globalization.CultureInfo.InvariantCulture);
                    androidLink = objmsg[i]["androidLink"].ToString();
                    androidLink = androidLink.Replace("\"", string.Empty).Replace("\\", string.Empty);
                    // newGames turns true once any entry is marked "true" and is not set back to
                    // false.
                    if (!newGames && isNew == "true") newGames = true;

                    gameInList.GetComponent<GameInMore>().SetUpGame(title, iconGamelink, achievementLink, localIcon, rate, androidLink, isNew == "true");
                }
                if (newGames)
                {
                    ShowMoreGames();
                }
            }
        }
    }




    /// <summary>
    /// Only logs the request's end state. It neither retries nor stops the caller, which checks the
    /// response itself.
    /// </summary>
    public void HandleTimeout(HTTPRequest req, HTTPResponse resp)
    {
        switch (req.State)
        {
            // The request finished without any problem.
            case HTTPRequestStates.Finished:
                break;

            // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
            case HTTPRequestStates.Error:
                Debug.LogWarning("Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));
                break;

            // The request aborted, initiated by the user.
            case HTTPRequestStates.Aborted:
                Debug.LogWarning("Request Aborted!");
                break;

            // Ceonnecting to the server is timed out.
            case HTTPRequestStates.ConnectionTimedOut:
                Debug.LogWarning("Connection Timed Out!");
                break;

            // The request didn't finished in the given time.
            case HTTPRequestStates.TimedOut:
                Debug.LogWarning("Processing the request Timed Out!");
                break;
        }
    }
}
