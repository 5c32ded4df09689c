/*
 * Switches a vehicle's brake, reverse and tail lamp materials and light objects each frame. The
 * car comes from a direct reference, from a trailer's coupled car, or from the car that holds the
 * slot this part is mounted in. With no car, or with the ignition off, everything goes dark. Mods
 * receive an event after every update.
 */
using UnityEngine;

public class rearlights : MonoBehaviour
{
	public Material HLampOn;

	public Material HLampOff;

	public Material FLampOn;

	public Material FLampOff;

	public Material RLampOn;

	public Material RLampOff;

	public Renderer[] FLamp;

	public Renderer[] RLamp;

	public Renderer[] HLamp;

	public GameObject[] RLight;

	public GameObject[] FLight;

	public bool RDontOverwrite;

	public bool HDontOverwrite;

	public bool FDontOverwrite;

	public carscript car;

	public utanfutoscript utanfuto;

	public attachablescript part;

	public carscript currentCar;

	private void Update()
	{
		currentCar = null;
		if (car)
		{
			currentCar = car;
		}
		else if (utanfuto)
		{
			if (utanfuto.rear && utanfuto.rear.currentCar)
			{
				currentCar = utanfuto.rear.currentCar;
			}
		}
		else if (part && part.slot && part.slot.tosaveitem && part.slot.tosaveitem.car)
		{
			currentCar = part.slot.tosaveitem.car;
		}
		if (!currentCar)
		{
			UpdOff();
		}
		else
		{
			Upd(currentCar);
		}
		mainscript.CallModEvent(this, "RearlightsPostUpdate");
	}

	public void UpdOff()
	{
		foreach (GameObject lightObject in RLight)
		{
			lightObject.SetActive(false);
		}
		foreach (Renderer lamp in RLamp)
		{
			lamp.material = RLampOff;
		}
		foreach (GameObject lightObject in FLight)
		{
			lightObject.SetActive(false);
		}
		foreach (Renderer lamp in FLamp)
		{
			lamp.material = FLampOff;
		}
		foreach (Renderer lamp in HLamp)
		{
			lamp.material = HLampOff;
		}
	}

	public void Upd(carscript c)
	{
		if (c.localIgnition)
		{
			// Light switch states 1 and 2 turn the tail lamps on.
			if (c.lightUsable.currentTurnState == 1 || c.lightUsable.currentTurnState == 2)
			{
				foreach (Renderer lamp in HLamp)
				{
					lamp.material = HLampOn;
				}
			}
			else if (!HDontOverwrite)
			{
				// The DontOverwrite flags leave a lamp's current material in place when it would
				// be switched off, while the light objects are still turned off.
				foreach (Renderer lamp in HLamp)
				{
					lamp.material = HLampOff;
				}
			}
			if (c.brake > 0.01f)
			{
				foreach (GameObject lightObject in FLight)
				{
					lightObject.SetActive(true);
				}
				foreach (Renderer lamp in FLamp)
				{
					lamp.material = FLampOn;
				}
			}
			else
			{
				foreach (GameObject lightObject in FLight)
				{
					lightObject.SetActive(false);
				}
				if (!FDontOverwrite)
				{
					foreach (Renderer lamp in FLamp)
					{
						lamp.material = FLampOff;
					}
				}
			}
			// The gear entry is read at index gear + 1; a negative ratio turns on the reversing
			// lights.
			if (c.gears[c.gear + 1].ratio < 0f)
			{
				foreach (GameObject lightObject in RLight)
				{
					lightObject.SetActive(true);
				}
				foreach (Renderer lamp in RLamp)
				{
					lamp.material = RLampOn;
				}
			}
			else
			{
				foreach (GameObject lightObject in RLight)
				{
					lightObject.SetActive(false);
				}
				if (!RDontOverwrite)
				{
					foreach (Renderer lamp in RLamp)
					{
						lamp.material = RLampOff;
					}
				}
			}
		}
		else
		{
			foreach (GameObject lightObject in RLight)
			{
				lightObject.SetActive(false);
			}
			foreach (Renderer lamp in RLamp)
			{
				lamp.material = RLampOff;
			}
			foreach (GameObject lightObject in FLight)
			{
				lightObject.SetActive(false);
			}
			foreach (Renderer lamp in FLamp)
			{
				lamp.material = FLampOff;
			}
			foreach (Renderer lamp in HLamp)
			{
				lamp.material = HLampOff;
			}
		}
	}
}
