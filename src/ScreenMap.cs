/*
 * Runs the level map. Start places one point per imported level position, shows one half of the
 * tall background, counts the coin label up, walks the hero to the highest unlocked level and
 * flags the book and shop when a story or an affordable upgrade waits. Scrolling flips
 * Reg.ScrollPosition between its positive and negative value and enables the points of the half in
 * view. OpenLevelNum stores the chosen level in Reg before loading the mosaic scene, and Close
 * saves before going back to the main screen.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

public class ScreenMap : ScreenBase
{
	[SerializeField]
	private ButtonMapPoint OriginalPoint;
	[SerializeField]
	private SpriteButton ScrollButton;
	[SerializeField]
	private SpriteRenderer Hero;
	[SerializeField]
	private TextMesh Bank;

	private ButtonMapPoint[] Points = new ButtonMapPoint[Reg.LevelsTotal];
	private int LevelForScroll = 55;
	private int LevelPrev;
	/// <summary>
	/// Set only while Update sees the name Cheater with Shift and Ctrl held; it lets OpenLevelNum
	/// open levels past Reg.LevelMax.
	/// </summary>
	private bool Cheater = false;
	private	string story_text;

	protected override void Start()
	{
		Reg.PreCaching("ScreenMap");
		Reg.IsFree = false;
		BackImage.sprite = Reg.CachedBackMap;
		// Half of how far the background is taller than 7.68 units: a 20-unit background gives
		// 6.16.
		Reg.ScrollPosition = (BackImage.bounds.size.y - 7.68f) / 2;
		transform.position = new Vector2(0, -Reg.ScrollPosition);

		for(int i = 0; i < Config.Points.Length; ++i)
		{
			ImportedObject point = Config.Points[i];
			Points[i] = (i == 0 ? OriginalPoint : Instantiate(OriginalPoint, transform));
			Points[i].SetStars(Reg.LevelStars[i]);
			Points[i].transform.position = Reg.UnityPos(point.x + Points[i].Width * 50, point.y + Points[i].Height * 50);
			Points[i].Num = i + 1;
		}

		transform.position = new Vector2(0, Reg.ScrollPosition);

		// Past level 55, or back from the book while the top half was shown, the map jumps to the
		// top at once.
		if(Reg.LevelMax > LevelForScroll || (Reg.ScenePrev == "ScreenBook" && Reg.ScrollUp))
		{
			ScrollEx(true);
		}
		else
		{
			Reg.ScrollUp = false;
			EnableDisablePoints();
		}

		UpdateBank();
		UpdateHero();
		base.Start();

		story_text = Reg.IsStoryNext();
		Invoke("ShowStory", 0.5f);

		Config.ReadUpgradesConfig();

		GameObject book_attention = GameObject.Find("attn_book"), shop_attention = GameObject.Find("attn_shop");
		bool attention_shop = false;
		for(int i = 0; i < Config.Upgrades.Length; ++i)
		{
			// Bonus tiers run 0 to 2, so the next tier's price is read but the index never passes
			// 2; decorations only use tier 1. UpBuffs 1 reads price[2]; UpBuffs 2 also reads
			// price[2] but fails the tier test below.
			int level = (i < 4 ? (Reg.UpBuffs[i] < 2 ? Reg.UpBuffs[i] + 1 : Reg.UpBuffs[i]) : 1);
			int price = Config.Upgrades[i].price[level];
			if(price != 0 && price <= Reg.Coins.x)
				if(i < 4 ? Reg.UpBuffs[i] < 2 : Reg.UpDecors[i-4] == 0)
				{
					attention_shop = true;
				}
		}

		book_attention.SetActive(story_text != null);
		shop_attention.SetActive(attention_shop);

		iTween.RotateAdd(GameObject.Find("bird1"), iTween.Hash("z", -360, "time", 45, "easetype", iTween.EaseType.linear, "loopType", "loop"));
		iTween.RotateAdd(GameObject.Find("bird2"), iTween.Hash("z", 360, "time", 40, "easetype", iTween.EaseType.linear, "loopType", "loop"));
		iTween.RotateAdd(GameObject.Find("bird3"), iTween.Hash("z", -360, "time", 55, "easetype", iTween.EaseType.linear, "loopType", "loop"));
	}

	void ShowStory()
	{
		if(story_text != null)
			Instantiate(Resources.Load<WStory>("WindowStory")).SetText(story_text);
	}

	protected override void Close()
	{
		Reg.SaveGame();
		OpenScene("ScreenMain", true);
	}

	void UpdateHero()
	{
		// The hero starts at the level picked last time if that is past Reg.LevelCurrent; levels
		// are 1-based, hence the -1.
		Hero.transform.position = (Reg.LevelToLoad > Reg.LevelCurrent ? Points[Reg.LevelToLoad-1].transform.position : Points[Reg.LevelCurrent-1].transform.position);
		Vector3 path_end = Reg.LevelMax <= Reg.LevelsTotal ? Points[Reg.LevelMax-1].transform.position : Hero.transform.position;
		if(Hero.transform.position != path_end)
		{
			Reg.LevelCurrent = Reg.LevelMax;
			// Arc through a midpoint lifted 0.5 units; the walk runs 1.5 s after a 0.5 s delay, so
			// the two rings mark its start and its arrival at 2 s, and scrolling stays blocked
			// until AnimPoint.
			Vector3[] path = {Hero.transform.position, new Vector3((Hero.transform.position.x + path_end.x)/2, (Hero.transform.position.y + path_end.y)/2 + 0.5f, 0), path_end};
			iTween.MoveTo(Hero.gameObject, iTween.Hash("path", path, "time", 1.5f, "delay", 0.5f, "easetype", iTween.EaseType.easeInOutSine, "oncomplete", "AnimPoint", "oncompletetarget", gameObject));
			StartCoroutine(Fire(0.5f));
			StartCoroutine(Fire(2f));
			SetScrollButtonActive(false);
		}
		else
		{
			if(Reg.LevelMax <= Reg.LevelsTotal)
				Points[Reg.LevelMax-1].SetStars(4);
			AnimHero();
		}
	}

	void AnimPoint()
	{
		SetScrollButtonActive(true);
		Points[Reg.LevelMax-1].SetStars(4);
		iTween.ScaleTo(Points[Reg.LevelMax-1].gameObject, iTween.Hash("x", 1.5f, "y", 1.5f, "time", 0.4f, "delay", 0.1f, "easetype", iTween.EaseType.easeOutSine));
		iTween.ScaleTo(Points[Reg.LevelMax-1].gameObject, iTween.Hash("x", 1, "y", 1, "time", 0.4f, "delay", 0.3f));
		AnimHero();
	}

	void AnimHero()
	{
		iTween.Stop(Hero.gameObject);
		iTween.ScaleTo(Hero.gameObject, iTween.Hash("y", 0.97f, "time", 0.75f, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.pingPong));
		iTween.MoveTo(Hero.gameObject, iTween.Hash("y", Hero.transform.localPosition.y + 0.1f, "islocal", true, "time", 0.75f, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.pingPong));
	}

	IEnumerator Fire(float _delay)
	{
		yield return new WaitForSeconds(_delay);
		ParticleSystem ps = Instantiate(Resources.Load<ParticleSystem>("ParticlesRing"), Hero.transform.position, new Quaternion(), transform);
		ps.GetComponent<Renderer>().sortingOrder = Hero.sortingOrder - 1;
		Destroy(ps.gameObject, ps.main.duration * 10);
	}

	void UpdateBank()
	{
		if(Reg.Coins.y != Reg.Coins.x)
			Reg.PlaySound("snd_coins");
		// Coins.y holds the value last shown and Coins.x the real total; the label counts from one
		// to the other, e.g. 300 up to 500, and y is synced so the next call doesn't replay it.
		iTween.ValueTo(gameObject, iTween.Hash("from", Reg.Coins.y, "to", Reg.Coins.x, "time", 1.0f, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "SetBank"));
		Reg.Coins.y = Reg.Coins.x;
	}
	void SetBank(float _value)
	{
		Bank.text = ((int)_value).ToString();
	}

	void SetScrollButtonActive(bool _active)
	{
		GameObject.Find("button_scroll").GetComponent<SpriteButton>().Enable(_active);
	}

	public void OpenShop()							{ OpenScene("ScreenShop", false); }
	public void OpenBook()							{ OpenScene("ScreenBook", false); }
	public void OpenLevel()							{ OpenScene("ScreenMosaics", false); }
	public void OpenLevelNum(object _num = null)
	{
		// A null argument reuses Reg.LevelToLoad; -1 means the highest unlocked level, clamped to
		// Reg.LevelsTotal once every level is done.
		if(_num != null && int.Parse(_num.ToString()) > Reg.LevelMax && !Cheater)
		{
			Instantiate(Resources.Load<WInfo>("WindowInfo")).Text = Loc.GetString("LEVEL_NOT_AVAILABLE");
			return;
		}
		if(_num != null)
		{
			if(int.Parse(_num.ToString()) == -1)
				Reg.LevelToLoad = Reg.LevelMax <= Reg.LevelsTotal ? Reg.LevelMax : Reg.LevelsTotal;
			else
				Reg.LevelToLoad = int.Parse(_num.ToString());
		}
		Reg.LevelMax = (Reg.LevelToLoad > Reg.LevelMax ? Reg.LevelToLoad : Reg.LevelMax);
		OpenLevel();
	}
	public void Scroll()
	{
		ScrollEx(false);
	}
	public void ScrollEx(bool _instant)
	{
		// Each call swaps halves; iTween.Stop cuts off a scroll still running.
		Reg.ScrollPosition = -Reg.ScrollPosition;
		iTween.Stop(gameObject);

		if(_instant)
		{
			transform.position = new Vector2(transform.position.x, Reg.ScrollPosition);
		}
		else
		{
			iTween.MoveTo(gameObject, iTween.Hash("y", Reg.ScrollPosition, "time", Reg.ScrollDuration, "easetype", iTween.EaseType.easeInOutSine));
		}
		ScrollButton.NumPack = (ScrollButton.NumPack == 0 ? 1 : 0);
		Reg.ScrollUp = (ScrollButton.NumPack == 1);
		EnableDisablePoints();
	}
	public void EnableDisablePoints()
	{
		foreach(ButtonMapPoint point in Points)
			point.Enable((point.Num > 52 && Reg.ScrollUp) || (point.Num < 67 && !Reg.ScrollUp));
	}

	void Update()
	{
		if(Reg.PlayerName ==  "Cheater")
		{
			if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
				if(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
				{
					Cheater = true;
					return;
				}
			Cheater = false;
		}
	}
}
