/*
 * Shows pages 1 to NumPages, each the localized HELP_ plus the page number, in the second Text
 * child; Next from page 4 makes page 5 and closes instead.
 */
using UnityEngine.UI;

public class WHelp : WBase
{
	const int NumPages = 4;
	private int page = 1;

	protected override void Init()
	{
		labels = new string[] { "HELP_TITLE", "", "NEXT", "CLOSE" };
		base.Init();
		ShowPage();
	}

	/// <summary>
	/// -1 opens the first page.
	/// </summary>
	public void Run(int _page) { page = _page < 1 ? 1 : _page; }

	public void Next()
	{
		if(++page > NumPages)
			Close();
		else
			ShowPage();
	}

	void ShowPage()
	{
		GetComponentsInChildren<Text>()[1].text = Loc.GetString("HELP_" + page);
	}
}
