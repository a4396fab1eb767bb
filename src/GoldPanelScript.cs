/*
 * Holds the on-screen gold counter plus references for a transport vehicle and a shopper, each
 * with start and end positions, a speed and its own gold counter; setting Gold stores the value
 * and writes it to goldText.
 */
using UnityEngine;
using DG.Tweening;

public class GoldPanelScript : MonoBehaviour {

	public Mapper mapper;
	public IntToImage goldText;

	public RectTransform vehicule;
	public RectTransform posTA;
	public RectTransform posTB;
	public float TransportSpeed;
	public IntToImage vehiculeGold;

	public RectTransform shopper;
	public RectTransform posSA;
	public RectTransform posSB;
	public IntToImage shopperGold;
	public float shopperSpeed;

	private int _gold;
	public int Gold { 
		get {
			return _gold;
		} 
		set {
			_gold = value;
			goldText.Number = _gold;
		} 
	}

	public void StartAnimationTransport(int goldValue) {
	}

	public void StartAnimationShop(int goldValue) {
	}

	public void AnimationTransportFinished() {
	}

	public void AnimationShopFinished() {
	}
}
