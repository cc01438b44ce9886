/*
 * Runs a wheel of color buttons whose count follows the scene's colour count. Init or Restart lays
 * the buttons out at equal angles, and Rotate turns the whole wheel so the chosen button comes to
 * the top, then tells the scene the new colour. While the short NoRotate tween runs down from 10
 * to 0, further rotations are refused. PressNextButton marks a colour done and presses the next
 * button that is still incomplete. Init must run before Restart or GlowOff, because they use the
 * button array that Init fills.
 */
using UnityEngine;

public class ColorWheel : MonoBehaviour {

	public ScreenMosaics Scene;
	public Sprite[] sprites;

	private ColorButton[] buttons;
	private float angle_next;
	private float angle_step;
	private float angle_add;

	/// <summary>
	/// Each entry is passed to every button, and it is indexed by ColorsCount minus 3, so only 3 to
	/// 6 colours have an entry.
	/// </summary>
	private Vector3[] TickData = new Vector3[] {
		new Vector3(0.0f, 0.3f, 0.7f),
		new Vector3(0.0f, 0.33f, 0.65f),
		new Vector3(0.0f, 0.34f, 0.6f),
		new Vector3(0.0f, 0.35f, 0.6f)
	};

	private float NoRotate = 0;


	// Use this for initialization
	void Start () {
		// This lookup skips inactive children, so only buttons active at start are hidden here.
		buttons = GetComponentsInChildren<ColorButton> ();
		foreach (ColorButton button in buttons) {
			button.gameObject.SetActive (false);   
		}
	}

	public void Init(){		
		angle_next = angle_add;
		angle_step = 360 / Scene.ColorsCount;
		// Passing true includes the inactive buttons that Start switched off.
		buttons = GetComponentsInChildren<ColorButton> (true); //with unactive
		
		for (int i = 0; i < buttons.Length; i++) {
			if (i < Scene.ColorsCount) {
				buttons [i].Init (i, Scene.SceneColors [i], sprites, TickData[Scene.ColorsCount-3]);
				// Each button gets its own slot angle, e.g. 4 colours give a step of 90, so
				// buttons sit at 0, 90, 180 and 270 plus angle_add.
				buttons [i].transform.Rotate(new Vector3(0, 0, angle_step*i + angle_add));
				buttons [i].gameObject.SetActive (true);   
			} else {
				buttons [i].gameObject.SetActive (false);   
			}
		}
		buttons [0].SetGlow (true);
	}

	public bool Rotate(int _button_id, int _color_id, bool _restart = false){
		if (NoRotate > 0)
			return false;
		// The call is refused when the wheel is already at this button's angle, in either its
		// negative form or its form plus 360.
		if (angle_next == (-_button_id)*angle_step || angle_next == 360 - (_button_id)*angle_step)
			return false;
		
		angle_next = -_button_id*angle_step;
		// The last button goes the short way: with 4 colours, button 3 gives -270, which equals 90
		// - 360, so the target becomes 90.
		if (angle_next == angle_step - 360) { //min
			angle_next += 360;
		}

		iTween.Stop (gameObject);
		iTween.RotateTo (gameObject, iTween.Hash ("z", angle_next, "time", Reg.WheelDuration, "easetype", iTween.EaseType.easeOutElastic));
		// This tween feeds WaitRotate on each update, and it blocks new rotations for about 0.25
		// s.
		iTween.ValueTo (gameObject, iTween.Hash ("from", 10, "to", 0, "time", 0.25f, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "WaitRotate"));

		if (!_restart) {
			Scene.SetColor (_color_id);
		}

		return true;
	}

	public int ColorsCount{
		get{
			return Scene.ColorsCount;
		}
	}

	public bool PressNextButton(int _color_id){
		bool FinishGame = false;
		// The local array hides the field and holds only active buttons, in child order.
		ColorButton[] buttons = GetComponentsInChildren<ColorButton> ();
		foreach (ColorButton button in buttons) {
			if (button.ColorIndex == _color_id) {
				button.Complete = true;
			}
		}
		foreach (ColorButton button in buttons) {
			if (!button.Complete) {
				FinishGame = true;
				// Returns true only when some button was still incomplete and has been pressed; it
				// returns false once every colour is complete.
				button.OnMouseUp ();
				break;
			}
		}
		return FinishGame;
	}

	public void Restart(){
		for (int i = 0; i < Scene.ColorsCount; i++) {
			buttons [i].gameObject.SetActive (true);   
			buttons [i].Init (i, Scene.SceneColors [i], sprites, TickData[Scene.ColorsCount-3]);
		}
		buttons [0].SetGlow (true);
		// With _restart set, Rotate skips its own SetColor call, and the next line sets the colour
		// with extra flags instead.
		Rotate (0, Scene.SceneColors[0], true);
		Scene.SetColor (Scene.SceneColors[0], false, true);
	}

	public void GlowOff(){
		for (int i = 0; i < Scene.ColorsCount; i++) {
			buttons [i].SetGlow (false);   
		}
	}

	private void WaitRotate(float _norotate){
		NoRotate = _norotate;
	}

}
