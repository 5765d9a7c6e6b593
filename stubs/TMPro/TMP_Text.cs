// Stand-in for TMPro.TMP_Text: a text element's string, visible character count and font size as plain state; draws nothing.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        private string _text = string.Empty;

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; }
        }

        /// <summary>How many characters of text show; a typewriter raises it one by one.</summary>
        public int maxVisibleCharacters { get; set; } = 99999;

        public float fontSize { get; set; } = 36f;
    }
}
