// Stand-in for TextMesh Pro's UI text (TMPro): the text it shows.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}
