/*
 * Shows a popup cloud listing up to four missing item types, each slot using the item's warehouse
 * sprite. Awake caches the slots Item1 to Item4 and their inner image children by name, and
 * DisplayItems fills them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MissingItemsScript : MonoBehaviour {
	
	private Mapper mapper;
	private Transform[] items;
	private Image[] itemsImg;
	private Sequence sequence;
	private Animator cloud;
    public SFX soundCloudPopup;

	void Awake () {
		mapper = Camera.main.GetComponent<Mapper>();
		items = new Transform[4];
		itemsImg = new Image[4];
		cloud = transform.GetComponentInParent<Animator>();
		items[0] = transform.FindChild("Item1");
		items[1] = transform.FindChild("Item2");
		items[2] = transform.FindChild("Item3");
		items[3] = transform.FindChild("Item4");
		itemsImg[0] = items[0].FindChild("image").GetComponent<UnityEngine.UI.Image>();
		itemsImg[1] = items[1].FindChild("image").GetComponent<UnityEngine.UI.Image>();
		itemsImg[2] = items[2].FindChild("image").GetComponent<UnityEngine.UI.Image>();
		itemsImg[3] = items[3].FindChild("image").GetComponent<UnityEngine.UI.Image>();
	}

	/// <summary>
	/// Takes at most four entries, since a fifth would index past the four-slot arrays; only the
	/// keys are used, in dictionary order.
	/// </summary>
	public void DisplayItems(Dictionary<ItemType, int> missingItems) {
		cloud.Play("popup");
        SoundManager.Play(soundCloudPopup, Vector3.zero);
		int i = 0;
		foreach(KeyValuePair<ItemType, int> entry in missingItems) {
			items[i].gameObject.SetActive (true);
			// Each key needs a prefab mapped in Mapper with a warehouseImg child carrying a
			// SpriteRenderer.
			items[i].GetComponent<Image>().sprite = mapper.GetPrefabByItemType(entry.Key).transform.FindChild("warehouseImg").GetComponent<SpriteRenderer>().sprite;
			itemsImg[i].sprite = items[i].GetComponent<Image>().sprite;
			i++;
		}
		// Hiding no-used items
		for(int j = i; j < 4; j++) {
			items[j].gameObject.SetActive(false);
		}
	}
}
