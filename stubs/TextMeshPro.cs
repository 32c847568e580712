// Stand-in for TextMeshPro: a UI text component that only keeps its string (nothing is rendered).
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";
    }
}
