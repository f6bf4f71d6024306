// Stand-in for UnityEngine.UI (Selectable), written from the game's calls.
namespace UnityEngine.UI
{
    /// <summary>Base of the UI controls: whether it can be used, its Image, and selection (one control is selected at a time).</summary>
    public class Selectable : MonoBehaviour
    {
        private static Selectable selected;

        [SerializeField] private bool m_Interactable = true;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        /// <summary>The Image on the same object.</summary>
        public Image image => GetComponent<Image>();

        /// <summary>True while this control is the selected one.</summary>
        internal bool IsSelected => selected == this;

        /// <summary>Makes this the selected control.</summary>
        public void Select()
        {
            selected = this;
        }
    }
}
