/*
 * Shows one coloured digit sprite that can fade and slide in or out and be struck through. The
 * colour comes from Reg.ColorsD. A separate strike sprite is drawn over the digit when it is
 * struck.
 */
using UnityEngine;

public class Digit : MonoBehaviour {

	public int ColorIndex;
	public float BaseX;
	public float BaseY;

	private SpriteRenderer digit;
	[SerializeField]
	private SpriteRenderer strike;
	private bool Striked = false;

	void Awake(){
		strike.enabled = false;
		digit = GetComponent<SpriteRenderer> ();
	}

	public void Show(float _x, float _y){
		SetActive (true);
		iTween.Stop (gameObject);
		// The digit fades to full alpha while it moves to the given point.
		iTween.ColorTo (gameObject, iTween.Hash ("a", 1, "time", 0.3f));
		iTween.MoveTo (gameObject, iTween.Hash ("x", _x, "y", _y, "time", Reg.WheelDuration*0.15f, "easetype", iTween.EaseType.easeInOutSine));
	}
	public void Hide(float _x, float _y){
		iTween.Stop (gameObject);
		iTween.ColorTo (gameObject, iTween.Hash ("a", 0, "time", 0.15f));
		// Once the fade-out move ends, iTween calls SetActive(false), so a hidden digit is also
		// inactive.
		iTween.MoveTo (gameObject, iTween.Hash ("x", _x, "y", _y, "time", Reg.WheelDuration*0.15f, "easetype", iTween.EaseType.easeInOutSine, "oncomplete", "SetActive", "oncompleteparams", false));
	}

	public void SetActive(bool _act){
		if (gameObject != null) {
			gameObject.SetActive (_act);
		}
	}

	public void SetPos(float _x, float _y){
		BaseX = _x;
		BaseY = _y;
		// The renderer is fetched again here, so this works even before Awake has stored it.
		digit = GetComponent<SpriteRenderer> ();
		digit.transform.position = new Vector3 (BaseX, BaseY, 1);
	}

	public void SetSprite(Sprite _sprite){
		digit.sprite = _sprite;
	}

	public string GetSpriteName(){
		return digit.sprite.name;
	}

	public void SetColor(int _color_index){	
		ColorIndex = _color_index;
		// The digit and its strike mark share one colour, indexed from Reg.ColorsD.
		digit.color = Reg.ColorsD [ColorIndex];
		strike.color = Reg.ColorsD [ColorIndex];
	}

	public void SetAlpha(float _alpha){
		digit.color = new Color (digit.color.r, digit.color.g, digit.color.b, _alpha);
	}

	public void SetStrike(bool _strike = true){
		float dimp = 0.9f;
		// The Striked flag lets dimming happen once, so repeated calls do not darken the digit
		// further.
		if (!Striked && _strike) {
			Striked = _strike;
			// The colour channels are scaled by 0.9, e.g. r of 1.0 becomes 0.9, and alpha is set
			// to 0.8.
			digit.color = new Color (digit.color.r * dimp, digit.color.g * dimp, digit.color.b * dimp, 0.8f);
			strike.enabled = true;
			iTween.Stop (strike.gameObject);
			iTween.ScaleFrom (strike.gameObject, iTween.Hash ("x", 0f, "y", 0f, "time", 1.2f, "easetype", iTween.EaseType.easeOutElastic));
		}
		if (Striked && !_strike) {
			Striked = _strike;
			strike.enabled = false;
			// Dividing by the same 0.9 undoes the dimming (0.9 goes back to 1.0), and alpha
			// returns to 1.
			digit.color = new Color (digit.color.r / dimp, digit.color.g / dimp, digit.color.b / dimp, 1);
		}
	}

	public bool IsStriked{
		get {
			return Striked;
		}
	}
}
