using System.Collections;
using UnityEngine;
using TMPro;

/// <summary>
/// Reveals a text one character at a time through maxVisibleCharacters. Uses textMesh, or the
/// TextMeshProUGUI on this object when none is assigned. Runs on real time, so it also types
/// while the game is paused.
/// </summary>
public class Typewriter : MonoBehaviour {

    public TextMeshProUGUI textMesh;
    public float secondsPerCharacter = 0.03f;

    private bool _jumpToEnd;

    public IEnumerator TextTypewriterRoutine() {
        if (textMesh == null) {
            textMesh = GetComponent<TextMeshProUGUI>();
        }

        _jumpToEnd = false;
        int totalCharacters = CountVisibleCharacters(textMesh.text);

        for (int shown = 0; shown < totalCharacters && !_jumpToEnd; shown++) {
            textMesh.maxVisibleCharacters = shown;
            yield return new EpicUtils.WaitForRealSeconds(secondsPerCharacter);
        }

        textMesh.maxVisibleCharacters = totalCharacters;
    }

    /// <summary>
    /// Shows the whole text now; a running routine ends at its next step.
    /// </summary>
    public void JumpToEnd() {
        _jumpToEnd = true;

        if (textMesh != null) {
            textMesh.maxVisibleCharacters = CountVisibleCharacters(textMesh.text);
        }
    }

    /// <summary>
    /// Counts characters as TextMesh Pro shows them: rich text tags are not shown, except a sprite
    /// tag, which is one character. "Get <color=orange>3</color>!" counts 6.
    /// </summary>
    public static int CountVisibleCharacters(string text) {
        if (string.IsNullOrEmpty(text)) {
            return 0;
        }

        int count = 0;
        int i = 0;
        while (i < text.Length) {
            int tagEnd = text[i] == '<' ? text.IndexOf('>', i) : -1;
            if (tagEnd > i) {
                if (string.CompareOrdinal(text, i, "<sprite", 0, 7) == 0) {
                    count++;
                }
                i = tagEnd + 1;
            } else {
                count++;
                i++;
            }
        }
        return count;
    }
}
