using UnityEngine;

/// <summary>
/// A rabbit. Sized at random on its first start, it runs from the player it hears or sees and
/// dies when its shootHealth is used up.
/// </summary>
public class nyulscript : MonoBehaviour
{
	[System.Serializable]
	public class sensesClass
	{
		public bool alive = true;
		public bool hasEars = true;
		public bool hasEyes = true;
		public float hearDist = 15f;
		public float seeDist = 30f;

		public void LooseEars()
		{
			hasEars = false;
		}

		public void LooseEyes()
		{
			hasEyes = false;
		}

		public bool Senses(float _dist)
		{
			return alive && ((hasEars && _dist < hearDist) || (hasEyes && _dist < seeDist));
		}
	}

	[System.Serializable]
	public class aiClass
	{
		public float speed = 6f;
		public bool dying;

		public void StartDie()
		{
			dying = true;
		}
	}

	public aiClass AI = new aiClass();
	public sensesClass senses = new sensesClass();
	public breakablescript breakable;
	public float size = 1f;
	public float minSize = 0.8f;
	public float maxSize = 1.2f;
	public float healthPerSize = 10f;
	// Set once the size is given, so a loaded rabbit keeps its saved size.
	public bool started;

	void Start()
	{
		if (!started)
		{
			SetBasedOnSize(Random.Range(minSize, maxSize));
			SetHealth(healthPerSize * size);
		}
	}

	public void SetBasedOnSize(float _size)
	{
		started = true;
		size = _size;
		transform.localScale = Vector3.one * _size;
	}

	public void SetHealth(float _hp)
	{
		breakable.shootHealth = _hp;
	}

	void Update()
	{
		if (!senses.alive) return;
		if (AI.dying || breakable.shootHealth <= 0f)
		{
			AI.StartDie();
			senses.alive = false;
			// Lies down on its side.
			transform.rotation = Quaternion.Euler(0f, transform.eulerAngles.y, 90f);
			return;
		}
		if (!syncScript.IsHostOrSingle()) return;
		Vector3 away = transform.position - mainscript.s.player.transform.position;
		if (senses.Senses(away.magnitude))
		{
			away.y = 0f;
			transform.rotation = Quaternion.LookRotation(away);
			transform.position += away.normalized * AI.speed * Time.deltaTime;
		}
	}
}
