using UnityEngine;
using TMPro;

/// <summary>
/// Sets a text and picks the largest font size, from maxFontSize down to minFontSize, at which the
/// text is estimated to fit its rect. Uses textMesh, or the TextMeshProUGUI on this object when
/// none is assigned.
/// </summary>
public class FontSizer_TMP : MonoBehaviour {

    /// <summary>
    /// Average glyph width and line height as fractions of the font size.
    /// </summary>
    private const float Char_Width_Ratio = 0.55f;
    private const float Line_Height_Ratio = 1.2f;

    public TextMeshProUGUI textMesh;
    public float maxFontSize = 60f;
    public float minFontSize = 20f;

    public void UpdateText(string text) {
        if (textMesh == null) {
            textMesh = GetComponent<TextMeshProUGUI>();
        }

        textMesh.text = text;

        Rect pixelSize = UITools.GetRectTransformPixelSize(textMesh.rectTransform);
        // A rect that is not laid out yet has no size to fit to, so the largest size is kept.
        if (pixelSize.width <= 0 || pixelSize.height <= 0) {
            textMesh.fontSize = maxFontSize;
            return;
        }

        float fontSize = maxFontSize;
        while (fontSize > minFontSize && !Fits(text, fontSize, pixelSize.width, pixelSize.height)) {
            fontSize -= 1f;
        }
        textMesh.fontSize = Mathf.Max(fontSize, minFontSize);
    }

    /// <summary>
    /// Each paragraph wraps into lines of width / (size * 0.55) characters; the lines together
    /// must be no taller than the rect. Example: 100 characters at size 20 in a 550 x 100 rect
    /// need 2 lines of 24 px, which fit.
    /// </summary>
    private bool Fits(string text, float fontSize, float width, float height) {
        int charsPerLine = Mathf.Max(1, Mathf.FloorToInt(width / (fontSize * Char_Width_Ratio)));
        int lines = 0;
        foreach (string paragraph in (text ?? string.Empty).Split('\n')) {
            int visibleChars = Typewriter.CountVisibleCharacters(paragraph);
            lines += Mathf.Max(1, Mathf.CeilToInt(visibleChars / (float)charsPerLine));
        }
        return lines * fontSize * Line_Height_Ratio <= height;
    }
}
