/*
 * Animates a pet's head, eyelids and mouth. Start looks up the parts by their fixed child index
 * and, after 2 seconds, starts blink and talk loops that re-arm themselves through iTween's
 * oncomplete callback. Update tilts the head toward the mouse position each frame.
 */
using UnityEngine;

public class Pet : MonoBehaviour {

	private SpriteRenderer[] Body; //Eyes and head

	private int IdEyes = 4;
	private int IdEyelids = 6;
	private int IdMouth = 7;
	private SpriteRenderer Head;

	void Start () {		
		// The parts come in child order, including inactive ones, so the fixed indexes depend on
		// how the hierarchy is built.
		Body = GetComponentsInChildren<SpriteRenderer>(true);
		Head = Body [2];

		Body[IdEyelids].gameObject.SetActive (false);
		Body[IdMouth].material.color = new Color (1, 1, 1, 0);

		Invoke ("Blink", 2);
		Invoke ("Talk", 2);
	}

	public void Rotate(){
		
		// The head tips to the side opposite its current rotation, 5 to 7 or -3 to -5 degrees,
		// because integer Random.Range(0, 3) gives 0 to 2.
		float angle = Head.transform.rotation.z <= 0? 5 + Random.Range(0, 3) : -3 - Random.Range(0, 3);
		iTween.RotateTo (Head.gameObject, iTween.Hash ("z", angle, "time", 2 + Random.Range(0, 3), "delay", 3 + Random.Range(0, 3), "easetype", iTween.EaseType.easeInOutSine, "oncomplete", "Rotate", "oncompletetarget", gameObject));
	}

	public void Blink(){
		Body [IdEyelids].gameObject.SetActive (true);
		// Each cycle resets the eyelids to transparent and then fades them in after a 3 to 5
		// second delay.
		Body [IdEyelids].material.color = new Color (1, 1, 1, 0);
		float alpha = (Body [IdEyelids].material.color.a == 0) ? 1 : 0;
		iTween.ColorTo (Body [IdEyelids].gameObject, iTween.Hash ("a", alpha, "time", 0.35f, "delay", alpha==0? 0: 3 + Random.Range(0, 3), "easetype", iTween.EaseType.easeInOutSine, "oncomplete", "Blink", "oncompletetarget", gameObject));
	}

	public void Talk(){
		// The mouth alpha toggles: showing it waits 3 to 6 seconds, and hiding it waits 2 seconds.
		float alpha = (Body [IdMouth].material.color.a == 0) ? 1 : 0;
		iTween.ColorTo (Body [IdMouth].gameObject, iTween.Hash ("a", alpha, "time", 0.5f, "delay", alpha==0? 2f: 3 + Random.Range(0, 4), "easetype", iTween.EaseType.easeInOutSine, "oncomplete", "Talk", "oncompletetarget", gameObject));
	}

	void Update () {
		float x = Reg.MousePos.x - 6.84f;
		float y = Reg.MousePos.y + 3.84f;
		// Taking absolute values keeps the ratio non-negative, so atan stays between 0 and about
		// 1.57 radians, and the tilt runs from -2 to about 9 degrees.
		x = Mathf.Abs (x);
		y = Mathf.Abs (y);

		if (x == 0) {
			// This guard stops a divide by zero when the mouse is straight above or below the
			// pivot.
			x = 0.001f;
		}

		Head.transform.eulerAngles = new Vector3 (0, 0, -2 + 7 * Mathf.Atan (y / x));
	}
}
