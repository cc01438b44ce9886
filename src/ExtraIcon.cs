/*
 * Shows one of three icons; Hidden deactivates the object, and the Type value indexes Icons.
 */
using UnityEngine;

public class ExtraIcon : MonoBehaviour
{
	public enum Type { Hidden, Plus, Tick }
	[SerializeField] Sprite[] Icons;

	public void Set(Type _type)
	{
		gameObject.SetActive(_type != Type.Hidden);
		GetComponent<SpriteRenderer>().sprite = Icons[(int)_type];
	}
}
