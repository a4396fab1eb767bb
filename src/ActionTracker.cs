/*
 * Records actions into a Track once action "b" arrives with obj "bs", and sends the whole log as
 * JSON with the current panel time through GlobalScript on every "b" of the two-string overload
 * and on "b" with "fg" in the counted one.
 */
using ActionObj;
using Newtonsoft.Json;
using UnityEngine;

public class ActionTracker: MonoBehaviour
{
	[SerializeField] private Mapper mapper;
	private bool gameStart = false;
	private bool gameEnd = false;
	private bool stopTrack = false;
	Track tracker = new Track();

	public void TrackActions(string action, string obj)
	{
		// Action "b" is recorded and sent even before recording has started; the Track is never
		// cleared here, so each JSON carries every action so far.
		if (action == "b")
		{
			tracker.Do(mapper.timePanelScript.CurrentTime, action, 1, obj);
			string Json = JsonConvert.SerializeObject(tracker);
			if(obj == "bs")
			{
				gameStart = true;
			}
			GlobalScript.Instance.SendLevelAction(mapper.timePanelScript.CurrentTime, Json);
		}
		else if (gameStart)
		{
			tracker.Do(mapper.timePanelScript.CurrentTime, action, 1, obj);
		}
    }

	public void TrackActions(string action, int nbr, string obj)
	{
		if (gameStart)
		{
			tracker.Do(mapper.timePanelScript.CurrentTime, action, nbr, obj);
			if (action == "b" && obj == "fg")
			{
				string Json = JsonConvert.SerializeObject(tracker);
				//SEND
				GlobalScript.Instance.SendLevelAction(mapper.timePanelScript.CurrentTime, Json);
			}
		}
	}
}
