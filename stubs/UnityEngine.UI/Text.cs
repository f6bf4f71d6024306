// Stand-in for UnityEngine.UI (Text), written from the game's calls.
namespace UnityEngine.UI
{
    /// <summary>A UI label: the string it shows.</summary>
    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";

        public string text { get => m_Text; set => m_Text = value; }
    }
}
