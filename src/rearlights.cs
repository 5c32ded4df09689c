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
		// The car itself wins over a trailer's towing car, which wins over a car found through an
		// attached part's slot.
		if ((bool)car)
		{
			currentCar = car;
		}
		else if ((bool)utanfuto)
		{
			if ((bool)utanfuto.rear && (bool)utanfuto.rear.currentCar)
			{
				currentCar = utanfuto.rear.currentCar;
			}
		}
		else if ((bool)part && (bool)part.slot && (bool)part.slot.tosaveitem && (bool)part.slot.tosaveitem.car)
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
		// The mod event runs every frame after the lamps are set, so mods can override them.
		mainscript.CallModEvent(this, "RearlightsPostUpdate");
	}

	public void UpdOff()
	{
		GameObject[] rLight = RLight;
		foreach (GameObject gameObject in rLight)
		{
			gameObject.SetActive(value: false);
		}
		Renderer[] rLamp = RLamp;
		foreach (Renderer renderer in rLamp)
		{
			renderer.material = RLampOff;
		}
		GameObject[] fLight = FLight;
		foreach (GameObject gameObject2 in fLight)
		{
			gameObject2.SetActive(value: false);
		}
		Renderer[] fLamp = FLamp;
		foreach (Renderer renderer2 in fLamp)
		{
			renderer2.material = FLampOff;
		}
		Renderer[] hLamp = HLamp;
		foreach (Renderer renderer3 in hLamp)
		{
			renderer3.material = HLampOff;
		}
	}

	public void Upd(carscript c)
	{
		if (c.localIgnition)
		{
			// Turn states 1 and 2 turn the lamp on; the DontOverwrite flags keep other scripts'
			// materials when only this script would switch them off.
			if (c.lightUsable.currentTurnState == 1 || c.lightUsable.currentTurnState == 2)
			{
				Renderer[] hLamp = HLamp;
				foreach (Renderer renderer in hLamp)
				{
					renderer.material = HLampOn;
				}
			}
			else if (!HDontOverwrite)
			{
				Renderer[] hLamp2 = HLamp;
				foreach (Renderer renderer2 in hLamp2)
				{
					renderer2.material = HLampOff;
				}
			}
			if (c.brake > 0.01f)
			{
				GameObject[] fLight = FLight;
				foreach (GameObject gameObject in fLight)
				{
					gameObject.SetActive(value: true);
				}
				Renderer[] fLamp = FLamp;
				foreach (Renderer renderer3 in fLamp)
				{
					renderer3.material = FLampOn;
				}
			}
			else
			{
				GameObject[] fLight2 = FLight;
				foreach (GameObject gameObject2 in fLight2)
				{
					gameObject2.SetActive(value: false);
				}
				if (!FDontOverwrite)
				{
					Renderer[] fLamp2 = FLamp;
					foreach (Renderer renderer4 in fLamp2)
					{
						renderer4.material = FLampOff;
					}
				}
			}
			// A negative ratio means reverse; gears is offset by one, so gear -1 reads index 0.
			if (c.gears[c.gear + 1].ratio < 0f)
			{
				GameObject[] rLight = RLight;
				foreach (GameObject gameObject3 in rLight)
				{
					gameObject3.SetActive(value: true);
				}
				Renderer[] rLamp = RLamp;
				foreach (Renderer renderer5 in rLamp)
				{
					renderer5.material = RLampOn;
				}
			}
			else
			{
				GameObject[] rLight2 = RLight;
				foreach (GameObject gameObject4 in rLight2)
				{
					gameObject4.SetActive(value: false);
				}
				if (!RDontOverwrite)
				{
					Renderer[] rLamp2 = RLamp;
					foreach (Renderer renderer6 in rLamp2)
					{
						renderer6.material = RLampOff;
					}
				}
			}
		}
		else
		{
			GameObject[] rLight3 = RLight;
			foreach (GameObject gameObject5 in rLight3)
			{
				gameObject5.SetActive(value: false);
			}
			Renderer[] rLamp3 = RLamp;
			foreach (Renderer renderer7 in rLamp3)
			{
				renderer7.material = RLampOff;
			}
			GameObject[] fLight3 = FLight;
			foreach (GameObject gameObject6 in fLight3)
			{
				gameObject6.SetActive(value: false);
			}
			Renderer[] fLamp3 = FLamp;
			foreach (Renderer renderer8 in fLamp3)
			{
				renderer8.material = FLampOff;
			}
			Renderer[] hLamp2 = HLamp;
			foreach (Renderer renderer9 in hLamp2)
			{
				renderer9.material = HLampOff;
			}
		}
	}
}
