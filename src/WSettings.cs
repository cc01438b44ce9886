/*
 * Flips AudioManager's music and sound flags and redraws after each flip: each label reads as the
 * localized name, then ": ", then the localized ON or OFF.
 */
using UnityEngine;
using UnityEngine.UI;

public class WSettings : WBase
{
	[SerializeField] Text Music;
	[SerializeField] Text Sound;

	protected override void Init()
	{
		labels = new string[] { "", "", "OK" };
		base.Init();
		Refresh();
	}

	public void ToggleMusic()
	{
		AudioManager.MusicOn = !AudioManager.MusicOn;
		Refresh();
	}

	public void ToggleSound()
	{
		AudioManager.SoundOn = !AudioManager.SoundOn;
		Refresh();
	}

	void Refresh()
	{
		Music.text = State("MUSIC", AudioManager.MusicOn);
		Sound.text = State("SOUND", AudioManager.SoundOn);
	}

	string State(string _key, bool _on)
	{
		return Loc.GetString(_key) + ": " + Loc.GetString(_on ? "ON" : "OFF");
	}
}
