using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks a player's name; that player becomes current (a new one starts fresh) and is saved.
/// </summary>
public class WEdit : WBase
{
	[SerializeField] protected InputField Name;
	[SerializeField] protected Button ButtonCancel;

	protected override void Init()
	{
		labels ??= new string[] { "ENTER_NAME", "", "OK", "CANCEL" };
		base.Init();
	}

	public void DisableCancel() { ButtonCancel.gameObject.SetActive(false); }

	public void OK()
	{
		string player = Name.text?.Trim();
		if(string.IsNullOrEmpty(player))
			return;
		Reg.PlayerName = player;
		Reg.GetCurrentPlayerData();
		Reg.SaveGame();
		if(transform.parent != null)
			transform.parent.gameObject.SendMessage("UpdatePlayer");
		Close();
	}
}
