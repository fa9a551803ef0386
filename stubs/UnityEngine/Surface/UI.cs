// Stand-in for Unity's UI (UnityEngine.UI) and Canvas: state only, plus Button's click rule.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay }

	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : MonoBehaviour
	{
		[SerializeField]
		Color m_Color = Color.white;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		[SerializeField]
		string m_Text = string.Empty;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}
	}

	public class Image : MaskableGraphic
	{
		[SerializeField]
		Sprite m_Sprite;
		[SerializeField]
		float m_FillAmount = 1f;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}

		// Sizes the RectTransform to the sprite's pixel size.
		public void SetNativeSize()
		{
			// Only sizeDelta is set; Unity's Image also moves anchorMax onto anchorMin.
			RectTransform rectTransform = GetComponent<RectTransform>();
			if (m_Sprite != null && rectTransform != null)
				rectTransform.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
		}
	}

	[Serializable]
	public struct Navigation
	{
		public enum Mode { None = 0, Automatic = 3 }

		[SerializeField]
		Mode m_Mode;

		public Mode mode
		{
			get { return m_Mode; }
			set { m_Mode = value; }
		}

		public static Navigation defaultNavigation
		{
			get { return new Navigation { m_Mode = Mode.Automatic }; }
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class Selectable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		[SerializeField]
		Navigation m_Navigation = Navigation.defaultNavigation;
		[SerializeField]
		bool m_Interactable = true;

		public Navigation navigation
		{
			get { return m_Navigation; }
			set { m_Navigation = value; }
		}

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public virtual bool IsInteractable()
		{
			return m_Interactable;
		}

		protected bool IsActive()
		{
			return isActiveAndEnabled;
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField]
		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}

		// As in Unity: only a left click on an active, enabled and interactable button invokes onClick.
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			if (!IsActive() || !IsInteractable())
				return;
			m_OnClick.Invoke();
		}
	}

	public class Slider : Selectable
	{
		[SerializeField]
		float m_Value;

		public virtual float value
		{
			get { return m_Value; }
			// Always clamped to 0..1 here; Unity clamps to minValue..maxValue, which start at 0
			// and 1.
			set { m_Value = Mathf.Clamp01(value); }
		}
	}

	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : MonoBehaviour
	{
		public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }

		public ScaleMode uiScaleMode = ScaleMode.ConstantPixelSize;
		public Vector2 referenceResolution = new Vector2(800, 600);
		public float matchWidthOrHeight;
	}

	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : MonoBehaviour
	{
	}
}
