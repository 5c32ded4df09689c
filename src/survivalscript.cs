/*
 * Simulates the player's health, food, water and waste, and fades their wounds over time. Update
 * drains food and water in survival mode 2, with rates scaled by sleep and temperature. It also
 * applies damage while either one is empty, heals according to how full the player is and how
 * empty the waste stores are, and shrinks wounds. Eat, Drink, Damage and Heal only add to the
 * pending toEat, toDrink, toShit and toHp amounts, which Update releases gradually; the Instant
 * methods apply their change at once. hp is mirrored in the blood tank: UpdHp reads it back before
 * damage is applied, and UpdBlood writes hp into it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class survivalscript : MonoBehaviour
{
	public class wound
	{
		public Transform T;

		public tankcapscript TC;

		public Vector3 startScale;

		public float hp;

		public float starthp;

		public wound()
		{
			// Each wound lasts between 90% and 110% of woundHealTime seconds.
			starthp = mainscript.s.woundHealTime * UnityEngine.Random.Range(0.9f, 1.1f);
			hp = starthp;
		}
	}

	public fpscontroller player;

	public tankscript blood;

	public float hp;

	public float food;

	public float water;

	public float shit;

	public float maxHp;

	public float maxFood;

	public float maxWater;

	public float maxShit;

	public float waterToPissRatio;

	public float foodToShitRatio;

	public float bloodToHpRatio;

	public float milkToHpRatio;

	public float milkToWaterRatio;

	public float milkToFoodRatio;

	public float alcoholHeal;

	public float alcoholConvertToPiss;

	public float carFluidsDamage;

	public float maxHealingSpeed;

	public float healingToiletFullModfiier;

	public float waterDamage;

	public float foodDamage;

	public float defTemp;

	public float coldTemp;

	public float hotTemp;

	public float foodLoss;

	public float coldFoodLossModifier;

	public float hotFoodLossModifier;

	public float waterLoss;

	public float coldWaterLossModifier;

	public float hotWaterLossModifier;

	public float runFoodLossModifier;

	public float runWaterLossModifier;

	public float currentFoodLoss;

	public float currentWaterLoss;

	public float currentHeal;

	public float currentDamage;

	public float sleepModifier;

	public float delaySpeed;

	private float sleep;

	public float temp;

	public bool running;

	public bool foodEmpty;

	public bool waterEmpty;

	public bool started;

	public List<wound> wounds = new List<wound>();

	private float dt;

	private bool waterHurt;

	private bool foodHurt;

	private bool hpHurt;

	private float cdrink;

	private float ceat;

	private float chp;

	private float cshit;

	private float waterToWater;

	public float toEat;

	public float toDrink;

	public float toShit;

	public float toHp;

	private void Start()
	{
		if (!started)
		{
			// Restart sets started, so a Restart that already ran before Start is not repeated.
			Restart();
		}
	}

	public void Restart()
	{
		started = true;
		while (wounds.Count > 0)
		{
			UnityEngine.Object.Destroy(wounds[0].T.gameObject);
			wounds.RemoveAt(0);
		}
		hp = maxHp;
		// A fresh start begins at full hp, 60% water, 75% food and half-full shit.
		water = maxWater * 0.6f;
		food = maxFood * 0.75f;
		shit = maxShit * 0.5f;
		toEat = 0f;
		toDrink = 0f;
		toShit = 0f;
		toHp = 0f;
		UpdBlood();
	}

	private void Update()
	{
		if (Time.timeScale == 0f)
		{
			return;
		}
		// A frame is capped at one second so a long stall cannot drain or heal a large amount at
		// once.
		dt = Mathf.Min(Time.deltaTime, 1f);
		temp = mainscript.s.GetTemp();
		sleep = mainscript.s.sleepModifier;
		if (mainscript.s.sleeping)
		{
			sleep *= sleepModifier;
		}
		if (gamemodesettingsscript.s.S.survival == 2)
		{
			// InverseLerp clamps, so with coldTemp below defTemp below hotTemp only one factor
			// moves off 1. For example, with defTemp 20, coldTemp 0 and temp 10 the cold factor
			// sits halfway between 1 and coldFoodLossModifier.
			currentFoodLoss = foodLoss * sleep * Mathf.Lerp(1f, coldFoodLossModifier, Mathf.InverseLerp(defTemp, coldTemp, temp)) * Mathf.Lerp(1f, hotFoodLossModifier, Mathf.InverseLerp(defTemp, hotTemp, temp));
			currentWaterLoss = waterLoss * sleep * Mathf.Lerp(1f, coldWaterLossModifier, Mathf.InverseLerp(defTemp, coldTemp, temp)) * Mathf.Lerp(1f, hotWaterLossModifier, Mathf.InverseLerp(defTemp, hotTemp, temp));
			food = Mathf.Clamp(food - currentFoodLoss * dt, 0f, maxFood);
			// Digested food becomes shit, and lost water goes to the piss tank through
			// ConvWaterToPiss.
			shit += currentFoodLoss * foodToShitRatio * dt;
			ConvWaterToPiss(currentWaterLoss * dt);
			// The hurt flags make ShowStats fire once each time food or water reaches zero; they
			// are cleared further down once the value is above zero again.
			if (!foodHurt && food <= 0f)
			{
				foodHurt = true;
				player.ShowStats();
			}
			if (!waterHurt && water <= 0f)
			{
				waterHurt = true;
				player.ShowStats();
			}
		}
		else
		{
			food = maxFood;
			water = maxWater;
		}
		// Hysteresis around 25% of maxHp makes ShowHP fire once per drop below the threshold
		// rather than every frame.
		if (hpHurt)
		{
			if (hp > maxHp * 0.25f)
			{
				hpHurt = false;
			}
		}
		else if (hp < maxHp * 0.25f)
		{
			hpHurt = true;
			player.ShowHP();
		}
		currentDamage = 0f;
		if (gamemodesettingsscript.s.S.survival == 2)
		{
			if (water <= 0f)
			{
				currentDamage += waterDamage;
			}
			else
			{
				waterHurt = false;
			}
			if (food <= 0f)
			{
				currentDamage += foodDamage;
			}
			else
			{
				foodHurt = false;
			}
		}
		// The healing rate is the lower of the water and food fractions times a speed that goes
		// from maxHealingSpeed, when shit and the piss tank are both empty, down to
		// maxHealingSpeed times healingToiletFullModfiier as the fuller of the two fills. Example:
		// water half full, food full and both stores empty gives 0.5 times maxHealingSpeed.
		currentHeal = Mathf.Min(Mathf.InverseLerp(0f, maxWater, water), Mathf.InverseLerp(0f, maxFood, food)) * Mathf.Lerp(maxHealingSpeed * healingToiletFullModfiier, maxHealingSpeed, Mathf.Min(Mathf.InverseLerp(maxShit, 0f, shit), Mathf.InverseLerp(player.piss.Tank.F.maxC, 0f, player.piss.Tank.F.GetAmount())));
		DamageInstant(currentDamage * dt * sleep, Vector3.zero);
		HealInstant(currentHeal * dt * sleep);
		shit = Mathf.Clamp(shit, 0f, maxShit);
		for (int i = 0; i < wounds.Count; i++)
		{
			wounds[i].hp -= dt;
			// A wound shrinks from startScale to zero as its hp runs out, and its valve closes
			// from fully open at starthp to shut at a quarter of starthp.
			wounds[i].T.localScale = Vector3.Lerp(wounds[i].startScale, Vector3.zero, Mathf.InverseLerp(wounds[i].starthp, 0f, wounds[i].hp));
			if (wounds[i].TC != null)
			{
				wounds[i].TC.SetValve(Mathf.InverseLerp(wounds[i].starthp * 0.25f, wounds[i].starthp, wounds[i].hp));
			}
			if (wounds[i].hp <= 0f)
			{
				UnityEngine.Object.Destroy(wounds[i].T.gameObject);
				wounds.RemoveAt(i);
				// Steps back so that the wound shifted into slot i is not skipped.
				i--;
			}
		}
		// Pending amounts are released exponentially: each frame moves the fraction deltaTime
		// times delaySpeed, capped at 1, of what remains. For example, delaySpeed 2 at 0.016 s
		// releases 3.2% per frame.
		dt = Mathf.Min(Time.deltaTime * delaySpeed, 1f);
		ceat = toEat * dt;
		toEat -= ceat;
		cdrink = toDrink * dt;
		toDrink -= cdrink;
		cshit = toShit * dt;
		toShit -= cshit;
		chp = toHp * dt;
		toHp -= chp;
		// hp is passed as zero here because the pending hp is applied separately just below.
		EatInstant(ceat, cshit, 0f, cdrink);
		if (chp > 0f)
		{
			// The HP display only appears when the change in this frame is larger than 0.01.
			HealInstant(chp, Mathf.Abs(chp) > 0.01f);
		}
		else if (chp < 0f)
		{
			DamageInstant(-chp, Vector3.zero, Mathf.Abs(chp) > 0.01f);
		}
	}

	public void Drink(float _d)
	{
		toDrink += _d;
	}

	public void Eat(float _eatValue, float _shitValue, float _hpValue, float _waterValue)
	{
		toEat += _eatValue;
		toShit += _shitValue;
		if (_hpValue > 0f)
		{
			Heal(_hpValue);
		}
		else if (_hpValue < 0f)
		{
			Damage(0f - _hpValue, Vector3.zero);
		}
		Drink(_waterValue);
	}

	public void EatInstant(float _eatValue, float _shitValue, float _hpValue, float _waterValue)
	{
		// Food beyond capacity becomes shit: with maxFood 100, food 90 and 15 eaten, food ends at
		// 100 and shit gains 5.
		if (_eatValue <= maxFood - food)
		{
			food += _eatValue;
		}
		else
		{
			_shitValue += _eatValue - (maxFood - food);
			food = maxFood;
		}
		shit = Mathf.Clamp(shit + _shitValue, 0f, maxShit);
		// Only the water that fits is drunk, and the overflow goes straight into the piss tank.
		waterToWater = Mathf.Min(maxWater - water, _waterValue);
		water = Mathf.Clamp(water + waterToWater, 0f, maxWater);
		player.piss.Tank.F.ChangeWithoutMix(_waterValue - waterToWater);
		if (_hpValue > 0f)
		{
			HealInstant(_hpValue);
		}
		else if (_hpValue < 0f)
		{
			DamageInstant(0f - _hpValue, Vector3.zero);
		}
	}

	public void UpdHp(bool show = true)
	{
		// If the blood tank holds less than hp, blood was lost elsewhere, so hp is shown before it
		// follows the tank.
		if (blood.F.GetAmount() < hp & show)
		{
			player.ShowHP();
		}
		hp = blood.F.GetAmount();
	}

	public void UpdBlood()
	{
		// The blood tank is forced to hold exactly one fluid entry so that index 0 is always the
		// blood.
		if (blood.F.fluids.Count != 1)
		{
			blood.F.fluids.Clear();
			blood.F.fluids.Add(new mainscript.fluid());
		}
		blood.F.fluids[0].type = mainscript.fluidenum.blood;
		blood.F.fluids[0].amount = hp;
	}

	public void ConvWaterToPiss(float _amount)
	{
		water = Mathf.Clamp(water - _amount, 0f, maxWater);
		// Water drops by the full amount (clamped at zero), while the piss tank gains that amount
		// times waterToPissRatio.
		player.piss.Tank.F.ChangeOne(_amount * waterToPissRatio, mainscript.fluidenum.water);
	}

	public void Damage(float _d, Vector3 _dir, bool show = false)
	{
		toHp -= _d;
		if (show)
		{
			player.ShowHP();
			DamageDirection(_dir);
		}
	}

	public void DamageInstant(float _d, Vector3 _dir, bool show = false)
	{
		if (show)
		{
			player.ShowHP();
			DamageDirection(_dir);
		}
		// Reading the tank first lets blood lost outside this script count before the new damage
		// is subtracted.
		UpdHp();
		hp = Mathf.Clamp(hp - _d, 0f, maxHp);
		// The death check runs only while the player is alive, so Death is called once.
		if (!player.died && hp <= 0f)
		{
			player.Death();
		}
		if (!player.died)
		{
			UpdBlood();
		}
	}

	public void DamageDirection(Vector3 _dir)
	{
		menuhandler.damageDirectionClass damageDirectionClass = new menuhandler.damageDirectionClass();
		damageDirectionClass.time = Time.time;
		// The hit direction is stored relative to the body's rotation and normalized for the
		// damage indicator.
		damageDirectionClass.ldir = player.BodyRot.InverseTransformDirection(_dir).normalized;
		menuhandler.s.damageDirectionList.Add(damageDirectionClass);
	}

	public void Heal(float _d, bool show = false)
	{
		toHp += _d;
	}

	public void HealInstant(float _d, bool show = false)
	{
		// Dead players cannot be healed, and their blood tank is left untouched.
		if (!player.died)
		{
			if (show)
			{
				player.ShowHP();
			}
			hp = Mathf.Clamp(hp + _d, 0f, maxHp);
			UpdBlood();
		}
	}
}
