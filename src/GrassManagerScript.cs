/*
 * Plants grass where the player taps, paying one unit of water each time, and answers animals' and
 * birds' queries about those patches. Each planted patch is a pooled object parented to this
 * transform, so the child list is the set of grass that the lookup methods scan. Birds claim a
 * patch through its targetedByBird flag, so GetRandomGrass does not hand the same patch out twice
 * while the flag stays set.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class GrassManagerScript : MonoBehaviour {

	private Mapper mapper;
	public GameObject grassPrefab;
	public Transform cloud;
	private ArrayList GrassList;
	private AnimalsManager animalsManager;
	public SFX soundNewGrass;
	public SFX errorSound;
	
	void Awake () {
		mapper = Camera.main.GetComponent<Mapper>();
		animalsManager = mapper.animalsManager;
	}

	void Start () {
		// Pre-creates one grass instance under the shared pool transform for later reuse.
		ObjectPool.Instance.AddToPool(grassPrefab, 1,mapper.pool);
	}
	
	public void initGrass(Vector3 mousePosition) {
		
		Vector3 mouseWorldPos = Camera.main.ScreenToWorldPoint(mousePosition);
		mouseWorldPos.z = 0;
		
		// Water is checked and spent first; on failure nothing is spawned, and instead the error
		// sound plays and the waterwell and cloud react.
		if(!mapper.waterwellScript.ConsumeWater(1)) {
				SoundManager.Play (errorSound, Vector3.zero);
				mapper.waterwellScript.NoticeMeSenpai();
				cloud.GetComponent<Animator>().Play("popup");
				return;
		}
		
		GameObject newGrass = ObjectPool.Instance.PopFromPool(grassPrefab, false, true, transform);
		newGrass.transform.localScale = grassPrefab.transform.localScale;
		mouseWorldPos.z = (float) 0.0;
		newGrass.transform.position = mouseWorldPos;
		Vector3 pos = newGrass.transform.position;
		
		pos.z = 0;
		newGrass.transform.position = pos;
		
		newGrass.GetComponent<GrassScript>().StartInitAnimation();
		GenPart.Generate(mouseWorldPos, ParticleType.WATERJET);
		SoundManager.Play (soundNewGrass, Vector3.zero);
		
		// The new patch is passed to the animals manager so closest-grass choices can be
		// recalculated.
		animalsManager.RecalculateClosestGrass(newGrass.GetComponent<GrassScript>());
		Tutorial.Instance.ActionDone(ActionType.PLENTGRASS);

		// A new coroutine is started on every planting.
		StartCoroutine(IvokeTuto());

	}
	
	public Transform GetClosestGrass(Vector3 position, bool getSmallPart = true) {
		// Only patches closer than 99999 units can be picked; inactive ones and those with all
		// parts targeted are skipped.
		float closestDistance = 99999;
		Transform closestGrass = null;
		foreach(Transform child in transform) {
			if(child.gameObject.activeInHierarchy && child.GetComponent<GrassScript>() && !child.GetComponent<GrassScript>().allPartsTargeted) {
				float currentDistance = Vector2.Distance(position, child.position);
				if(currentDistance < closestDistance && child.gameObject.activeInHierarchy) {
					closestGrass = child;
					closestDistance = currentDistance;
				}
			}
		}
		
		if(!closestGrass) {
			return null;
		}
		
		// With getSmallPart false the whole patch is returned; otherwise the patch's own
		// GetClosestGrass picks its nearest part.
		if(!getSmallPart) {
			return closestGrass;
		}
		
		Transform grass = closestGrass.GetComponent<GrassScript>().GetClosestGrass(position);
		
		return closestGrass.GetComponent<GrassScript>().GetClosestGrass(position);
	}

	public Transform GetRandomGrass() {
		List<Transform> listTransform = GetUntargetedGrassesByBirds();
		if(listTransform.Count == 0) {
			return null;
		}
		int index = UnityEngine.Random.Range(0,listTransform.Count);
		Transform grass = listTransform[index];
		// Marks the patch so later calls leave it out while the flag stays set.
		grass.GetComponent<GrassScript>().targetedByBird = true;
		return grass;
	}

	public List<Transform> GetUntargetedGrassesByBirds() {
		List<Transform> untargetedGrass = new List<Transform>();
		foreach (Transform trans in transform) {
			if(!trans.GetComponent<GrassScript>().targetedByBird
			&& trans.GetComponent<GrassScript>().activeChilds > 1) {
				untargetedGrass.Add(trans);
			}
		}
		return (untargetedGrass);
	}

	/// <summary>
	/// Below tutorial level 10, this loops every frame for the component's lifetime, reporting the
	/// planting action whenever any grass exists; at 10 and above it ends after one frame.
	/// </summary>
	IEnumerator IvokeTuto() {
        if (Tutorial.Instance.TutoLevel < 10) {
		    while (true) {
		    	yield return null;
		    	if (transform.childCount > 0) {
		    	   Tutorial.Instance.ActionDone(ActionType.PLENTGRASS);
		    	}
		    }
        }
		yield return null;
	}
}
