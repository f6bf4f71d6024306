// Stand-in for UnityEngine.UI (Graphic), written from the game's calls.
namespace UnityEngine.UI
{
    /// <summary>Base of the visible UI elements: a colour and the element's RectTransform.</summary>
    public class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public Color color { get => m_Color; set => m_Color = value; }

        /// <summary>The RectTransform on the same object, added if the object has none yet.</summary>
        public RectTransform rectTransform
        {
            get
            {
                RectTransform rt = GetComponent<RectTransform>();
                if (rt == null)
                {
                    rt = gameObject.AddComponent<RectTransform>();
                }
                return rt;
            }
        }
    }
}
