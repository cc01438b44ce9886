/*
 * Builds a small copy of the mosaic from Reg.Matrix on start, then animates it for the summary.
 * Show fades it in, shrinks it and raises it, and Hide shrinks it further when the summary closes.
 * Cell sprites come from imagesCells on the ScreenMosaics two levels up, indexed directly by each
 * matrix value.
 */
using UnityEngine;
using UnityEngine.UI;

public class WSummaryPicture : MonoBehaviour
{
    #region Methods
    private Image CellBase;
    private CanvasGroup PictureCG;
    private ScreenMosaics Parent;
	private void Start ()
    {
        CellBase = GetComponentInChildren<Image>();
        PictureCG = GetComponent<CanvasGroup>();
        Parent = gameObject.transform.parent.parent.GetComponent<ScreenMosaics>();
        PictureCG.alpha = 0;

        // CellBase is the template and starts hidden. A non-zero cell (0,0) reuses it, each other
        // non-zero cell gets a copy, and zero cells stay empty.
        CellBase.gameObject.SetActive(false);
        for (var x = 0; x < Reg.Matrix_X; x++)
        {
            for (var y = 0; y < Reg.Matrix_Y; y++)
            {
                if (Reg.Matrix[x, y] != 0)
                {
                    Image mosaic = x == 0 && y == 0 ? CellBase : Instantiate(CellBase, gameObject.transform);
                    mosaic.gameObject.SetActive(true);

                    // Columns run right and rows run down from the offsets; with CellSize 0.5 and
                    // offsets (-1, 2), cell (2, 1) lands at (0, 1.5).
                    float px = Reg.CellSize * x + Reg.CellsOffX;
                    float py = -(Reg.CellSize * y) + Reg.CellsOffY;

                    mosaic.transform.position = new Vector2(px, py);
                    mosaic.sprite = Parent.imagesCells[Reg.Matrix[x, y]];
                }
            }
        }
    }

    public void Show()
    {
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0,
            "to", 1,
            "time", 2f,
            "easetype", iTween.EaseType.easeOutQuad,
            "onupdate", "SetAlpha"));

        iTween.ScaleTo(gameObject, iTween.Hash(
            "x", 0.33f,
            "y", 0.33f,
            "time", 4f,
            "easetype", iTween.EaseType.easeOutQuart));

        // The move starts 1.5 s in, so the picture fades and shrinks before rising to (0, 2.75).
        iTween.MoveTo(gameObject, iTween.Hash(
            "x", 0f,
            "y", 2.75f,
            "time", 2.5f,
            "delay", 1.5f,
            "easetype", iTween.EaseType.easeOutQuint));
    }

    public void Hide()
    {
        // The target scale is 0.2475, below the 0.33 that Show reaches.
        iTween.ScaleTo(gameObject, iTween.Hash(
            "x", 0.25f * 0.99f,
            "y", 0.25f * 0.99f,
            "time", 0.25f,
            "easetype", iTween.EaseType.easeOutQuad));

        iTween.MoveTo(gameObject, iTween.Hash(
            "x", 0f,
            "y", 2.4f,
            "time", 0.25f,
            "easetype", iTween.EaseType.easeOutQuad));
    }

    protected void SetAlpha(float _alpha)
    {
        PictureCG.alpha = _alpha;
    }
	#endregion
}
