/*
 * Shows a story popup. Start opens the window and slides the picture in, SetText fills a title and
 * a body sized to fit, and Close reverses the tweens and then calls Destroy. The window state
 * (labels, cg, window, buttons) is inherited, and iTween calls SetAlpha and Destroy on this object
 * by name.
 */
using UnityEngine;
using UnityEngine.UI;

public class WStory : WBase
{
    #region Methods
    [SerializeField]
    private Image Pic; 
    /// <summary>
    /// Starting position of Pic, kept so Close can slide it back from x = 3.5.
    /// </summary>
    private Vector3 PicPos;
    protected override void Start()
    {
        labels = new string[0];
        base.Init();
        Open();
        PicPos = Pic.transform.position;
        iTween.MoveTo(Pic.gameObject, iTween.Hash(
            "x", 3.5f,
            "time", 0.5f,
            "easetype", iTween.EaseType.easeOutQuad));
    }

    public void SetText(string _story_text)
    {
        Text txt = gameObject.GetComponentsInChildren<Text>()[0];
        // Reads Config.Tasks[LevelMax - 1], so LevelMax must be at least 1.
        txt.text = Loc.GetString("TITLE_STORY") + " " + Config.Tasks[Reg.LevelMax - 1].comix.ToString();

        txt = gameObject.GetComponentsInChildren<Text>()[1];
        txt.text = _story_text;
        // Shrinks the font one point at a time until the body fits the height of its box.
        while (txt.preferredHeight > txt.rectTransform.rect.height)
        {
            txt.fontSize--;
        }
    }

    protected virtual void Open()
    {
        cg.alpha = 0;

        SetActive(true);

        iTween.ScaleTo(window.gameObject, iTween.Hash(
            "x", 1f,
            "y", 1f,
            "time", 1.75f,
            "easetype", iTween.EaseType.easeOutBack));

        // MoveFrom starts the window at y = 2 and eases it back to its current place.
        iTween.MoveFrom(window.gameObject, iTween.Hash(
            "y", 2.0f,
            "time", 1.75f,
            "easetype", iTween.EaseType.easeOutBack));

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0,
            "to", 1,
            "time", 0.5f,
            "easetype", iTween.EaseType.easeOutQuad,
            "onupdate", "SetAlpha"));
    }

    override public void Close()
    {
        iTween.MoveTo(Pic.gameObject, iTween.Hash(
            "x", PicPos.x,
            "time", 0.5f,
            "easetype", iTween.EaseType.easeOutQuad));

        Reg.PlaySound("snd_click");

        // Disabled so that no second click lands during the closing tweens.
        foreach (Button button in buttons)
        {
            button.enabled = false;
        }

        iTween.MoveTo(window.gameObject, iTween.Hash(
            "y", 2.0f,
            "time", 0.35f,
            "easetype", iTween.EaseType.easeOutQuad));

        iTween.ScaleTo(window.gameObject, iTween.Hash(
            "x", 0.75f,
            "y", 0.75f,
            "time", 0.35f,
            "easetype", iTween.EaseType.easeOutQuad));

        // The fade ends before the 0.35 s move, then calls Destroy.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 1,
            "to", 0,
            "time", 0.25f,
            "easetype", iTween.EaseType.easeOutQuad,
            "onupdate", "SetAlpha",
            "oncomplete", "Destroy"));
    }
    #endregion
}
