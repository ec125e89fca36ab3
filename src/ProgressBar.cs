using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    // Editor interface
    public RectTransform FillArea;
    public Sprite FillImage;

    public int Max;
    /// <summary>
    /// Applied once in Start. Later changes need SetValue.
    /// </summary>
    [Range(0f, 4f)] public float ValueInInspector = 0f;

    // The width of a single bar
    float FillImageWidth;

    // The maximum width of the bar when fill is at 100%
    float TotalWidth
    {
        get
        {
            return FillImageWidth * Max;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        RectTransform rect = GetComponent<RectTransform>();
        // The sprite is scaled to the bar's height, keeping its aspect ratio. For example, a 20x40
        // sprite in an 80-high bar gives a width of 40.
        FillImageWidth = FillImage.rect.width * (rect.rect.height / FillImage.rect.height);

        // SetWidth
        rect.sizeDelta = new Vector2( TotalWidth, rect.sizeDelta.y );

        CreateFillImages();

        SetValue(ValueInInspector);
    }

    // Creates a prototype Image and instantiates it several times
    void CreateFillImages()
    {
        Image prototype = FillArea.GetComponentInChildren<Image>();

        prototype.sprite = FillImage;
        prototype.rectTransform.sizeDelta = new Vector2(FillImageWidth, prototype.rectTransform.sizeDelta.y);

        // The prototype fills slot 0, so copies start at slot 1 and are placed one image width
        // apart.
        for (int i = 1; i < Max; i++)
        {
            Image img = Instantiate<GameObject>(prototype.gameObject, FillArea).GetComponent<Image>();
            img.rectTransform.anchoredPosition = new Vector2(i * FillImageWidth, 0f);
        }
    }

    // Sets the value of the fill area, clamps it between 0 and MAX
    public void SetValue(float value)
    {
        value = Mathf.Clamp(value, 0f, Max);
        
        // For example, value 2.5 with Max 4 gives a fraction of 0.625 of the full width.
        float fraction = value / Max;

        FillArea.sizeDelta = new Vector2(TotalWidth * fraction, FillArea.sizeDelta.y);
    }
}
