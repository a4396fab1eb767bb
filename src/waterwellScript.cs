/*
 * Runs a water well on top of the shared upgrade behavior. It hands out stored water on request,
 * offers a paid refill when the well is empty, and animates that refill over time. Fill charges
 * gold and starts FillCoroutine, which drives the bar, bubbles and sounds from a local amount and
 * writes full capacity back to the well data only at the end. SetUp must run first because every
 * method reads waterwellObject. SetUp also subscribes to money changes so the refill price tint
 * follows the player's gold.
 */
using UnityEngine;
using System.Collections;

public class WaterwellScript : UpgradableScript
{
	public UnityEngine.UI.Image barAmount;
	public CraftProgressBar progressBarCraft;
	public Animator progressAnim;

	public Animator fillPrice;
	public IntToImage fillPriceText;

	public ParticleSystem  bubbles;
	public Animator WaterSprite;

	private WaterwellObject waterwellObject;

	new public SFX soundOnClick;
	public SFX soundOnFill;
	bool filling;

	public ParticleSystem endProdParticleSys;

	protected override void UpdateLevelUI()
	{
		// Stats are reloaded for the current level, and the price shown is for the next level.
		waterwellObject.InitByLevel(waterwellObject.Level);
		priceText.Number = waterwellObject.GetPriceByLevel(waterwellObject.Level + 1); 

		// At level 0 the level badge is hidden by scaling its parent to zero.
		if (waterwellObject.Level > 0)
		{
			levelText.Number = waterwellObject.Level;
			levelText.transform.parent.localScale = Vector3.one;
		}
		else
		{
			levelText.transform.parent.localScale = Vector3.zero;
		}

		fillPriceText.Number = waterwellObject.fillPrice;

		if (upgradbleObject.Level >= upgradbleObject.levelMax)
		{
			panel.gameObject.SetActive(false);
		}
		else
		{
			panel.gameObject.SetActive(true);
            UpdatePanelUI(mapper.gameManager.Gold);
		}

		// The level look plays on layer 2, apart from the load and idle states on layer 1.
		WaterSprite.Play("level" + upgradbleObject.Level, 2);
	}

	public bool ConsumeWater(int amount)
	{
		// The call fails with no change when there is too little water; with 3 stored, asking for
		// 5 returns false.
		if (amount > waterwellObject.CurrentCapacity)
			return false;

		waterwellObject.CurrentCapacity -= amount;
		UpdateAmountUI(waterwellObject.CurrentCapacity);
		return true;
	}

	public void Fill()
	{
		// A refill is offered only below one unit and when no refill is running, so repeated taps
		// cannot charge twice.
		if (waterwellObject.CurrentCapacity < 1 && !filling)
		{
			if (!mapper.gameManager.DecreaseGold(waterwellObject.fillPrice))
			{
				// When gold is short, the price shake restarts from the start of the clip and
				// nothing else happens.
				fillPrice.Play("shake",-1,0);
				return;
			}

			SoundManager.Play(soundOnClick, Vector3.zero);
			filling = true;
			fillPrice.Play("hide");
			StartCoroutine("FillCoroutine");
		}
	}

	IEnumerator FillCoroutine()
	{
		float amount = 0.0f;

		bubbles.Play();

		WaterSprite.Play("load", 1);

		float lastFrameTime = Time.time;
		float fillRate = 0.01f;
		// amount grows by elapsed time times maxCapacity / speed, so a full fill takes about speed
		// seconds whatever the frame rate. With maxCapacity 100 and speed 5, each 0.01 s adds 0.2.
		float fillAmount = fillRate * waterwellObject.maxCapacity / waterwellObject.speed;
		float timeing = 0;
		bool soundPlayed = false;

        SoundManager.Play(soundOnFill, Vector3.zero);
        progressBarCraft.Show();

		while (amount < waterwellObject.maxCapacity)
		{
			amount += (Time.time-lastFrameTime) / fillRate * fillAmount;
			lastFrameTime = Time.time;

			UpdateAmountUI(amount);

			// timeing advances 0.01 per loop regardless of elapsed time, so the sound windows
			// count loops, not seconds.
			timeing += fillRate;

			// Extra fill sounds play once at about 1.1, 2.3 (only if speed is above 3) and 3.5 (only
			// if speed is above 4) step-time; soundPlayed keeps each window to one sound.
			if ((1.1f < timeing && 1.3f > timeing) || (waterwellObject.speed > 3.0f && 2.3f < timeing && 2.5f > timeing) || (waterwellObject.speed > 4.0f && 3.5f < timeing && 3.7f > timeing))
			{
				if (!soundPlayed)
					SoundManager.Play(soundOnFill, Vector3.zero);
				soundPlayed = true;
			}
			else
				soundPlayed = false;

			yield return new WaitForSeconds(fillRate);
		}

        progressBarCraft.Hide();

		endProdParticleSys.Play();

		bubbles.Stop();

		WaterSprite.Play("idle", 1);

		// The well data jumps to full only here, after the animation ends.
		waterwellObject.CurrentCapacity = waterwellObject.maxCapacity;
		filling = false;
	}

	public void UpdateAmountUI(float capacity)
	{
		barAmount.fillAmount = capacity/waterwellObject.maxCapacity;
		progressBarCraft.Set(capacity/waterwellObject.maxCapacity);
		progressAnim.SetFloat("ammount", barAmount.fillAmount);

		// The price button reappears once stored water drops below one and no refill is running;
		// during a refill, filling keeps it hidden.
		if (waterwellObject.CurrentCapacity < 1 && !filling)
		{
			fillPrice.Play("show");
		}
	}

	public override void LevelUp(bool confirmed)
	{
		base.LevelUp(confirmed);

		if (!confirmed && upgradeConfirmed)
			return;

		UpdateAmountUI(waterwellObject.CurrentCapacity);

		// Canceling filling on level up
		StopCoroutine("FillCoroutine");
		// This must be cleared here because the coroutine's own reset is skipped when it is
		// stopped, and so must its bar, bubbles and load animation.
		filling = false;
		progressBarCraft.Hide();
		bubbles.Stop();
		WaterSprite.Play("idle", 1);
	}

	public void NoticeMeSenpai()
	{
	}

	public new void SetUp(WaterwellObject waterwellObject)
	{
		this.waterwellObject = waterwellObject;
		base.SetUp(waterwellObject);
		UpdateAmountUI(waterwellObject.CurrentCapacity);
        // Unsubscribing first keeps repeated SetUp calls from adding the handler twice.
        EventManager.OnMoneyChange -= updateFillDisplay;
        EventManager.OnMoneyChange += updateFillDisplay;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Removing the handler stops the static event from calling into a destroyed object.
		EventManager.OnMoneyChange -= updateFillDisplay;
	}

	protected override Sprite GetSpriteByLevel(int level)
	{
		return mapper.GetSpriteByWaterwellLevel(level);
	}

    private void updateFillDisplay(int gold){
        // The refill price gets the disabled tint when gold is below it, and white otherwise.
        if (gold < waterwellObject.fillPrice) {
            fillPriceText.ChangeColor(disabedPanelColor);
            return;
        }

        fillPriceText.ChangeColor(Color.white);


    }

}
