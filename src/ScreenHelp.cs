/*
 * Shows level icons in a ten-page grid of twelve under the help title, without locks or ticks, and
 * scrolls between pages with the arrow buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Has the same paging layout as the free screen; Start builds the first page, Shift the others.
/// </summary>
public class ScreenHelp : ScreenBase
{
	[SerializeField] SpriteButtonFrame LevelButton;
	[SerializeField] GameObject ScrollGroup;
	[SerializeField] SpriteButton ButtonLeft;
	[SerializeField] SpriteButton ButtonRight;
	[SerializeField] TextMesh LabelPages;
	[SerializeField] TextMesh LabelTitle;
	private float Offset_X;
	private float Offset_Y;
	private float Shift_X = 2.56f;
	private float Shift_Y = -1.85f;
	private int CurrentPage;
	private Sprite[] LevelIcons;
	private List<List<SpriteButtonFrame>> Pages;
	private int NumPages = 10;
	private int PicsOnPage = 12;
	private float ShiftWidth = 13.66f;

	protected override void Start()
	{
		LabelTitle.text = Loc.GetString("HELP");
		// This uses the same precache key as the free screen before reading Reg.CachedIcons.
		Reg.PreCaching("ScreenFree");
		Offset_X = -1.5f * Shift_X;
		Offset_Y = 1.7f;
		LevelIcons = Reg.CachedIcons;
		Pages = new List<List<SpriteButtonFrame>> { PlacePage(0) };
		base.Start();
		// A zero step only sets the label to "1/10" and hides the left arrow.
		Shift(0);
	}

	protected override void Close()
	{
		OpenScene("ScreenMain", true);
	}

	List<SpriteButtonFrame> PlacePage(int _num)
	{
		List<SpriteButtonFrame> page_buttons = new List<SpriteButtonFrame>();
		for (int i = 0; i < PicsOnPage; i++)
		{
			SpriteButtonFrame newPic;
			if (_num == 0 && i == 0)
			{
				newPic = LevelButton;
			}
			else
			{
				newPic = Instantiate(LevelButton, ScrollGroup.transform);
			}
			// The layout matches the free screen: four columns, three rows, and pages ShiftWidth
			// apart.
			newPic.transform.position = new Vector2(Offset_X + ShiftWidth * _num + i % 4 * Shift_X + ScrollGroup.gameObject.transform.position.x,
				Offset_Y + i / 4 * Shift_Y);
			// The icon index counts across pages, so page 2, slot 0 is icon 24.
			newPic.SetIcon(_num * PicsOnPage + i, LevelIcons[_num * PicsOnPage + i]);
			page_buttons.Add(newPic);
		}
		return page_buttons;
	}

	public void ShiftLeft()
	{
		Shift(-1);
	}
	public void ShiftRight()
	{
		Shift(1);
	}
	public void Shift(int _direction)
	{
		if (_direction != 0)
		{
			CurrentPage += _direction;
			// Steps are ±1, so a new page is needed only on reaching one past the last built page,
			// and its index then matches its list position.
			if (Pages.Count < CurrentPage + 1 && CurrentPage > 0)
			{
				Pages.Add(PlacePage(CurrentPage));
			}
			// Stopping the running tween first lets a quick second press retarget the scroll
			// instead of stacking tweens.
			iTween.Stop(ScrollGroup.gameObject);
			iTween.MoveTo(ScrollGroup.gameObject, iTween.Hash("x", -CurrentPage * ShiftWidth, "time", 0.9f, "easetype", iTween.EaseType.easeInOutBack));
		}
		LabelPages.text = string.Empty + (CurrentPage + 1) + "/" + NumPages;
		ButtonLeft.gameObject.SetActive(CurrentPage == 0 ? false : true);
		// The hidden end arrows keep CurrentPage within range because Shift does not clamp it.
		ButtonRight.gameObject.SetActive(CurrentPage == NumPages - 1 ? false : true);
	}

}
