// Stand-in for TextMesh Pro, written for this project: a text and its colour, nothing drawn.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text = "";
        public Color color = new Color(1, 1, 1, 1);
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
