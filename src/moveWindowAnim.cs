/*
 * Drives keyframed poses from one 0 to 1 value. Each anim moves objects between point transforms,
 * and each onlyRot turns objects from a default rotation by a scaled angle; Upd gives the same
 * value to all of them.
 */
using UnityEngine;

public class moveWindowAnim : MonoBehaviour
{
	[System.Serializable]
	public class anim
	{
		public Transform[] objs;

		public Transform[] points;

		public float[] time;

		private int i1;

		private int i2;

		/// <summary>
		/// i1 becomes the last key at or below _f, and i2 the lowest key above index 0 at or above
		/// it. With keys {0,0.5,1} and _f 0.25 this gives i1 0, i2 1 and a blend of 0.5.
		/// </summary>
		public void Upd(float _f)
		{
			_f = Mathf.Clamp(_f, 0f, 1f);
			for (int i = 0; i < time.Length; i++)
			{
				if (_f >= time[i])
				{
					i1 = i;
				}
			}
			for (int i = time.Length - 1; i > 0; i--)
			{
				if (_f <= time[i])
				{
					i2 = i;
				}
			}
			_f = Mathf.InverseLerp(time[i1], time[i2], _f);
			for (int j = 0; j < objs.Length; j++)
			{
				objs[j].position = Vector3.Lerp(points[i1].position, points[i2].position, _f);
				objs[j].rotation = Quaternion.Lerp(points[i1].rotation, points[i2].rotation, _f);
			}
		}
	}

	[System.Serializable]
	public class onlyRot
	{
		public Transform[] objs;

		public Transform[] def;

		public bool[] x;

		public bool[] y;

		public bool[] z;

		public float[] angle;

		public float[] time;

		private int i1;

		private int i2;

		/// <summary>
		/// i1 uses a strict comparison, so at exactly a key value the blend starts from the key
		/// before. Rotation is reset to def on each call, so the angles do not add up across calls.
		/// </summary>
		public void Upd(float _f)
		{
			_f = Mathf.Clamp(_f, 0f, 1f);
			for (int i = 0; i < time.Length; i++)
			{
				if (_f > time[i])
				{
					i1 = i;
				}
			}
			for (int i = time.Length - 1; i > 0; i--)
			{
				if (_f <= time[i])
				{
					i2 = i;
				}
			}
			_f = Mathf.InverseLerp(time[i1], time[i2], _f);
			for (int j = 0; j < objs.Length; j++)
			{
				objs[j].rotation = def[j].rotation;
				if (x[j])
				{
					objs[j].Rotate(objs[j].right, _f * angle[j], Space.World);
				}
				if (y[j])
				{
					objs[j].Rotate(objs[j].up, _f * angle[j], Space.World);
				}
				if (z[j])
				{
					objs[j].Rotate(objs[j].forward, _f * angle[j], Space.World);
				}
			}
		}
	}

	public anim[] Anim;

	public onlyRot[] Rots;

	public float value;

	public bool moveEditor;

	public void Upd(float _f)
	{
		value = _f;
		for (int i = 0; i < Anim.Length; i++)
		{
			Anim[i].Upd(value);
		}
		for (int j = 0; j < Rots.Length; j++)
		{
			Rots[j].Upd(value);
		}
	}

	/// <summary>
	/// moveEditor works as an inspector toggle: setting it applies value once, then it clears
	/// itself.
	/// </summary>
	private void OnValidate()
	{
		if (moveEditor)
		{
			moveEditor = false;
			Upd(value);
		}
	}
}
