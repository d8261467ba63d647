// Stand-in for the Unity engine: Renderer, the base of renderers. Keeps its materials and shadow
// settings; nothing is drawn.
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] private bool m_Enabled = true;
		[SerializeField] private Material[] m_Materials = new Material[0];
		[SerializeField] private ShadowCastingMode m_CastShadows = ShadowCastingMode.On;
		[SerializeField] private bool m_ReceiveShadows = true;
		[SerializeField] private int m_SortingOrder;
		// Materials handed out by .material/.materials are this renderer's own copies.
		[System.NonSerialized] private bool m_Instanced;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isVisible { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }
		public ShadowCastingMode shadowCastingMode { get { return m_CastShadows; } set { m_CastShadows = value; } }
		public bool receiveShadows { get { return m_ReceiveShadows; } set { m_ReceiveShadows = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0)
					m_Materials = new Material[1];
				m_Materials[0] = value;
				m_Instanced = false;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set
			{
				m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
				m_Instanced = false;
			}
		}

		private void Instance()
		{
			if (m_Instanced)
				return;
			for (int i = 0; i < m_Materials.Length; i++)
			{
				if (m_Materials[i] != null)
				{
					Material copy = new Material(m_Materials[i]);
					copy.name = m_Materials[i].name + " (Instance)";
					m_Materials[i] = copy;
				}
			}
			m_Instanced = true;
		}

		public Material material
		{
			get
			{
				Instance();
				// A renderer with no material of its own (one the code added) gets a blank one, as nothing is drawn.
				if (m_Materials.Length == 0)
					m_Materials = new Material[1];
				if (m_Materials[0] == null)
					m_Materials[0] = new Material((Shader)null);
				return m_Materials[0];
			}
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				Instance();
				return (Material[])m_Materials.Clone();
			}
			set { sharedMaterials = value; }
		}
	}
}
