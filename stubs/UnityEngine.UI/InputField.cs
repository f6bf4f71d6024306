// Stand-in for UnityEngine.UI (InputField), written from the game's calls.
namespace UnityEngine.UI
{
    /// <summary>A text entry box: the text typed (the host sets it) and whether it has focus (it is the selected control).</summary>
    public class InputField : Selectable
    {
        [SerializeField] private string m_Text = "";

        public string text { get => m_Text; set => m_Text = value; }

        public bool isFocused => IsSelected;
    }
}
