// Stand-in for the engine's uGUI: RectTransform, Canvas, CanvasGroup and UnityEngine.UI's widgets; they hold values, nothing is drawn (engine stand-in).
namespace UnityEngine
{
	// Added with AddComponent<RectTransform>(), it replaces the plain Transform.
	public class RectTransform : Transform
	{
		[SerializeField] Vector2 m_SizeDelta = new Vector2(100f, 100f);

		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	public class CanvasGroup : Behaviour
	{
		[SerializeField] float m_Alpha = 1f;

		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp(value, 0f, 1f); } }
	}
}

namespace UnityEngine.UI
{
	public struct ColorBlock
	{
		public Color normalColor;
		public Color highlightedColor;
	}

	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		[SerializeField] float m_FillAmount = 1f;

		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp(value, 0f, 1f); } }
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		public ColorBlock colors = new ColorBlock { normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f) };
	}

	public class Button : Selectable
	{
	}

	public class Toggle : Selectable
	{
		public bool isOn = true;
	}

	public class Slider : Selectable
	{
		public float minValue;
		public float maxValue = 1f;
		[SerializeField] float m_Value;

		/// <summary>
		/// Setting value fires no change event, unlike Unity's Slider, whose value setter invokes
		/// onValueChanged.
		/// </summary>
		public float value { get { return Mathf.Clamp(m_Value, minValue, maxValue); } set { m_Value = Mathf.Clamp(value, minValue, maxValue); } }
	}
}
