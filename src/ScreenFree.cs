/*
 * Shows a paged grid of levels for free mode, with lock states and completion ticks taken from
 * Reg. Start creates the progress array on first use and builds all ten pages of twelve buttons.
 * It then fades the scene in, jumps straight to the page holding Reg.LevelToLoad and saves. Shift
 * moves the scroll group one page width per step and updates the page label and arrows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScreenFree : ScreenBase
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
		Reg.PreCaching("ScreenFree");
		Reg.IsFree = true;
		// On the first visit every level starts at 0 and an info window opens after half a second.
		if (Reg.FreeLevels == null || Reg.FreeLevels.Length == 0)
		{
			Reg.FreeLevels = new int[Reg.LevelsTotal];
			Invoke("OpenFreeInfo", 0.5f);
		}

		LabelTitle.text = Loc.GetString("CHOOSE_LEVEL");

		Offset_X = -1.5f * Shift_X;
		Offset_Y = 1.7f;
		LevelIcons = Reg.CachedIcons;

		Pages = new List<List<SpriteButtonFrame>>();
		for (int i = 0; i < NumPages; i++)
		{
			Pages.Add(PlacePage(i));
		}
		base.Start();
		// Level 13 gives (13 - 1) / 12 = 1, the second page, while levels 1 to 12 stay on the
		// first page without moving.
		Shift((Reg.LevelToLoad - 1) / PicsOnPage, true);
		// Saving stores the progress values that PlacePage changed from 1 to 2.
		Reg.SaveGame();
	}

	protected override void Close()
	{
        Reg.LevelToLoad = 1;
		OpenScene("ScreenMain", true);
	}

	List<SpriteButtonFrame> PlacePage(int _num)
	{
		List<SpriteButtonFrame> page_buttons = new List<SpriteButtonFrame>();
		for (int i = 0; i < PicsOnPage; i++)
		{
			// lvl is zero-based, so page 1, slot 3 is level index 15.
			int lvl = _num * PicsOnPage + i;
			SpriteButtonFrame newPic;
			// The scene's own button serves as the first slot, and all other slots are copies
			// parented to the scroll group.
			if (_num == 0 && i == 0)
			{
				newPic = LevelButton;
			}
			else
			{
				newPic = Instantiate(LevelButton, ScrollGroup.transform);
			}
			// The grid has four columns Shift_X apart, centred by Offset_X = -3.84, and rows that
			// step down by 1.85 from 1.7; each page sits ShiftWidth further right.
			newPic.transform.position = new Vector2(Offset_X + ShiftWidth * _num + i % 4 * Shift_X + ScrollGroup.gameObject.transform.position.x,
				Offset_Y + i / 4 * Shift_Y);
			// A level is locked once its number, lvl + 1, reaches Reg.LevelMax.
			newPic.SetLock(lvl + 1 >= Reg.LevelMax);
			newPic.SetIcon(lvl, LevelIcons[lvl]);
            newPic.SetTick(Reg.FreeLevels[lvl] > 0, Reg.FreeLevels[lvl] == 1);
			// A value of 1 passes true as the tick's second argument once, and storing 2 makes
			// later builds pass false.
			if (Reg.FreeLevels[lvl] == 1)
				Reg.FreeLevels[lvl] = 2;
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
	public void Shift(int _direction, bool _instant = false)
	{
		if (_direction != 0)
		{
			CurrentPage += _direction;
			// Every page is built in Start, so this branch adds a page only past the tenth.
			if (Pages.Count < CurrentPage + 1 && CurrentPage > 0)
			{
				Pages.Add(PlacePage(CurrentPage));
			}

			if(_instant)
			{
				// The instant jump adds to the current position, so it assumes the group still
				// sits at its start; the tween instead moves to an absolute x.
				ScrollGroup.gameObject.transform.position += new Vector3(-CurrentPage * ShiftWidth, 0, 0);
			}
			else
			{
				iTween.Stop(ScrollGroup.gameObject);
				iTween.MoveTo(ScrollGroup.gameObject, iTween.Hash("x", -CurrentPage * ShiftWidth, "time", 0.9f, "easetype", iTween.EaseType.easeInOutBack));
			}
		}
		LabelPages.text = string.Empty + (CurrentPage + 1) + "/" + NumPages;
		// The arrows hide at either end, which keeps CurrentPage within 0..NumPages-1 because
		// Shift does not clamp it.
		ButtonLeft.gameObject.SetActive(CurrentPage == 0 ? false : true);
		ButtonRight.gameObject.SetActive(CurrentPage == NumPages - 1 ? false : true);
    }

	public void OpenLevel()
	{
        // With no fade-out, this scene stays visible while the mosaic scene loads and until it is
        // unloaded.
        OpenScene("ScreenMosaics", false);
    }

	public void OpenLockedInfo()
	{
		WInfo win = (Instantiate(Resources.Load("WindowInfo")) as GameObject).GetComponentInChildren<WInfo>();
		win.Text = Loc.GetString("FREE_LOCKED");
	}
    public void OpenFreeInfo()
    {
		Instantiate(Resources.Load<WInfo>("WindowInfo")).Text = Loc.GetString("FREE_INFO");
    }
}
