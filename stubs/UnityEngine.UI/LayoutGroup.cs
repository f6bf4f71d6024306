// Stand-in for UnityEngine.UI (HorizontalOrVerticalLayoutGroup, HorizontalLayoutGroup), written from the game's calls.
namespace UnityEngine.UI
{
    /// <summary>Lays out its children in a row or column with this spacing between them.</summary>
    public class HorizontalOrVerticalLayoutGroup : MonoBehaviour
    {
        [SerializeField] private float m_Spacing;

        public float spacing { get => m_Spacing; set => m_Spacing = value; }
    }

    /// <summary>Lays out its children in a row.</summary>
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
