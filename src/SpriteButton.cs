/*
 * Show draws sprites[numPack * 3 + state] (pack 2 pressed: 2 * 3 + 1 = 7), where state 0 is
 * normal, 1 is pressed and 2 is disabled. It keeps the old sprite when that index passes the
 * array's end, and setting NumPack or the state redraws. Enable(false) turns off the collider and
 * shows the disabled sprite, and both mouse handlers do nothing while state is 2.
 */
using UnityEngine;

/// <summary>
/// Clickable sprite: packs of three sprites (normal, pressed, disabled); a click sends onUp to
/// parent.
/// </summary>
public class SpriteButton : MonoBehaviour
{
	public Sprite[] sprites = { };
	public GameObject parent;
	public string onUp;
	public string onUpParameter;
	private int numPack;
	private int state;

	public int NumPack
	{
		get { return numPack; }
		set { numPack = value; Show(); }
	}

	public void Enable(bool _enable)
	{
		GetComponent<BoxCollider2D>().enabled = _enable;
		SetState(_enable ? 0 : 2);
	}

	void SetState(int _state)
	{
		state = _state;
		Show();
	}

	void Show()
	{
		int i = numPack * 3 + state;
		if(i < sprites.Length)
			GetComponent<SpriteRenderer>().sprite = sprites[i];
	}

	protected void OnMouseDown()
	{
		if(state != 2)
			SetState(1);
	}

	protected void OnMouseUp()
	{
		if(state == 2)
			return;
		SetState(0);
		Reg.PlaySound("snd_click");
		OnClick();
	}

	protected virtual void OnClick()
	{
		if(string.IsNullOrEmpty(onUpParameter))
			parent.SendMessage(onUp);
		else
			parent.SendMessage(onUp, onUpParameter);
	}
}
