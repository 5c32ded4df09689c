using System.Collections.Generic;
using Steamworks;
using UnityEngine;

/// <summary>
/// A walking enemy. It sleeps until a player comes within wakeDist, then chases the nearest player
/// it sees within seeDist, and dies when its breakable breaks. The host decides and sends its
/// state; the other players follow the state they get.
/// </summary>
public class newAiScript : MonoBehaviour
{
	[System.Serializable]
	public class soundClass
	{
		public AudioClip[] clips;
	}

	public tosaveitemscript tosave;
	public breakablescript breakable;
	public AudioSource source;
	// By sound type: 0 waking, 1 first sight, 2 death.
	public List<soundClass> sounds = new List<soundClass>();
	public float wakeDist = 10f;
	public float seeDist = 30f;
	public float speed = 3f;
	public float climbSpeed = 2f;

	public bool died;
	public bool sleeping = true;
	public bool first = true;
	public bool isSeeing;
	public bool isChasing;
	public Transform target;
	public Vector3d targetPos;
	public bool hasTargetPos;
	// Set by a ladder the AI touches; while above 0 it climbs.
	public float ladderV;

	bool sentSleeping;
	bool sentSeeing;
	bool sentChasing;
	Transform sentTarget;

	void Awake()
	{
		tosave = GetComponent<tosaveitemscript>();
	}

	void Update()
	{
		if (died)
		{
			return;
		}
		if (breakable.broken)
		{
			Die(true);
			return;
		}
		if (syncScript.IsHostOrSingle())
		{
			Think();
		}
		Move();
		ladderV = Mathf.MoveTowards(ladderV, 0f, Time.deltaTime * 10f);
	}

	void Think()
	{
		float dist;
		Transform nearest = NearestPlayer(out dist);
		if (sleeping && dist < wakeDist)
		{
			sleeping = false;
			SoundSound(0, Random.Range(0, sounds[0].clips.Length), Random.Range(0.9f, 1.1f), true);
		}
		isSeeing = !sleeping && dist < seeDist;
		if (isSeeing && first)
		{
			first = false;
			SoundSound(1, Random.Range(0, sounds[1].clips.Length), Random.Range(0.9f, 1.1f), true);
		}
		isChasing = isSeeing;
		target = isChasing ? nearest : null;
		SyncState(false);
	}

	Transform NearestPlayer(out float _dist)
	{
		Transform nearest = mainscript.s.player.transform;
		_dist = (nearest.position - transform.position).magnitude;
		foreach (syncScript.playerSyncClass p in syncScript.s.players.Values)
		{
			if (p.player == null)
			{
				continue;
			}
			float d = (p.player.transform.position - transform.position).magnitude;
			if (d < _dist)
			{
				_dist = d;
				nearest = p.player.transform;
			}
		}
		return nearest;
	}

	void Move()
	{
		if (!isChasing || (target == null && !hasTargetPos))
		{
			return;
		}
		if (ladderV > 0f)
		{
			transform.position += Vector3.up * climbSpeed * Time.deltaTime;
		}
		Vector3 to = (target != null ? target.position : mainscript.UnityPosFromGlobal(targetPos)) - transform.position;
		to.y = 0f;
		if (to.sqrMagnitude < 1f)
		{
			return;
		}
		transform.rotation = Quaternion.LookRotation(to);
		transform.position += to.normalized * speed * Time.deltaTime;
	}

	/// <summary>
	/// Stops it for good and lays it down; _sound plays its death sound (not when loaded dead).
	/// </summary>
	public void Die(bool _sound)
	{
		died = true;
		isSeeing = false;
		isChasing = false;
		target = null;
		transform.rotation = Quaternion.Euler(-90f, transform.eulerAngles.y, 0f);
		if (_sound)
		{
			SoundSound(2, Random.Range(0, sounds[2].clips.Length), Random.Range(0.9f, 1.1f), false);
		}
	}

	public void SoundSound(int _soundType, int _index, float _pitch, bool _send)
	{
		source.pitch = _pitch;
		source.PlayOneShot(sounds[_soundType].clips[_index]);
		if (_send && syncScript.IsHost())
		{
			syncScript.s.SendAISound(tosave.idInSave, _soundType, _index, _pitch);
		}
	}

	/// <summary>
	/// The host sends the state when it changed, or always with _force. A chased player is sent by
	/// its Steam id.
	/// </summary>
	public void SyncState(bool _force)
	{
		if (!syncScript.IsHost())
		{
			return;
		}
		if (!_force && sleeping == sentSleeping && isSeeing == sentSeeing && isChasing == sentChasing && target == sentTarget)
		{
			return;
		}
		sentSleeping = sleeping;
		sentSeeing = isSeeing;
		sentChasing = isChasing;
		sentTarget = target;
		ulong steamID;
		if (target != null && target == mainscript.s.player.transform)
		{
			syncScript.s.SendAIState(tosave.idInSave, sleeping, isSeeing, isChasing, (ulong)syncScript.OwnID());
		}
		else if (target != null && syncScript.s.GetSteamIDByPlayer(target.GetComponent<mpplayerscript>(), out steamID))
		{
			syncScript.s.SendAIState(tosave.idInSave, sleeping, isSeeing, isChasing, steamID);
		}
		else if (target != null)
		{
			syncScript.s.SendAIState(tosave.idInSave, sleeping, isSeeing, isChasing, mainscript.GlobalFromUnityPos(target.position));
		}
		else
		{
			syncScript.s.SendAIState(tosave.idInSave, sleeping, isSeeing, isChasing);
		}
	}

	public void UpdState(bool _sleeping, bool _isSeeing, bool _isChasing)
	{
		sleeping = _sleeping;
		isSeeing = _isSeeing;
		isChasing = _isChasing;
		target = null;
		hasTargetPos = false;
	}

	public void UpdState(bool _sleeping, bool _isSeeing, bool _isChasing, Vector3d _targetPos)
	{
		UpdState(_sleeping, _isSeeing, _isChasing);
		targetPos = _targetPos;
		hasTargetPos = true;
	}

	public void UpdState(bool _sleeping, bool _isSeeing, bool _isChasing, CSteamID _steamID)
	{
		UpdState(_sleeping, _isSeeing, _isChasing);
		if (_steamID == syncScript.OwnID())
		{
			target = mainscript.s.player.transform;
			return;
		}
		syncScript.playerSyncClass p = syncScript.s.GetPlayerBySteamID(_steamID);
		if (p != null && p.player != null)
		{
			target = p.player.transform;
		}
	}
}
