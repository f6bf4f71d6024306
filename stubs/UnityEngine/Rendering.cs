// Stand-in for Unity's UnityEngine (Renderer, Material, ParticleSystem, Sprite), written from the game's calls.

namespace UnityEngine
{
    /// <summary>Draws its object; material gives this renderer its own copy of its shared material on first use (a clone shares it until then).</summary>
    public class Renderer : Component
    {
        [SerializeField]
        private Material m_SharedMaterial;
        [SerializeField]
        private bool m_Enabled = true;
        private Material instanceMaterial;

        public Material material
        {
            get
            {
                if (instanceMaterial == null)
                {
                    instanceMaterial = m_SharedMaterial == null ? new Material() : Instantiate(m_SharedMaterial);
                }
                return instanceMaterial;
            }
            set
            {
                m_SharedMaterial = value;
                instanceMaterial = value;
            }
        }

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }

    public class Material : Object
    {
        [SerializeField]
        private Color m_Color = new Color(1, 1, 1, 1);

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public class ParticleSystem : Component
    {
        public void Stop()
        {
        }
    }

    /// <summary>An image asset; the host makes blank ones with new Sprite().</summary>
    public class Sprite : Object
    {
    }
}
