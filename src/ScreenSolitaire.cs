using UnityEngine;

/// <summary>
/// Defines no behaviour of its own beyond ScreenBase but the way back to the main menu.
/// </summary>
public class ScreenSolitaire : ScreenBase
{
	protected override void Close()
	{
		OpenScene("ScreenMain", true);
	}
}
