/*
 * Base for popup windows: Start calls Init, which localizes the labels and finds the CanvasGroup,
 * the inner window canvas and the buttons, then Open fades the group in and springs the window
 * from 0.75 to full size. CloseParam reverses this and, when the fade ends, calls the method named
 * in _onClose, Destroy by default.
 */
using UnityEngine;
using UnityEngine.UI;

public class WBase : MonoBehaviour
{
	protected Button[] buttons;
	protected CanvasGroup cg;
	protected Component window;
	protected string[] labels;
	protected bool isLoaded;
	/// <summary>
	/// Index into the CanvasGroup's Canvas components; GetComponentsInChildren includes a Canvas on
	/// the object itself, so 1 usually means the first nested one.
	/// </summary>
	protected int first_window = 1;

	protected virtual void Start()
	{
		Init();
		Open();
	}

	protected virtual void Init()
	{
		Text[] text = gameObject.GetComponentsInChildren<Text>();
		if(labels != null && text != null)
			for(int i = 0; i < labels.Length && i < text.Length; ++i)
			{
				text[i].text = Loc.GetString(labels[i]);
				FitText(text[i]);
			}

		cg = GetComponent<CanvasGroup>();
		cg.alpha = 0;
		window = cg.GetComponentsInChildren<Canvas>()[first_window];
		window.transform.localScale = new Vector2(0.75f, 0.75f);
		buttons = cg.GetComponentsInChildren<Button>();
	}

	protected virtual void Open()
	{
		cg.alpha = 0;
		SetActive(true);
		iTween.ScaleTo(window.gameObject, iTween.Hash("x", 1, "y", 1, "time", 1.2f, "easetype", iTween.EaseType.easeOutElastic));
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.5f, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "SetAlpha"));
		isLoaded = true;
	}

	public virtual void Continue() { CloseParam("Destroy", 0.25f, 0.2f); }
	public virtual void Close() { CloseParam("Destroy", 0.25f, 0.2f); }

	public void CloseParam(string _onClose, float _time_scale = 0.25f, float _time_blend = 0.2f)
	{
		Reg.PlaySound("snd_click");
		// Buttons are disabled so no further clicks land during the closing fade.
		foreach(Button button in buttons)
			button.enabled = false;
		iTween.ScaleTo(window.gameObject, iTween.Hash("x", 0.75f, "y", 0.75f, "time", _time_scale, "easetype", iTween.EaseType.easeInOutSine));
		iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", _time_blend, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "SetAlpha", "oncomplete", _onClose));
	}

	protected virtual void Destroy()
	{
		iTween.Stop(window.gameObject);
		iTween.Stop(gameObject);
		Object.Destroy(gameObject);
	}

	protected void SetActive(bool _active)
	{
		gameObject.SetActive(_active);
	}

	protected void SetAlpha(float _alpha)
	{
		cg.alpha = _alpha;
	}

	void FitText(Text _txt)
	{
		// Shrinks the font a point at a time until the text fits its rect's height.
		while(_txt.preferredHeight > _txt.rectTransform.rect.height)
			_txt.fontSize--;
	}
}
