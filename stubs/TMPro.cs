// Stand-in for TextMeshPro (TMPro): a text component that keeps its text. Not its code.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour { public string text; }
}
