/*
 * Shows a grid of mistake frames, from 4 to 6 of them. When a mistake is added, the next frame
 * switches to its mistake sprite with a bounce. One call past the last frame reports game over to
 * the ScreenMosaics three parents up. Init must run first, since it builds the frames that the
 * other methods use.
 */
using UnityEngine;

public class MistakeCounter : MonoBehaviour {

	private SpriteRenderer MistakeBase;
	private SpriteRenderer[] Mistakes;
	private int MistakeMax;
	private int MistakeCount;
	private bool GameOver = false;

	[SerializeField]
	private Sprite[] Frames; //0-ok, 1-mis

	/// <summary>
	/// Layouts for 4, 5 and 6 frames, indexed by the maximum minus 4, given as offsets from this
	/// object.
	/// </summary>
	private Vector2[][] Pos = { //4,5,6
		new Vector2[] {
			new Vector2 (-0.21f, 0.21f),
			new Vector2 ( 0.21f, 0.21f),
			new Vector2 (-0.21f,-0.21f),
			new Vector2 ( 0.21f,-0.21f)
		},						 
		new Vector2[] {			 
			new Vector2 (-0.23f, 0.23f),
			new Vector2 ( 0.23f, 0.23f),
			new Vector2 ( 0,     0),
			new Vector2 (-0.23f,-0.23f),
			new Vector2 ( 0.23f,-0.23f)
		},
		new Vector2[] {
			new Vector2 (-0.24f, 0.24f),
			new Vector2 (     0, 0.24f),
			new Vector2 ( 0.24f, 0.24f),
			new Vector2 (-0.24f,-0.24f),
			new Vector2 (     0,-0.24f),
			new Vector2 ( 0.24f,-0.24f)
		}
	};

	private Vector3[] Scales = {
		new Vector3 (1, 1, 0),
		new Vector3 (0.8f, 0.8f, 0),
		new Vector3 (0.78f, 0.78f, 0)
	};

	// Use this for initialization
	void Start () {

	}

	public void Init(int _max){
		MistakeMax = _max;
		MistakeCount = 0;
		Mistakes = new SpriteRenderer[MistakeMax];
		// The template is the second sprite renderer found among this object and its children.
		MistakeBase = GetComponentsInChildren<SpriteRenderer> () [1];
		GameOver = false;

		for (int i = 0; i < MistakeMax; i++) {
			// Slot 0 reuses the template, and each further slot is a clone parented to this
			// object.
			Mistakes[i] = (i == 0)? MistakeBase : Instantiate (MistakeBase, gameObject.transform); //позиция
			Mistakes[i].transform.position = new Vector2 (
				gameObject.transform.position.x + Pos[MistakeMax-4][i].x,
				gameObject.transform.position.y + Pos[MistakeMax-4][i].y);
			Mistakes[i].transform.localScale = Scales[MistakeMax-4];
		}
	}

	public void AddMistake(){
		// With a maximum of 4, four calls fill the slots, and the fifth reports game over just
		// once, guarded by the flag.
		if (MistakeCount >= MistakeMax) {
			if (!GameOver) {
				GameOver = true;
				SendGameOver ();
			}
			return;
		}
		Mistakes [MistakeCount].sprite = Frames [1];
		// The frame pops to 1.5 and then eases back to the layout's scale.
		Mistakes [MistakeCount].transform.localScale = new Vector2 (1.5f, 1.5f);
		iTween.ScaleTo (Mistakes [MistakeCount].gameObject, iTween.Hash ("scale", Scales[MistakeMax-4], "time", 1.5f, "easetype", iTween.EaseType.easeOutElastic));
		MistakeCount++;
	}

	public int GetMistakeCount(){
		return MistakeCount;
	}

	/// <summary>
	/// The count resets and every frame shows its ok sprite again.
	/// </summary>
	public void Restart(){
		MistakeCount = 0;
		foreach (SpriteRenderer mistake in Mistakes) {
			mistake.sprite = Frames [0];
		}
	}

	private void SendGameOver(){
		gameObject.transform.parent.parent.parent.GetComponent<ScreenMosaics> ().TooManyMistakes ();
	}
}
