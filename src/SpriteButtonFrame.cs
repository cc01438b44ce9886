using UnityEngine;

/// <summary>
/// Free-play level frame: the level's icon with lock, tick and new marks.
/// </summary>
public class SpriteButtonFrame : SpriteButton
{
	[SerializeField] SpriteRenderer Icon;
	[SerializeField] GameObject Lock;
	[SerializeField] GameObject Tick;
	[SerializeField] GameObject New;
	private int index;

	public void SetIcon(int _index, Sprite _sprite)
	{
		index = _index;
		Icon.sprite = _sprite;
	}

	public void SetLock(bool _lock) { Lock.SetActive(_lock); }

	public void SetTick(bool _solved, bool _new)
	{
		Tick.SetActive(_solved);
		New.SetActive(_new);
	}

	protected override void OnClick()
	{
		if(Lock.activeSelf)
		{
			parent.SendMessage("OpenLockedInfo");
			return;
		}
		Reg.LevelToLoad = index + 1;
		base.OnClick();
	}
}
