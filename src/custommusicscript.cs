using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The custom radio station: plays the player's own songs from the custom radio folder
/// (settingsscript.S.SCustomRadioPath).
/// </summary>
public class custommusicscript : MonoBehaviour
{
	public List<string> formats = new List<string> { ".ogg", ".wav", ".mp3" };
	public List<AudioType> audioTypes = new List<AudioType> { AudioType.OGGVORBIS, AudioType.WAV, AudioType.MPEG };
	private bool loading;

	// Loads a random song of the folder for the custom stations; one load at a time.
	public void LoadRandomSong()
	{
		if (loading)
		{
			return;
		}
		List<string> files = new List<string>();
		foreach (string file in Directory.GetFiles(settingsscript.s.S.SCustomRadioPath))
		{
			if (formats.Contains(Path.GetExtension(file).ToLowerInvariant()))
			{
				files.Add(file);
			}
		}
		string path = files[Random.Range(0, files.Count)];
		loading = true;
		StartCoroutine(LoadSong(path));
	}

	private IEnumerator LoadSong(string _path)
	{
		using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip("file://" + _path, audioTypes[formats.IndexOf(Path.GetExtension(_path).ToLowerInvariant())]))
		{
			yield return www.SendWebRequest();
			loading = false;
			if (www.result != UnityWebRequest.Result.Success)
			{
				Debug.Log("CLOG can't load custom song: " + _path + " " + www.error);
				yield break;
			}
			AudioClip clip = DownloadHandlerAudioClip.GetContent(www);
			clip.name = Path.GetFileNameWithoutExtension(_path);
			Play(clip, mainscript.s.radioChs);
			Play(clip, mainscript.s.radioChsAM);
		}
	}

	// Starts the clip on the custom stations of the list, as SelectRandomMusic does for the others.
	private void Play(AudioClip _clip, List<mainscript.radioCH> _channels)
	{
		foreach (mainscript.radioCH ch in _channels)
		{
			if (ch.custom)
			{
				ch.Bmusic = true;
				ch.currentClip = _clip;
				ch.currentVolume = 1f;
				ch.cTime = 0f;
				ch.startTime = Time.time;
				ch.cMaxTime = _clip.length;
			}
		}
	}
}
