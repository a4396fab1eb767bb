/*
 * Checks the server for a newer app version on Awake. When one is reported, it writes the version
 * into VersionCode, appends each note to versionNote and reveals the panel by scaling it up.
 * UpdateVersion opens the store page and then hides the panel through Cancel.
 */
using System.Threading;
using UnityEngine;
using BestHTTP;
using System;
using TMPro;
public class UpdateHandler : MonoBehaviour {
    [SerializeField]
    private TextMeshProUGUI VersionCode;
    [SerializeField]
    private TextMeshProUGUI versionNote;

    private void Awake()
    {
        string os;
        string version = Application.version;    
        os = "android";
        if (os != null)
        {
            //call UpdateVersionAPI for nwe version
            string t = string.Empty;
            // Two random seven-digit numbers are joined into t, so every check uses a different
            // URL.
            t += UnityEngine.Random.Range(1000000, 8000000).ToString();
            t += UnityEngine.Random.Range(1000000, 8000000).ToString();
            string surl = "https://www.game-api.example" + "/index.php?menu=update&OS=" + os + "&&v=" + version + "&t=" + t;
            // Past eight seconds the request gives up, and the callback's null check then skips
            // the panel.
            HTTPRequest detailRequest = new HTTPRequest(new Uri(surl), onRequestUpdateLoadFinished) { Timeout = TimeSpan.FromSeconds(8) };
            detailRequest.Send();
        }
    }
    private void onRequestUpdateLoadFinished(HTTPRequest originalRequest, HTTPResponse res)
    {
        if ((res != null) && (res.DataAsText != string.Empty))
        {
            JSONObject json = new JSONObject(res.DataAsText);
            string newVersionState = json["new_version"]?.ToString();
            newVersionState = newVersionState?.Replace("\"", string.Empty);
            // Anything other than "false" counts as a new version; a missing field, as in an error
            // page, counts as none.
            if (newVersionState != null && newVersionState != "false")
            {
                VersionCode.text = "version " + newVersionState + " note";
                JSONObject objmsg = json["note"];
                if (objmsg != null && objmsg.Count > 0)
                {

                    for (int i = 0; i < objmsg.Count; i++)
                    {
                        // ToString keeps the JSON quotes around each note, so they are stripped
                        // before the note is added.
                        string note = objmsg[i].ToString();
                        note = note.Replace("\"", string.Empty);
                        // Notes are appended to the label's existing text, so whatever it already
                        // held comes first.
                        versionNote.text += note+"\n";
                    }
                }
                transform.localScale = Vector3.one;
            }
           

        }
    }
    public void UpdateVersion()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
        Cancel();


    }

    public void Cancel()
    {
        transform.localScale = Vector3.zero;
    }
}
