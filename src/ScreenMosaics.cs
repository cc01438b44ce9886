/*
 * Builds a level from one line of the levels resource: a grid of colour digits turned into cell
 * buttons, plus count digits for each colour's rows and columns. Only the current colour's digits
 * are shown, and switching colour moves the others to the wheel. A correct tap fills the cell and
 * strikes out row or column digits that reach zero. Finishing every colour wins, and a win or too
 * many mistakes opens the summary once. Grid size, matrix and layout go to Reg for other
 * components.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Level screen: the picture's cells are filled one colour at a time, the colour picked on the
/// wheel, with digits counting that colour's cells in each row and column.
/// </summary>
public class ScreenMosaics : ScreenBase
{
	[SerializeField] ColorWheel Wheel;
	[SerializeField] MistakeCounter Mistakes;
	[SerializeField] SpriteButton CellBase;
	[SerializeField] Digit DigitBase;
	[SerializeField] Sprite[] DigitSprites;
	public Sprite[] imagesCells;
	public int ColorsCount;
	public int[] SceneColors;

	private SpriteButton[,] Cells;
	private bool[,] Filled;
	/// <summary>
	/// Indexed by colour, then row (RowDigits) or column (ColDigits); null where it has no cell.
	/// </summary>
	private Digit[,] RowDigits;
	private Digit[,] ColDigits;
	private List<Digit> Digits = new List<Digit>();
	private int CurrentColor;
	private bool Over;

	protected override void Start()
	{
		// One line per level, rows split by '/', each character a colour digit with '0' for no
		// cell: "0110/1221" gives w 4 and h 2.
		string[] rows = Resources.Load<TextAsset>("levels").text.Split('\n')[Reg.LevelToLoad - 1].Trim().Split('/');
		int w = Reg.Matrix_X = rows[0].Length, h = Reg.Matrix_Y = rows.Length;
		Reg.Matrix = new int[w, h];
		Reg.CellSize = 0.6f;
		// Grid centred at (-1.2, -0.5): the digits go left and above it, the wheel right of it.
		Reg.CellsOffX = -1.2f - Reg.CellSize * (w - 1) / 2;
		// For h 5 and a cell size of 0.6, OffY is 0.7, so rows run from 0.7 down to -1.7.
		Reg.CellsOffY = -0.5f + Reg.CellSize * (h - 1) / 2;
		// Distinct colours in order of first appearance; the first becomes the starting colour.
		SceneColors = string.Concat(rows).Where(_c => _c != '0').Distinct().Select(_c => _c - '0').ToArray();
		ColorsCount = SceneColors.Length;
		Cells = new SpriteButton[w, h];
		Filled = new bool[w, h];
		// Sized 8 so colour digits up to 7 index directly.
		RowDigits = new Digit[8, h];
		ColDigits = new Digit[8, w];

		for (int x = 0; x < w; x++)
		{
			for (int y = 0; y < h; y++)
			{
				Reg.Matrix[x, y] = rows[y][x] - '0';
				if (Reg.Matrix[x, y] > 0)
				{
					// Only non-zero cells get a button; Cells stays null elsewhere, which Restart
					// checks.
					SpriteButton cell = Cells[x, y] = Instantiate(CellBase, transform);
					cell.name = "cell_" + x + "_" + y;
					cell.transform.position = CellPos(x, y);
					cell.parent = gameObject;
					cell.onUp = "OpenCell";
					// "x y" is parsed back by OpenCell.
					cell.onUpParameter = x + " " + y;
				}
			}
		}
		foreach (int color in SceneColors)
		{
			// Left and AddDigit read CurrentColor, so it must be set before each colour's digits.
			CurrentColor = color;
			for (int y = 0; y < h; y++)
				RowDigits[color, y] = AddDigit(Left(-1, y), CellPos(-1, y));
			for (int x = 0; x < w; x++)
				ColDigits[color, x] = AddDigit(Left(x, -1), CellPos(x, -1));
		}
		// The originals are hidden after cloning so they don't appear as an extra cell and digit.
		CellBase.gameObject.SetActive(false);
		DigitBase.gameObject.SetActive(false);

		// Four mistakes are allowed, plus the first bonus upgrade level.
		Mistakes.Init(4 + Reg.UpBuffs[0]);
		Wheel.Init();
		SetColor(SceneColors[0], false, true);
		base.Start();
	}

	Vector2 CellPos(int _x, int _y)
	{
		return new Vector2(Reg.CellSize * _x + Reg.CellsOffX, -(Reg.CellSize * _y) + Reg.CellsOffY);
	}

	Digit AddDigit(int _count, Vector2 _pos)
	{
		if (_count == 0)
			return null;
		Digit digit = Instantiate(DigitBase, transform);
		digit.SetPos(_pos.x, _pos.y);
		// The count picks the sprite, so DigitSprites must reach the largest count in a row or
		// column.
		digit.SetSprite(DigitSprites[_count]);
		digit.SetColor(CurrentColor);
		Digits.Add(digit);
		return digit;
	}

	/// <summary>
	/// Unfilled cells of the current colour in column _x and row _y; -1 stands for any.
	/// </summary>
	int Left(int _x, int _y)
	{
		// Left(-1, 2) counts row 2; Left(-1, -1) counts every unfilled cell of the colour.
		int count = 0;
		for (int x = 0; x < Reg.Matrix_X; x++)
			for (int y = 0; y < Reg.Matrix_Y; y++)
				if ((_x < 0 || x == _x) && (_y < 0 || y == _y) && Reg.Matrix[x, y] == CurrentColor && !Filled[x, y])
					count++;
		return count;
	}

	public void SetColor(int _color, bool _sound = true, bool _instant = false)
	{
		CurrentColor = _color;
		Vector3 wheel = Wheel.transform.position;
		foreach (Digit digit in Digits)
		{
			bool show = digit.ColorIndex == _color;
			if (_instant)
			{
				iTween.Stop(digit.gameObject);
				// Instantly shown digits return to their base position. The others are parked at
				// the wheel, transparent and inactive.
				digit.transform.position = show ? new Vector3(digit.BaseX, digit.BaseY, 1) : wheel;
				digit.GetComponent<Renderer>().material.color = new Color(1, 1, 1, show ? 1 : 0);
				digit.SetActive(show);
			}
			else if (show)
				digit.Show(digit.BaseX, digit.BaseY);
			else if (digit.gameObject.activeSelf)
				digit.Hide(wheel.x, wheel.y);
		}
		if (_sound)
			Reg.PlaySound("snd_wheel");
	}

	public void OpenCell(string _xy)
	{
		string[] xy = _xy.Split(' ');
		int x = int.Parse(xy[0]), y = int.Parse(xy[1]);
		// Taps after the game ends or on filled cells do nothing.
		if (Over || Filled[x, y])
			return;
		if (Reg.Matrix[x, y] != CurrentColor)
		{
			Reg.PlaySound("snd_mistake");
			Mistakes.AddMistake();
			return;
		}
		Paint(x, y, true);
		Reg.PlaySound("snd_cell");
		// Counted after painting, so the new cell is excluded. The row and column digits exist,
		// because this cell gave them a count above zero.
		if (Left(-1, y) == 0)
			RowDigits[CurrentColor, y].SetStrike();
		if (Left(x, -1) == 0)
			ColDigits[CurrentColor, x].SetStrike();
		// Win runs only when the colour is finished and PressNextButton returns false.
		if (Left(-1, -1) == 0 && !Wheel.PressNextButton(CurrentColor))
			Win();
	}

	/// <summary>
	/// The cell's sprite packs are swapped too, so the button's own press and disable states keep
	/// showing the filled look.
	/// </summary>
	void Paint(int _x, int _y, bool _fill)
	{
		SpriteButton cell = Cells[_x, _y];
		Sprite sprite = _fill ? imagesCells[Reg.Matrix[_x, _y]] : CellBase.GetComponent<SpriteRenderer>().sprite;
		Filled[_x, _y] = _fill;
		cell.sprites = _fill ? new[] { sprite, sprite, sprite } : CellBase.sprites;
		cell.GetComponent<SpriteRenderer>().sprite = sprite;
		// Filled cells are disabled and unfilled ones enabled again.
		cell.Enable(!_fill);
	}

	public void TooManyMistakes()
	{
		Finish(0);
	}

	void Win()
	{
		// No mistakes earn 3 stars, one or two earn 2, more earn 1. Two mistakes give 2 stars and
		// 20 coins.
		int mists = Mistakes.GetMistakeCount(), stars = mists == 0 ? 3 : mists <= 2 ? 2 : 1, i = Reg.LevelToLoad - 1;
		Reg.LevelStars[i] = System.Math.Max(Reg.LevelStars[i], stars);
		// -1 means never completed, so the first win stores its count and later wins keep the
		// lowest.
		Reg.LevelMists[i] = Reg.LevelMists[i] < 0 ? mists : System.Math.Min(Reg.LevelMists[i], mists);
		Reg.LevelHints[i] = 0;
		Reg.Coins.x += 10 * stars;
		if (Reg.IsFree)
		{
			if (Reg.FreeLevels[i] == 0)
				Reg.FreeLevels[i] = 1;
		}
		else if (Reg.LevelToLoad == Reg.LevelMax)
			Reg.LevelMax++;
		Reg.SaveGame();
		Wheel.GlowOff();
		Finish(stars);
	}

	void Finish(int _stars)
	{
		// Over makes the summary open only once, whichever path ends the game first.
		if (Over)
			return;
		Over = true;
		Instantiate(Resources.Load<WSummary>("WindowSummary"), transform).Init(_stars);
	}

	/// <summary>
	/// new hides the base Close, so only calls made through this type reach it.
	/// </summary>
	public new void Close()
	{
		OpenScene(Reg.IsFree ? "ScreenFree" : "ScreenMap", true);
	}

	public void Restart()
	{
		// Clearing Over lets taps count again after a restart.
		Over = false;
		for (int x = 0; x < Reg.Matrix_X; x++)
			for (int y = 0; y < Reg.Matrix_Y; y++)
				if (Cells[x, y] != null)
					Paint(x, y, false);
		foreach (Digit digit in Digits)
			digit.SetStrike(false);
		Mistakes.Restart();
		Wheel.Restart();
	}
}
