/*
 * Shows the end-of-level summary. With no stars, Init builds a retry layout; otherwise it fades in
 * the mosaic picture, waits, shows the window and pops the stars in one at a time. OpenStar chains
 * itself through iTween completion callbacks, counting down from StarsCount. Close fades out
 * through CloseSummary and then calls GoToMap by name, which stops any remaining tweens, closes
 * the parent ScreenMosaics if there is one, and destroys the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class WSummary : WBase
{
	#region Methods
    [SerializeField]
    private Image[] Stars;
    private CanvasGroup WindowCG;
    [SerializeField]
    private WSummaryPicture Picture;
    private int StarsCount;
    /// <summary>
    /// Base start-up is left to Init(int), which runs it only after choosing labels for the
    /// outcome.
    /// </summary>
    protected override void Start()
    {
        //DON'T call Base
    }

    public void Init(int _stars_count)
    {
        print(_stars_count);

        StarsCount = _stars_count;

        foreach (Image star in Stars)
        {
            star.gameObject.SetActive(false);
        }

        // Zero stars means a failed level: it uses the retry labels, lowers the music and never
        // shows the picture.
        if (StarsCount == 0)
        {
            Reg.PlaySound("snd_try");

            Reg.AudioMusic.GetComponent<AudioManager>().VolumeDown(3.5f);
            

            labels = new string[] { "LEVEL", "", "TRY_AGAIN", "" };

            Image[] images = GetComponentsInChildren<Image>();
            // Hides every child image except the first two and the last two; with 7 images,
            // indexes 2 to 4 are hidden.
            for (int i = 2; i < images.Length - 2; i++)
            {
                images[i].gameObject.SetActive(false);
            }
            base.Start();

            Text txt = gameObject.GetComponentsInChildren<Text>()[0];
            txt.text += " " + Reg.LevelToLoad;
        }
        else
        {
            Reg.PlaySound("snd_win");
            Reg.AudioMusic.GetComponent<AudioManager>().VolumeDown(5);

            // The win labels use a result key for this level, such as RESULT_4 for level 4, plus
            // three task keys.
            labels = new string[] { "RESULT_" + Reg.LevelToLoad, "TASK_0", "TASK_1", "TASK_2" };

            Init();
            window.transform.localScale = new Vector2(1, 1);
            window.gameObject.SetActive(false);

            Picture = GetComponentInChildren<WSummaryPicture>();
            Picture.Show();

            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 0,
                "to", 1,
                "time", 0.5f,
                "easetype", iTween.EaseType.easeOutQuad,
                "onupdate", "SetAlpha"));

            // This ScaleTo gives no target scale, so it acts as a 4-second timer whose completion
            // calls ShowWindow.
            iTween.ScaleTo(gameObject, iTween.Hash(
                "time", 4f,
                "easetype", iTween.EaseType.easeOutQuad,
                "oncomplete", "ShowWindow"));
        }
    }

    private void ShowWindow()
    {
        SetActive(true);

        WindowCG = window.GetComponent<CanvasGroup>();
        WindowCG.alpha = 0;
        // Drops the window 1.3 units before it fades in through its own CanvasGroup.
        window.transform.position = new Vector2(window.transform.position.x, window.transform.position.y - 1.3f);
        window.gameObject.SetActive(true);

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0,
            "to", 1,
            "time", 1f,
            "easetype", iTween.EaseType.easeOutQuad,
            "onupdate", "SetAlphaWindow",
            "oncomplete", "OpenStar",
            "oncompleteparams", StarsCount));
    }

    private void SetAlphaWindow(float _alpha)
    {
        WindowCG.alpha = _alpha;
    }

    /// <summary>
    /// _star counts down from StarsCount, and the star index is StarsCount - _star. With 3 stars,
    /// calls with 3, 2 and 1 open Stars[0], Stars[1] and Stars[2], and a call with 0 ends the
    /// chain. Only the first star waits 0.25 s.
    /// </summary>
    private void OpenStar(float _star)
    {
        if (_star > 0)
        {
            GameObject star = Stars[StarsCount - (int)_star].gameObject;
            star.SetActive(true);
            star.transform.localScale = new Vector2(0, 0);
            // The tween runs on the star, so oncompletetarget sends the next OpenStar call back to
            // this object.
            iTween.ScaleTo(star, iTween.Hash(
                "x", 1f,
                "y", 1f,
                "time", 1.1f,
                "delay", _star == StarsCount ? 0.25f: 0,
                "easetype", iTween.EaseType.easeOutBack,
                "oncomplete", "OpenStar",
                "oncompleteparams", _star - 1,
                "oncompletetarget", gameObject));

            // Each star gets a particle ring parented to it, drawn at sorting order 200 and
            // destroyed after ten times its main duration.
            ParticleSystem ps = Instantiate(Resources.Load<ParticleSystem>("ParticlesRing"), star.transform.position, new Quaternion(), star.transform);
            ps.GetComponent<Renderer>().sortingOrder = 200;

            Destroy(ps.gameObject, ps.main.duration * 10);

            Reg.PlaySound("snd_token");
        }
    }

    private void CloseSummary(string _onClose, float _time_scale = 0.25f, float _time_blend = 0.2f)
    {
        //BACK
        Reg.PlaySound("snd_click");

        // The target y is 0 for the retry layout and -0.5 for the win layout; after the fade, the
        // method named by _onClose is called.
        iTween.MoveTo(window.gameObject, iTween.Hash(
            "y", StarsCount == 0 ? 0 : -0.5f,
            "time", _time_scale,
            "easetype", iTween.EaseType.easeOutQuad));

        iTween.ScaleTo(window.gameObject, iTween.Hash(
            "x", 0.75f,
            "y", 0.75f,
            "time", _time_scale,
            "easetype", iTween.EaseType.easeOutQuad));

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 1,
            "to", 0, "time", _time_blend,
            "easetype", iTween.EaseType.easeOutQuad,
            "onupdate", "SetAlpha",
            "oncomplete", _onClose));

        Picture.Hide();
    }

    override public void Close()
    {
        CloseSummary("GoToMap");
    }

    public void GoToMap()
    {
        // Stopping the tweens on both objects keeps pending iTween callbacks from running after
        // the window is gone.
        iTween.Stop(gameObject);
        iTween.Stop(window.gameObject);

        SetActive(false);

        ScreenMosaics sm = transform.parent.gameObject.GetComponent<ScreenMosaics>();
        if (sm != null)
        {
            sm.Close();
        }
        
        Destroy();
    }
    #endregion
}
