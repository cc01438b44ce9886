/*
 * Popup offering to buy a bonus or decor item. Setup fills the sprites, the price and the button
 * state, Start initializes and opens the window, and Upgrade closes it and reports the purchase to
 * the parent object through SendMessage. Closing always runs a fade whose completion calls a
 * method by name, either Destroy directly or a Buy method that messages the parent and then
 * destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class WUpgradePopup : MonoBehaviour
{
    #region Methods
    public Image[] Images;
    public Text TextComment;
    public Button ButtonUpgrade;
    Button[] buttons;
    CanvasGroup cg;
    Component window;

    /// <summary>
    /// The button's original sprite, cached on the first Enabled assignment so that a later true
    /// can restore it after the disabled sprite was swapped in.
    /// </summary>
    Sprite NormSprite;

    void Start()
    {
        Init();
        Open();
    }

    public void Open()
    {
        cg.alpha = 0;
        
        iTween.ScaleTo(window.gameObject, iTween.Hash(
            "x", 1f,
            "y", 1f,
            "time", 1.2f,
            "easetype", iTween.EaseType.easeOutBack));

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0,
            "to", 1,
            "time", 0.5f,
            "easetype", iTween.EaseType.easeOutQuad,
            "onupdate", "SetAlpha"));
    }

    public void Close()
    {
        CloseParam("Destroy");
    }

    public bool Enabled
    {
        set
        {
            if (NormSprite == null)
            {
                NormSprite = ButtonUpgrade.GetComponent<Image>().sprite;
            }

            ButtonUpgrade.enabled = value;
            if (value)
            {
                ButtonUpgrade.GetComponent<Image>().sprite = NormSprite;
                TextComment.gameObject.SetActive(false);
            }
            else
            {
                // The disabled look uses the button's disabledSprite; the comment text is set, but
                // its visibility is left as it is.
                ButtonUpgrade.GetComponent<Image>().sprite = ButtonUpgrade.spriteState.disabledSprite;

                TextComment.text = Loc.GetString("GIVE_ME_A_MONEY");
            }
        }
    }
    GameObject parent;
    bool isBuff;
    int numItem;
    int price;
    public void Setup(GameObject _parent, bool _is_buff, int _num_item, int _price)
    {
        parent = _parent;
        isBuff = _is_buff;
        numItem = _num_item;
        price = _price;

        // The button state follows whether Reg.Bank covers the price.
        Enabled = Reg.Bank >= _price;
        ButtonUpgrade.GetComponentInChildren<Text>().text = price.ToString();
        if (isBuff)
        {
            // Bonus sprites use 9 slots per item and 3 per level: item 1 at level 2 shows index
            // 15, and the next-level image is index 18, or null when that index is past the array.
            Images[0].sprite = Reg.CachedBonuses[numItem * 9 + Reg.UpBuffs[numItem] * 3];
            Images[1].sprite = numItem * 9 + (Reg.UpBuffs[numItem] + 1) * 3 < Reg.CachedBonuses.Length ? Reg.CachedBonuses[numItem * 9 + (Reg.UpBuffs[numItem] + 1) * 3] : null;
        }
        else
        {
            Images[0].sprite = Reg.CachedUpgrades[numItem * 3];
        }

        // An owned item (a bonus priced -1, or a decor flagged 1) replaces the offer with a green
        // notice, centers the first image at x = 0 and hides the second image and the button.
        if ((isBuff && price == -1) || (!isBuff && Reg.UpDecors[numItem] == 1))
        {
            Enabled = false;
            TextComment.color = Color.green;
            TextComment.text = Loc.GetString("ITEM_IS");
            TextComment.gameObject.SetActive(true);
            TextComment.transform.position -= new Vector3(0, 0.33f, 0);

            Images[0].transform.position = new Vector2(0, Images[0].transform.position.y);
            Images[1].gameObject.SetActive(false);
            ButtonUpgrade.gameObject.SetActive(false);
        }
    }

    public void Upgrade()
    {
        if (isBuff)
        {
            CloseParam("BuyBonus");
        }
        else
        {
            CloseParam("BuyDecor");
        }
    }

    private void CloseParam(string _onClose, float _time_scale = 0.25f, float _time_blend = 0.2f)
    {
        Reg.PlaySound("snd_click");

        iTween.ScaleTo(window.gameObject, iTween.Hash(
           "x", 0.75f,
           "y", 0.75f,
           "time", _time_scale,
           "easetype", iTween.EaseType.easeOutQuad));

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 1,
            "to", 0,
            "time", _time_blend,
            "easetype", iTween.EaseType.easeOutQuad,
            "onupdate", "SetAlpha",
            "oncomplete", _onClose));
    }

    private void Init()
    {
        cg = GetComponent<CanvasGroup>();
        cg.alpha = 0;
        // The window is the second Canvas found under the CanvasGroup; it starts at 0.75 scale so
        // Open grows it to full size.
        window = cg.GetComponentsInChildren<Canvas>()[1];
        window.transform.localScale = new Vector3(0.75f, 0.75f, 1.0f);
    }

    private void BuyBonus()
    {
        // numItem goes to the parent object given to Setup before the popup destroys itself.
        parent.SendMessage("BuyBonus", numItem);
        Destroy();
    }

    private void BuyDecor()
    {
        parent.SendMessage("BuyDecor", numItem);
        Destroy();
    }

    void Destroy()
    {
        UnityEngine.Object.Destroy(gameObject);
    }

    void SetActive(bool _active)
    {
        gameObject.SetActive(_active);
    }

    void SetAlpha(float _alpha)
    {
        cg.alpha = _alpha;
    }
    #endregion
}
