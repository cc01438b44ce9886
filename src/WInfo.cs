/*
 * Init copies the stored Text into the first Text child; setting Text afterwards changes nothing
 * shown.
 */
using UnityEngine.UI;

public class WInfo : WBase
{
	private string message;
	public string Text { set { message = value; } }

	protected override void Init()
	{
		labels = new string[] { "", "OK" };
		base.Init();
		GetComponentsInChildren<Text>()[0].text = message;
	}
}
