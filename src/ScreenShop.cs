/*
 * Runs the shop. Start builds the decoration sprites from the decor config, one sort layer per
 * purchasable decoration, then UpdateAll refreshes the coin counter, the four bonus buttons, the
 * current page of four decoration buttons and the trophies. Button presses open an upgrade popup
 * with the price; BuyBonus and BuyDecor charge Reg.Bank, record the purchase in Reg.UpBuffs or
 * Reg.UpDecors and run UpdateAll again. Config.Upgrades holds the bonuses in its first NumBuffs
 * entries and the decorations after them.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenShop : ScreenBase
{
	[SerializeField]
	private SpriteRenderer OriginalDecor;
	[SerializeField]
	private SpriteButtonUpgrade[] BonusBuffs;
	[SerializeField]
	private SpriteButtonUpgrade[] DecorBuffs;
	[SerializeField]
	private TextMesh Bank;

	SpriteRenderer[][] Decorations;
	Trophy[] Trophies;
	/// <summary>
	/// A page holds NumInQuad decoration buttons, each button has NumSprites sprites, and bonuses
	/// top out at tier NumBuffUpgrades.
	/// </summary>
	const int NumInQuad = 4;
	const int NumBuffs = 4;
	const int NumSprites = 3;
	const int NumBuffUpgrades = 2;

	Dictionary<string, Sprite> dictSprites = new Dictionary<string, Sprite>();

	protected override void Start()
	{
		Reg.PreCaching("Shop");
		Config.ReadDecorConfig();
		Config.ReadUpgradesConfig();
		// Trophy ids follow child order; UpdateTrophies uses indices 0 to 8, so at least nine
		// Trophy children are needed.
		Trophies = GetComponentsInChildren<Trophy>();
		for(int i = 0; i < Trophies.Length; ++i)
		{
			Trophies[i].SetId(i);
		}

		foreach(Sprite spriteCached in Reg.DecorSpritesCached)
		{
			// A repeated sprite name throws here, and every decor name in the config must be
			// present for the lookup below.
			dictSprites.Add(spriteCached.name, spriteCached);
		}

		Decorations = new SpriteRenderer[Config.Decorations.Length][];
		for(int i = 0; i < Config.Decorations.Length; ++i)
		{
			Decorations[i] = new SpriteRenderer[Config.Decorations[i].Length];
			for(int j = 0; j < Config.Decorations[i].Length; ++j)
			{
				ImportedObject decor = Config.Decorations[i][j];
				SpriteRenderer obj = (i == 0 && j == 0 ? OriginalDecor : Instantiate(OriginalDecor, transform));
				obj.sprite = dictSprites[decor.name];
				// bounds times pixelsPerUnit gives the sprite's size in pixels, so half of it is
				// added to the imported corner to place the centre.
				obj.transform.position = Reg.UnityPos(decor.x + obj.bounds.size.x * obj.sprite.pixelsPerUnit * 0.5f, decor.y + obj.bounds.size.y * obj.sprite.pixelsPerUnit * 0.5f);
				obj.sortingOrder = OriginalDecor.sortingOrder + i;
				obj.name = decor.name;
				obj.gameObject.SetActive(Reg.UpDecors[i] == 1);
				Decorations[i][j] = obj;
			}
		}
		UpdateAll();
		base.Start();
	}

	protected override void Close()
	{
		OpenScene("ScreenMap", true);
	}

	public void UpgradeBonus(string _num_bonus)
	{
		int buff = int.Parse(_num_bonus);
		int price = (Reg.UpBuffs[buff] < NumBuffUpgrades ? Config.Upgrades[buff].price[Reg.UpBuffs[buff] + 1] : -1);
		WUpgradePopup popup = Instantiate(Reg.WindowUpgradeCached, transform);
		popup.Setup(gameObject, true, buff, price);
	}

	public void UpgradeDecor(string _num_decor)
	{
		int decor = int.Parse(_num_decor);
		WUpgradePopup popup = Instantiate(Reg.WindowUpgradeCached, transform);
		popup.Setup(gameObject, false, decor, Config.Upgrades[decor + NumBuffs].price[1]);
	}

	void UpdateBank()
	{
		if(Reg.Coins.y != Reg.Coins.x)
			Reg.PlaySound("snd_coins");
		iTween.ValueTo(gameObject, iTween.Hash("from", Reg.Coins.y, "to", Reg.Coins.x, "time", 1.0f, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "SetBank"));
		Reg.Coins.y = Reg.Coins.x;
	}

	void SetBank(float _value)
	{
		Bank.text = ((int)_value).ToString();
	}

	void SetQuad(int _num_quad)
	{
		for(int i = 0; i < NumInQuad; ++i)
		{
			for(int j = 0; j < NumSprites; ++j)
			{
				// Sprites sit in Reg.CachedUpgrades in page, button, sprite order: page 1, button
				// 2, sprite 0 is 1*4*3 + 2*3 + 0 = 18.
				DecorBuffs[i].sprites[j] = Reg.CachedUpgrades[_num_quad * NumInQuad * NumSprites + i * NumSprites + j];
			}
			DecorBuffs[i].NumPack = 0;
			DecorBuffs[i].parent = gameObject;
			DecorBuffs[i].onUp = "UpgradeDecor";
			// The global decoration index, e.g. "6" for page 1 button 2, is what UpgradeDecor
			// receives.
			DecorBuffs[i].onUpParameter = (_num_quad * NumInQuad + i).ToString();
		}
	}
	void UpdateQuad(int _num_quad)
	{
		for(int i = 0; i < NumInQuad; ++i)
		{
			int price = Config.Upgrades[_num_quad * NumInQuad + i + NumBuffs].price[1];
			if(Reg.UpDecors[_num_quad * NumInQuad + i] == 1)
			{
				DecorBuffs[i].SetIcon(ExtraIcon.Type.Tick);
			}
			else
			{
				if(price <= Reg.Bank)
				{
					DecorBuffs[i].SetIcon(ExtraIcon.Type.Plus);
				}
				else
				{
					DecorBuffs[i].SetIcon(ExtraIcon.Type.Hidden);
				}
			}
		}
	}

	void SetBuffs()
	{
		for(int i = 0; i < NumBuffs; ++i)
		{
			for(int j = 0; j < BonusBuffs[i].sprites.Length; ++j)
			{
				BonusBuffs[i].sprites[j] = Reg.CachedBonuses[i * BonusBuffs[i].sprites.Length + j];
			}
			BonusBuffs[i].NumPack = Reg.UpBuffs[i];
			BonusBuffs[i].parent = gameObject;
			BonusBuffs[i].onUp = "UpgradeBonus";
			BonusBuffs[i].onUpParameter = i.ToString();
		}
	}
	
	void UpdateBuffs()
	{
		for(int i = 0; i < NumBuffs; ++i)
		{
			int price = (Reg.UpBuffs[i] < NumBuffUpgrades ? Config.Upgrades[i].price[Reg.UpBuffs[i] + 1] : -1);
			if(Reg.UpBuffs[i] >= NumBuffUpgrades)
			{
				BonusBuffs[i].SetIcon(ExtraIcon.Type.Tick);
			}
			else
			{
				if(price <= Reg.Bank)
				{
					BonusBuffs[i].SetIcon(ExtraIcon.Type.Plus);
				}
				else
				{ 
					BonusBuffs[i].SetIcon(ExtraIcon.Type.Hidden);
				}
			}
		}
	}

	void BuyBonus(int _num_buff)
	{
		// The tier rises before the price is read, so price[new tier] is charged, the same price
		// UpgradeBonus showed: tier 0 becomes 1 and price[1] is paid.
		Reg.UpBuffs[_num_buff]++;
		int price = Config.Upgrades[_num_buff].price[Reg.UpBuffs[_num_buff]];
		Reg.Bank -= price;
		ParticlesFire(BonusBuffs[_num_buff].GetComponent<Renderer>());
		UpdateAll();
	}

	void BuyDecor(int _num_decor)
	{
		int price = Config.Upgrades[_num_decor + NumBuffs].price[1];
		Reg.Bank -= price;
		Reg.UpDecors[_num_decor] = 1;
		foreach(SpriteRenderer decor in Decorations[_num_decor])
		{
			decor.material.color = new Color(1, 1, 1, 0);
			decor.transform.localScale = new Vector2(0.5f, 0.5f);
			decor.gameObject.SetActive(true);
			iTween.ColorTo(decor.gameObject, iTween.Hash("a", 1, "time", 0.5f, "easetype", iTween.EaseType.easeInOutSine));
			iTween.ScaleTo(decor.gameObject, iTween.Hash("scale", new Vector3(1, 1, 0), "time", 1.2f, "easetype", iTween.EaseType.easeOutElastic));
			ParticlesFire(decor);
		}
		UpdateAll();
	}

	void ParticlesFire(Renderer _obj)
	{
		ParticleSystem ps = Instantiate(Resources.Load<ParticleSystem>("ParticlesRing"), _obj.transform.position, new Quaternion(), transform);
		ps.GetComponent<Renderer>().sortingOrder = 51;
		Destroy(ps.gameObject, ps.main.duration * 10);
	}

	int UpdatingQuad
	{
		get
		{
			// The page holding the first unbought decoration, or the last page when all are
			// bought: with 12 decorations and the first unbought at index 5 the page is 1, and
			// with all bought it is 11/4 = 2.
			for(int i = 0; i < Reg.UpDecors.Length; ++i)
			{
				if(Reg.UpDecors[i] == 0)
					return i/NumInQuad;
			}
			return (Reg.UpDecors.Length - 1)/NumInQuad;
		}
	}

	void UpdateAll()
	{
		UpdateBank();
		SetBuffs();
		UpdateBuffs();
		SetQuad(UpdatingQuad);
		UpdateQuad(UpdatingQuad);
		// Trophies already earned are opened with Open(false) first; only ones newly earned in
		// this refresh get Open(true) through TakeTrophy.
		SetTrophies();
		UpdateTrophies();
	}
	void UpdateTrophies()
	{
		Trophies = GetComponentsInChildren<Trophy>();
		int count_hints = 0, count_mist = 0;
		foreach(int hint in Reg.LevelHints)
			if(hint == 0)
				count_hints++;
		foreach(int mist in Reg.LevelMists)
			if(mist == 0)
				count_mist++;

		// Every bonus at its top tier sums to 4*2 = 8.
		TakeTrophy(0, GetUpBuffsCount() >= NumBuffs * NumBuffUpgrades);
		TakeTrophy(1, count_hints >= 10);
		TakeTrophy(2, Reg.Coins.x >= 10000);
		TakeTrophy(3, count_mist >= 60);
		TakeTrophy(4, GetStarsCollected() >= 250);
		TakeTrophy(5, count_mist >= 25);
		TakeTrophy(6, Reg.LevelMax >= 100);
		TakeTrophy(7, count_hints >= 25);
		TakeTrophy(8, GetUpDecorsCount() >= Reg.CountDecors);

		Trophies[1].SetCount(count_hints + "/" + 10);
		Trophies[3].SetCount(count_mist + "/" + 60);
		Trophies[4].SetCount(GetStarsCollected() + "/" + 250);
		Trophies[5].SetCount(count_mist + "/" + 25);
		// Counted in blocks of 20 levels: LevelMax 45 gives 44/20 + 1 = 3, shown as "3/6".
		Trophies[6].SetCount(((Reg.LevelMax - 1)/20 + 1) + "/" + 6);
		Trophies[7].SetCount(count_hints + "/" + 25);
	}
	void TakeTrophy(int _id, bool _condition)
	{
		// Awards once; the flag in Reg.UpTrophies keeps later refreshes from replaying the
		// opening.
		if(_condition && Reg.UpTrophies[_id] == 0)
		{
			Reg.UpTrophies[_id] = 1;
			Trophies[_id].Open(true);
		}
	}
	void SetTrophies()
	{
		for(int i = 0; i < Trophies.Length; ++i)
		{
			if(Reg.UpTrophies[i] == 1)
			{
				Trophies[i].Open(false);
			}
		}
	}

	public static int GetStarsCollected()
	{
		int counter = 0;
		foreach(int st in Reg.LevelStars)
			counter += st;
		return counter;
	}
	public static int GetUpDecorsCount()
	{
		int counter = 0;
		foreach(int a in Reg.UpDecors)
			counter += a;
		return counter;
	}
	public static int GetUpBuffsCount()
	{
		int counter = 0;
		foreach(int a in Reg.UpBuffs)
			counter += a;
		return counter;
	}
	public void Update()
	{
		if(Reg.PlayerName ==  "Cheater")
		{
			if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
				if(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
				{
					if(Input.GetKeyDown(KeyCode.KeypadPlus))
					{
						// With the name Cheater and Shift+Ctrl held, keypad plus adds 1000 coins
						// up to 99000 and minus takes 1000 off down to 0; UpdateAll then counts
						// the label to the new total.
						Reg.Coins.x = System.Math.Min(Reg.Coins.x + 1000, 99000);
						UpdateAll();
					}
					else
					if(Input.GetKeyDown(KeyCode.KeypadMinus))
					{
						Reg.Coins.x = (Reg.Coins.x > 1000 ? Reg.Coins.x - 1000 : 0);
						UpdateAll();
					}
				}
		}
	}
}
