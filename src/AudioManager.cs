/*
 * Keeps the music and sound switches in PlayerPrefs, both on by default. It plays looping music
 * from Resources/music and one-shot effects from Resources/sounds through the AudioSource on the
 * same object. Turning music on or off starts or stops Reg.AudioMusic's source at once.
 */
using UnityEngine;

/// <summary>
/// Music and sound effects, on the kept Reg.AudioMusic object beside the AudioSource for music.
/// </summary>
public class AudioManager : MonoBehaviour
{
	public static bool MusicOn
	{
		get { return PlayerPrefs.GetInt("music", 1) == 1; }
		set
		{
			Save("music", value);
			AudioSource source = Reg.AudioMusic.GetComponent<AudioSource>();
			if (value)
				source.Play();
			else
				source.Stop();
		}
	}

	public static bool SoundOn
	{
		get { return PlayerPrefs.GetInt("sound", 1) == 1; }
		set { Save("sound", value); }
	}

	AudioSource Source
	{
		get { return GetComponent<AudioSource>(); }
	}

	static void Save(string _key, bool _on)
	{
		PlayerPrefs.SetInt(_key, _on ? 1 : 0);
		PlayerPrefs.Save();
	}

	public void PlayMusicArray(string[] _tracks)
	{
		// The current track is kept when it is one of _tracks. Otherwise a random one is chosen,
		// since Random.Range's int maximum is exclusive.
		if (Source.clip == null || System.Array.IndexOf(_tracks, Source.clip.name) < 0)
			PlayTrack(_tracks[Random.Range(0, _tracks.Length)]);
	}

	public void PlayTrack(string _name)
	{
		Source.clip = Resources.Load<AudioClip>("music/" + _name);
		Source.loop = true;
		if (MusicOn)
			Source.Play();
	}

	public void VolumeDown(float _seconds)
	{
		Source.volume = 0.3f;
		// CancelInvoke drops any pending VolumeUp, so volume returns _seconds after the latest
		// call.
		CancelInvoke();
		Invoke("VolumeUp", _seconds);
	}

	void VolumeUp()
	{
		Source.volume = 1;
	}

	public void PlaySound(string _name)
	{
		if (SoundOn)
			Source.PlayOneShot(Resources.Load<AudioClip>("sounds/" + _name));
	}
}
