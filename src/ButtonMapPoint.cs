using UnityEngine;

/// <summary>
/// Level point on the map; its packs show 0 to 3 stars, pack 4 the newest level.
/// </summary>
public class ButtonMapPoint : SpriteButton
{
	public int Num;
	public float Width => Pic.rect.width / Pic.pixelsPerUnit;
	public float Height => Pic.rect.height / Pic.pixelsPerUnit;
	Sprite Pic => GetComponent<SpriteRenderer>().sprite;

	public void SetStars(int _stars) { NumPack = _stars; }

	protected override void OnClick() { parent.SendMessage("OpenLevelNum", Num); }
}
