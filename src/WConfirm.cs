/*
 * Its first Text child shows Text, and OK sends OnOK to TargetScene before closing the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class WConfirm : WBase
{
	public string Text;
	public GameObject TargetScene;
	public string OnOK;

	protected override void Init()
	{
		labels = new string[] { "", "OK", "CANCEL" };
		base.Init();
		GetComponentsInChildren<Text>()[0].text = Text;
	}

	public void OK()
	{
		TargetScene.SendMessage(OnOK);
		Close();
	}
}
