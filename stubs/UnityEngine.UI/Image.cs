// Stand-in for UnityEngine.UI (Image), written from the game's calls.
namespace UnityEngine.UI
{
    /// <summary>A UI picture: its sprite and how much of it is filled (0..1).</summary>
    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }

        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }
}
