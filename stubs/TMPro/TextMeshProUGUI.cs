// Stand-in for TMPro.TextMeshProUGUI: the UI text component; all its state is TMP_Text's.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
