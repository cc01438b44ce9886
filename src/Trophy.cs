/*
 * Open shows the second of Sprites; when animated, it also shrinks from 1.5 times its scale to its
 * own over one second with an elastic ease and plays the token sound.
 */
using UnityEngine;

public class Trophy : MonoBehaviour
{
	[SerializeField] Sprite[] Sprites;
	[SerializeField] TextMesh Count;
	private int Id;

	public void SetId(int _id) { Id = _id; }

	public void Open(bool _animate)
	{
		GetComponent<SpriteRenderer>().sprite = Sprites[1];
		if(_animate)
		{
			iTween.ScaleFrom(gameObject, iTween.Hash("x", 1.5f, "y", 1.5f, "time", 1f, "easetype", iTween.EaseType.easeOutElastic));
			Reg.PlaySound("snd_token");
		}
	}

	public void SetCount(string _count) { Count.text = _count; }
}
