/*
 * Fills List with Reg.GetPlayers, one name per line, and prefixes the current Reg.PlayerName with
 * "> ".
 */
using UnityEngine;
using UnityEngine.UI;

public class WProfiles : WEdit
{
	[SerializeField] Text List;

	protected override void Init()
	{
		labels = new string[] { "PROFILES", "", "", "OK", "CANCEL" };
		base.Init();
		List.text = string.Join("\n", System.Array.ConvertAll(Reg.GetPlayers(), _name => (_name == Reg.PlayerName ? "> " : "") + _name));
	}
}
