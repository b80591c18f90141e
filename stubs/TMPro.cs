// Stand-in for TextMesh Pro's UI text (TMPro.TextMeshProUGUI): keeps the text exactly as given,
// rich-text tags included; colour comes from Graphic. Nothing is rendered.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        [SerializeField] string m_text = "";

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }
    }
}
