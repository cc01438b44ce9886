/*
 * Runs the title screen. Start clears the player name, loads the logo from disk, starts a looping
 * pulse on the fourth parallax layer, checks for a current profile and schedules the flag fades
 * 0.2 s later. Update then drifts the parallax layers after the mouse each frame. The Open methods
 * either spawn windows as children of this screen or leave for another scene.
 */
using UnityEngine;

public class ScreenMain : ScreenBase
{
	[SerializeField]
	private TextMesh WelcomePlayer;
	[SerializeField]
	private GameObject[] GroupParallax;

	protected override void Start()
	{
		Reg.PlayerName = null;
		Reg.PreCaching("Main");
		SetLogo();
		iTween.ScaleTo(GroupParallax[3].gameObject, iTween.Hash("scale", new Vector3(0.95f,0.95f, 0), "time", 7f, "easetype", iTween.EaseType.easeInOutSine, "loopType", iTween.LoopType.pingPong));
		UpdatePlayer();
		base.Start();
		Invoke("Anims", 0.2f);
		Config.CounterCoinsMax();
	}
	void Anims()
	{
		// Index 0 is never read: flags 1 and 2 pulse every 0.9 s, flags 3 and 4 every 1.1 s. Odd
		// flags start at alpha 0 and fade in while even ones start at 1 and fade out, so flag 1
		// goes 0 to 1 as flag 2 goes 1 to 0.
		float[] dur = {0,  0.9f, 0.9f,  1.1f,  1.1f};
		for(int i = 1; i < 5; ++i)
		{
			GameObject gobj = GameObject.Find("back_flag_" + i.ToString());
			gobj.GetComponent<SpriteRenderer>().material.color = new Color(1,1,1,1 - i%2);
			iTween.ColorTo(gobj, iTween.Hash("alpha", i%2, "time", dur[i], "easetype", iTween.EaseType.linear, "loopType", iTween.LoopType.pingPong));
		}
	}

	void SetLogo()
	{
		byte[] bytes = System.IO.File.ReadAllBytes(Application.streamingAssetsPath + "/gfx/logo/game_logo.png");
		// The 2x2 size is only a start; LoadImage resizes the texture to the PNG.
		Texture2D texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
		texture.LoadImage(bytes);
		texture.name = "logo";
		SpriteRenderer sprRnd = GameObject.Find("game_logo").GetComponent<SpriteRenderer>();
		if(texture != null && sprRnd != null)
		{
			sprRnd.sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		}
	}
	void Update()
	{
		if(Time.timeScale != 0 && GroupParallax != null)
		{
			if(Input.mousePosition.x >= 0 && Input.mousePosition.x < Screen.currentResolution.width)
				if(Input.mousePosition.y >= 0 && Input.mousePosition.y < Screen.currentResolution.height)
				{
					for(int i = 0; i < GroupParallax.Length; ++i)
					{
						GameObject gobj = GroupParallax[i];
						Vector2 mouse_pos = Reg.MousePos = Reg.Camera.ScreenToWorldPoint(Input.mousePosition);
						// Each frame a layer moves a tenth of the way toward -i*mouse/136.6 on x
						// (76.8 on y) and eases to rest there; with the mouse at world x 6.83,
						// layer 2 settles at x -0.1 and layer 0 at 0.
						gobj.transform.localPosition = new Vector2(gobj.transform.position.x - (i*mouse_pos.x/136.6f + gobj.transform.position.x)/10.0f, gobj.transform.position.y - (i*mouse_pos.y/76.8f + gobj.transform.position.y)/10.0f);
					}
				}
		}
	}

	public void UpdatePlayer()
	{
		if(Reg.GetCurrentPlayerData())
		{
			WelcomePlayer.text = Loc.GetString("WELCOME") + " <color=#ff77AA>" + Reg.PlayerName + "</color>!";
		}
		else
		{
			WelcomePlayer.text = string.Empty;
			Instantiate(Resources.Load<WEdit>("WindowEdit"), transform).DisableCancel();
		}
	}

	public void OpenMap()
	{
		for(int i = 1; i < 5; ++i)
		{
			GameObject gobj = GameObject.Find("back_flag_" + i.ToString());
			iTween.Stop(gobj);
			gobj.GetComponent<SpriteRenderer>().color = gobj.GetComponent<SpriteRenderer>().material.color;
		}
		OpenScene("ScreenMap", true);
	}

	public void OpenProfiles() { Instantiate(Resources.Load<WProfiles>("WindowProfiles"), this.transform); }
	public void OpenSettings() { Instantiate(Resources.Load<WSettings>("WindowSettings"), this.transform); }
	public void OpenFree() { OpenScene("ScreenFree", false); }
	public void OpenHelp() { Instantiate(Resources.Load<WHelp>("WindowHelp"), transform).Run(-1); }

	public void OpenExit()
	{
		WConfirm confirm = (Instantiate(Resources.Load("WindowConfirm")) as GameObject).GetComponentInChildren<WConfirm>();
		confirm.Text = Loc.GetString("CONFIRM_QUIT");
		confirm.TargetScene = gameObject;
		confirm.OnOK = "ApplicationQuit";
	}

	public void ApplicationQuit() { Application.Quit(); }
}
