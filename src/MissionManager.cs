using UnityEngine;
using System.Collections.Generic;

public class MissionManager : MonoBehaviour {
	//top managers to trig panels
	public Mapper mapper;
	//list of objectives
	public List<MissionObject> missions = new List<MissionObject>();
	public int bestTime;
	public int goldTime;
	public int silverTime;
	public int bronzeTime;
	public int finishRewards;
	public int goldRewards;
	public int silverRewards;
	public int bronzeRewards;

	private void Awake() {
		mapper = Camera.main.GetComponent<Mapper>();
	}

	//trigged automatically by ITS event manager to check completion of missions
	public void ActionDone(MissionAction missionAction, int type, int quantity) {
		// Only the first mission matching both action and type receives the progress.
		for(int i = 0; i < missions.Count; i++) {
			MissionObject missionObject = missions[i];
			if(missionAction == missionObject.missionAction && type == missionObject.type) {
				// Progress stops once a mission is valid, so only the action that completes the
				// level shows the results; the UI is still updated.
				bool counted = !missionObject.valid;
				if(counted) {
					missionObject.Progress += quantity;
				}
				bool levelCompleted = IsLevelCompleted();
				mapper.timePanelScript.UpdateMissionUI(i, levelCompleted);
				if (levelCompleted && counted) {
					DisplayResults();
				}
				break;
			}
		}
	}

	public void ActionDone(MissionAction missionAction, int quantity) {
		// Type -1 marks actions with no subtype, such as gold changes.
		this.ActionDone(missionAction, -1, quantity);
	}

	public void AddMission(MissionObject missionObject) {
		missions.Add(missionObject);
	}

	private bool IsLevelCompleted() {
		foreach(MissionObject mission in missions) {
			if(!mission.valid) return false;
		}
		return true;
	}

	private void DisplayResults() {
		
		// Finishing reward is the default, replaced by the star reward when a time threshold is
		// met.
		mapper.panelResultsScript.rewardsEarned = finishRewards;
		
		// Lower times are better: for example, with goldTime 60 and silverTime 90, a time of 75
		// gives 2 stars. Slower than bronzeTime fails the level.
		if (mapper.timePanelScript.CurrentTime <= goldTime) {
			mapper.panelResultsScript.starsEarned = 3;
			mapper.panelResultsScript.rewardsEarned = goldRewards;
		} else if (mapper.timePanelScript.CurrentTime <= silverTime) {
			mapper.panelResultsScript.starsEarned = 2;
			mapper.panelResultsScript.rewardsEarned = silverRewards;
		} else if (mapper.timePanelScript.CurrentTime <= bronzeTime) {
			mapper.panelResultsScript.starsEarned = 1;
			mapper.panelResultsScript.rewardsEarned = bronzeRewards;
		} else {
			mapper.panelResultsScript.starsEarned = 0;
			mapper.panelResultsScript.LevelFailed();
		}

		mapper.panelResultsScript.ShowUi();

	}

	// clear mission list to prepare for next level
	public void Reset() {
		missions.Clear();
	}

	// return missions of the type have
	public List<int> GetHaveMissionsType(){
		List<int> typeMissions = new List<int> ();
		foreach (MissionObject mission in missions) {
			if (mission.missionAction == MissionAction.Have){
				typeMissions.Add(mission.type);
			}
		}
		return typeMissions;
	}

}
