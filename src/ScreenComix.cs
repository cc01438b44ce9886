/*
 * Plays one comic strip by strip. After the fade-in, AfterShow reads the comic's config and
 * sprites and shows the first strip. Each later Next, triggered by a click, builds the next
 * strip's sprites, fades them in, runs that strip's configured animations and sounds, and
 * cross-fades the caption. Sprites are keyed by name in AtlasSpr, their renderers by name in
 * AtlasRen so that animations can find them by id, and whole strips by group name in AtlasStrip.
 * After the last strip the close button takes the next button's place, and Close returns to the
 * scene stored in Reg.ComixAfter.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;


public class ScreenComix : ScreenBase
{
	[SerializeField] TextMesh StoryText;
	[SerializeField] SpriteButton ButtonNext;
	[SerializeField] SpriteButton ButtonClose;
	[SerializeField] SpriteRenderer Dummy;

	private Dictionary<string, Sprite> AtlasSpr = new Dictionary<string, Sprite>();
	private Dictionary<string, SpriteRenderer> AtlasRen = new Dictionary<string, SpriteRenderer>();
	private Dictionary<string, SpriteRenderer[]> AtlasStrip = new Dictionary<string, SpriteRenderer[]>();
	private Sprite[] ComixData;
	private SpriteRenderer[][] ComixStrips;
	private Sprite tmp_sprite;
	private int CurrentStrip;
    private System.Action PlaySoundAction;

	protected override void Start()
	{
		UnityEngine.SceneManagement.SceneManager.SetActiveScene(gameObject.scene);
		UnityEngine.EventSystems.EventSystem.current.enabled = true;
		// Setting this before base.Start makes the opening fade last one second instead of
		// Reg.BlendDuration.
		ShowBlendDuration = 1f;
		base.Start();

	}

	protected override void AfterShow()
	{
		base.AfterShow();
		// Config.Strips and Config.Animations must be filled before the strip array is sized from
		// them.
		Config.ReadComixConfig(Reg.ComixCurrent);
		ComixData = Resources.LoadAll<Sprite>("comics" + Reg.ComixCurrent);
		foreach (Sprite spr in ComixData)
		{
			// Add throws if two loaded sprites share a name.
			AtlasSpr.Add(spr.name, spr);
		}
		// Only the outer array is allocated here; CreateStrip fills each slot when that strip is
		// first shown.
		ComixStrips = new SpriteRenderer[Config.Strips.Length][];
		Next();
	}

	void CreateStrip(int _num)
	{
		string group_name = null;
		var strip_data = Config.Strips[_num];
		ComixStrips[_num] = new SpriteRenderer[strip_data.Length];
		for (int i = 0; i < strip_data.Length; i++)
		{
			var obj = strip_data[i];
			// TryGetValue sets tmp_sprite to null when the name is missing, so a sprite left over
			// from an earlier object is never reused.
			AtlasSpr.TryGetValue(obj.path, out tmp_sprite);
			if (tmp_sprite == null)
			{
				// The fallback loads a resource path with everything from the first dot dropped,
				// so "a/b.png" loads "a/b".
				tmp_sprite = Resources.Load<Sprite>(obj.path.Split('.')[0]);
			}
			if (tmp_sprite != null)
			{
				SpriteRenderer spr = Instantiate(Dummy, transform);
				// The config gives the top-left corner in pixels; half the sprite size moves that
				// to the centre and x is shifted by 171 before Reg.UnityPos converts it.
				spr.transform.position = Reg.UnityPos(obj.x + tmp_sprite.rect.width / 2 + 171, obj.y + tmp_sprite.rect.height / 2);
				spr.sprite = tmp_sprite;
				spr.name = obj.name;
				// Each strip gets its own band of sorting orders from 30 up, so later strips draw
				// above earlier ones.
				spr.sortingOrder = 30 + Config.Strips.Take(_num).Sum(_strip => _strip.Length) + i;
				// Sprites start fully transparent, and ShowStrip then fades them in.
				spr.material.color = new Color(spr.material.color.r, spr.material.color.g, spr.material.color.b, 0);
				// Only the first renderer with a given name is registered and placed in the strip,
				// so later duplicates are never faded in or animated.
				if (!AtlasRen.ContainsKey(spr.name))
				{
					AtlasRen.Add(spr.name, spr);
					ComixStrips[_num][i] = spr;
				}
				// The strip is stored under the group of the last object whose sprite loaded.
				group_name = obj.group;
			}
		}
		if (group_name != null)
		{
			AtlasStrip.Add(group_name, ComixStrips[_num]);
		}
	}

	void ShowStrip(int _num)
	{
		if (_num >= ComixStrips.Length)
			return;
		CreateStrip(_num);

        
        foreach (SpriteRenderer spr in ComixStrips[_num])
        {
            if (spr != null)
            {
                // Each sprite of the strip fades to full alpha over half a second.
                iTween.ColorTo(spr.gameObject, iTween.Hash("a", 1f, "time", 0.5f, "easetype", iTween.EaseType.linear));
            }
        }
        foreach (var anim in Config.Animations[_num])
		{
			SpriteRenderer obj;
			AtlasRen.TryGetValue(anim.id, out obj);
			// Music and sound entries use id as the track name, and every other type needs a
			// renderer registered under that id.
			if (anim.type.ToLower() == "music")
			{
				Reg.AudioMusic.GetComponent<AudioManager>().PlayTrack(anim.id);
			}
			else if (anim.type.ToLower() == "sound")
			{
				// A zero start time plays the sound at once, and any other value delays it.
				if (anim.start_time == 0)
					Reg.PlaySound(anim.id);
				else
					PlaySoundDelay(anim.id, anim.start_time);
			}
			else
			{
				if (obj != null)
				{
					switch (anim.type.ToLower())
					{
						case "move":
							// For every type, a zero duration applies the end value at once and
							// ignores start_time; otherwise a linear tween starts after
							// start_time.
							if (anim.duration == 0)
							{
								obj.transform.position = Reg.UnityPos(anim.x + obj.sprite.rect.width / 2 + 171, anim.y + obj.sprite.rect.height / 2);
							}
							else
							{
								// Both moves use the same centre and 171 offset as placement.
								iTween.MoveTo(obj.gameObject, iTween.Hash("x", Reg.UnityX(anim.x + obj.sprite.rect.width / 2 + 171), "y", Reg.UnityY(anim.y + obj.sprite.rect.height / 2),
													 "time", anim.duration, "delay", anim.start_time, "easetype", iTween.EaseType.linear));
							}
							break;
						case "blend":
							if (anim.duration == 0)
							{
								obj.color = new Color(1, 1, 1, anim.alpha);
							}
							else
							{
								// The tween starts from the sprite's current alpha, so a blend
								// continues from wherever earlier steps left it.
								iTween.ValueTo(obj.gameObject, iTween.Hash(
													"from", obj.color.a, "to", anim.alpha, "time", anim.duration, "delay", anim.start_time, "easetype", iTween.EaseType.linear,
													"onupdatetarget", gameObject, "onupdate", new Action<float>((_alpha) => obj.color = new Color(obj.color.r, obj.color.g, obj.color.b, _alpha))));
							}
							break;
						case "scale":
							if (anim.duration == 0)
							{
								// Scale is set to an absolute value, while rotation adds
								// anim.angle to the current angle.
								obj.transform.localScale = new Vector2(anim.scale, anim.scale);
							}
							else
							{
								iTween.ScaleTo(obj.gameObject, iTween.Hash("x", anim.scale, "y", anim.scale,
													 "time", anim.duration, "delay", anim.start_time, "easetype", iTween.EaseType.linear));
							}
							break;
						case "rotate":
							if (anim.duration == 0)
							{
								obj.transform.Rotate(0, 0, anim.angle);
							}
							else
							{
								iTween.RotateAdd(obj.gameObject, iTween.Hash("amount", new Vector3(0, 0, anim.angle),
													 "time", anim.duration, "delay", anim.start_time, "easetype", iTween.EaseType.linear));
							}
							break;
						default:
							break;
					}

				}
			}
		}
	}

    void PlaySound()
    {
		
        if (PlaySoundAction != null)
        {
            PlaySoundAction();
        } 
    }

    void PlaySoundDelay(string _track, float _delay)
    {
        // Only one delayed sound is held, so a second call before the first delay ends makes both
        // scheduled calls play the later track.
        PlaySoundAction = () => Reg.PlaySound(_track);
        Invoke("PlaySound", _delay);
    }


	/// <summary>
	/// A click on this object's collider advances to the next strip.
	/// </summary>
	private void OnMouseDown()
	{
        Next();
	}

    void Next()
    {
        if (CurrentStrip >= ComixStrips.Length)
            return;
        try
        {
            // The post-increment leaves CurrentStrip equal to the number of strips shown, which
            // ShowText and SetText rely on.
            ShowStrip(CurrentStrip++);
        }
        catch (Exception e)
        {
            // A failing strip is printed and skipped, and the caption still advances.
            print(e);
        }
        ShowText();
        if (CurrentStrip == ComixStrips.Length)
        {
            // Once no strip is left, Close takes the Next button's position.
            ButtonClose.transform.position = ButtonNext.transform.position;
            ButtonNext.gameObject.SetActive(false);
        }
    }

    void ShowText()
    {
        // The first caption appears at once. Later captions fade out, swap text when the fade
        // completes, then fade back in after a delay equal to the fade time.
        if(CurrentStrip == 1)
        {
            SetText();
        }
        else if(CurrentStrip > 1)
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", Reg.BlendDuration, "easetype", iTween.EaseType.linear,
                   "onupdate", "SetTextAlpha", "oncomplete", "SetText"));
            iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", Reg.BlendDuration, "delay", Reg.BlendDuration, "easetype", iTween.EaseType.linear,
                   "onupdate", "SetTextAlpha"));
        }
    }

    void SetText()
    {
        // For example, comic 3 after its second strip reads the key "COMICS_3_2".
        StoryText.text = Loc.GetString("COMICS_" + Reg.ComixCurrent + "_" + CurrentStrip);
    }

    void SetTextAlpha(float _alpha)
    {
        StoryText.color = new Color(StoryText.color.r, StoryText.color.g, StoryText.color.b, _alpha);
    }

    void SetSpriteAlpha(float _alpha)
    {

    }

	protected override void Close()
	{
		// Close returns to the scene the caller stored, such as ScreenBook.
		OpenScene(Reg.ComixAfter, true);
	}
}
