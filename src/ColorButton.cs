using UnityEngine;

/// <summary>
/// One sector of the colour wheel; a click turns the wheel to it.
/// </summary>
public class ColorButton : MonoBehaviour
{
	public int ColorIndex;
	[SerializeField] SpriteRenderer Glow;
	[SerializeField] SpriteRenderer Tick;
	private int Id;

	public bool Complete
	{
		get { return Tick.enabled; }
		set { Tick.enabled = value; }
	}

	/// <summary>
	/// Keeps the sector's rotation: the wheel turns each sector into place once, and its Restart
	/// calls this again without turning them.
	/// </summary>
	public void Init(int _id, int _color, Sprite[] _sprites, Vector3 _tick)
	{
		Id = _id;
		ColorIndex = _color;
		SpriteRenderer sector = GetComponent<SpriteRenderer>();
		if (_sprites != null && _color < _sprites.Length)
			sector.sprite = _sprites[_color];
		sector.color = Reg.ColorsD[_color];
		Tick.transform.localPosition = new Vector2(_tick.x, _tick.y);
		Tick.transform.localScale = new Vector3(_tick.z, _tick.z, 1);
		Complete = false;
		SetGlow(false);
	}

	public void SetGlow(bool _glow)
	{
		Glow.enabled = _glow;
	}

	public void OnMouseUp()
	{
		ColorWheel wheel = GetComponentInParent<ColorWheel>();
		if (wheel.Rotate(Id, ColorIndex))
			foreach (ColorButton button in wheel.GetComponentsInChildren<ColorButton>())
				button.SetGlow(button == this);
	}
}
