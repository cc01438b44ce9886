/*
 * Shows the story book as one spread per comic, up to the last positive entry in Reg.Comixes, plus
 * info pages opened from bookmarks. Start counts the pages, labels the bookmarks and opens the
 * spread for Reg.ComixCurrent. Shift moves within range and refreshes the page numbers and arrows,
 * while ShowInfo swaps the spread for an info text. PlayComics records the chosen comic and the
 * scene to return to, then opens the comic scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenBook : ScreenBase
{
	[SerializeField] private SpriteRenderer StoryImage;
	[SerializeField] private Sprite[] StoryIcons;
	[SerializeField] private Sprite[] WikiIcons;
	[SerializeField] private Text StoryText;
	[SerializeField] private SpriteButton ButtonLeft;
	[SerializeField] private SpriteButton ButtonRight;
	[SerializeField] private SpriteButton ButtonPlay;
	[SerializeField] private TextMesh NumLeft;
	[SerializeField] private TextMesh NumRight;
	[SerializeField] private GameObject[] Bookmarks;
	private int CurrentPage;
	private int NumPages = 7;

	protected override void Start()
	{
		BackImage.sprite = Reg.CachedBackMap;
		BackImage.transform.position = new Vector2(BackImage.transform.position.x, Reg.ScrollPosition);
		// NumPages becomes the index of the last positive entry, or stays 7 if no entry is
		// positive; for example, Comixes {1, 2, 0, 0} gives 1.
		for (int i = 0; i < Reg.Comixes.Length; i++)
			NumPages = Reg.Comixes[i] > 0 ? i : NumPages;
		for (int i = 0; i < Bookmarks.Length; i++)
		{
			Bookmarks[i].GetComponentInChildren<TextMesh>().text = Loc.GetString("BOOK_" + (i + 1));
			// The last bookmark is never hidden here, and the others show only for indices below
			// NumPages.
			if (i < Bookmarks.Length - 1)
				Bookmarks[i].gameObject.SetActive(i < NumPages);
		}
		SetContent();
		SetActualPage();

		// The story text joins the fade group because FillShowGroup collects only renderers.
		ShowGroupUITexts = new System.Collections.Generic.List<Text>();
		ShowGroupUITexts.Add(StoryText);

		base.Start();

	}

	protected override void Close()
	{
		OpenScene("ScreenMap", true);
	}

	void SetContent()
	{
		ButtonPlay.gameObject.SetActive(true);
		ButtonLeft.gameObject.SetActive(true);
		ButtonRight.gameObject.SetActive(true);
		NumLeft.gameObject.SetActive(true);
		NumRight.gameObject.SetActive(true);
		StoryText.text = Loc.GetString("AFTER_COMICS_" + (CurrentPage + 1));
		StoryImage.sprite = StoryIcons[CurrentPage];
		FitText(StoryText);
	}

	void FitText(Text _txt)
	{
		// The text starts at size 20 and shrinks one step at a time until its preferred height
		// fits its rect.
		_txt.fontSize = 20;
		while (_txt.preferredHeight > _txt.rectTransform.rect.height)
		{
			_txt.fontSize -= 1;
		}
	}

	public void ShiftLeft()
	{
		Shift(-1);
	}

	public void ShiftRight()
	{
		Shift(1);
	}

	public void Shift(int _direction = 0)
	{
		if (_direction != 0)
		{
			CurrentPage += _direction;
			// The page is clamped to 0..NumPages-1, but with a zero direction it is left
			// unclamped.
			CurrentPage = CurrentPage < 0 ? 0 : (CurrentPage >= NumPages ? NumPages - 1 : CurrentPage);
		}
		// Each spread shows two page numbers, so page index 2 shows 5 and 6.
		NumLeft.text = (CurrentPage * 2 + 1).ToString();
		NumRight.text = (CurrentPage * 2 + 2).ToString();
		SetContent();
		ButtonLeft.gameObject.SetActive(CurrentPage == 0 ? false : true);
		ButtonRight.gameObject.SetActive(CurrentPage == NumPages - 1 ? false : true);
	}

	public void SetActualPage()
	{
		// Reg.ComixCurrent counts from 1 and pages count from 0, so the value must already be in
		// range because Shift() does not clamp.
		CurrentPage = Reg.ComixCurrent - 1;
		Shift();
	}

	public void PlayComics()
	{
		Reg.ComixCurrent = CurrentPage + 1;
		// ScreenComix opens this value on Close, which brings the player back to the book.
		Reg.ComixAfter = "ScreenBook";
		OpenScene("ScreenComix", true);
	}

	public void ShowInfo(string _num)
	{
		int num = int.Parse(_num);
		// Number 7 returns from an info page to the current comic spread, and other numbers index
		// WikiIcons counting from 1.
		if (num == 7)
		{
			Shift();
		}
		else
		{
			SetCastleInfo(num);
		}
	}

	void SetCastleInfo(int _num)
	{
		ButtonPlay.gameObject.SetActive(false);
		ButtonLeft.gameObject.SetActive(false);
		ButtonRight.gameObject.SetActive(false);
		NumLeft.gameObject.SetActive(false);
		NumRight.gameObject.SetActive(false);
		StoryText.text = Loc.GetString("INFO_" + _num);
		StoryImage.sprite = WikiIcons[_num - 1];
		FitText(StoryText);
	}
}
