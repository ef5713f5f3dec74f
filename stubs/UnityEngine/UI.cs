// Stand-in for the Unity engine's UI (UnityEngine.UI): Text, Image, Selectable, Button, InputField,
// ScrollRect, Scrollbar. They hold values and raise their events; no layout, no drawing.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public abstract class Graphic : MonoBehaviour {
		[SerializeField] Color m_Color = Color.white;
		public virtual Color color { get => m_Color; set => m_Color = value; }
	}

	public class Text : Graphic {
		[SerializeField] string m_Text = "";
		public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
	}

	public class Image : Graphic {
		public Sprite sprite;
		[SerializeField] float m_FillAmount = 1;
		public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
	}

	public class Selectable : MonoBehaviour { }

	public class Button : Selectable, IPointerClickHandler {
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		// A click counts only on an active and enabled button.
		public virtual void OnPointerClick(PointerEventData eventData) {
			if (isActiveAndEnabled) onClick.Invoke();
		}
	}

	public class Scrollbar : Selectable {
		[SerializeField] float m_Value;
		public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
	}

	public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
		public RectTransform content;
		public Vector2 normalizedPosition;
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		// Dragging moves the content with the pointer.
		public virtual void OnDrag(PointerEventData eventData) { if (content != null) content.anchoredPosition += eventData.delta; }
		public virtual void OnEndDrag(PointerEventData eventData) { }
	}

	public class InputField : Selectable {
		public delegate char OnValidateInput(string text, int charIndex, char addedChar);
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }

		public Text textComponent;
		public int characterLimit;
		public OnValidateInput onValidateInput;
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();
		[SerializeField] string m_Text = "";
		[NonSerialized] int caret;

		public int caretPosition { get => caret; set => caret = Mathf.Clamp(value, 0, m_Text.Length); }

		// Setting the text cuts it to characterLimit and raises onValueChanged when it changes.
		public string text {
			get => m_Text;
			set {
				string v = value ?? "";
				if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
				if (v == m_Text) return;
				m_Text = v;
				caret = Mathf.Min(caret, v.Length);
				Changed();
			}
		}

		void Changed() {
			if (textComponent != null) textComponent.text = m_Text;
			onValueChanged.Invoke(m_Text);
		}

		// Focus has no effect here: the host types with TypeAndEnd.
		public void ActivateInputField() { }

		// Host hook: types s as a user would (each character after the text, refused at characterLimit,
		// passed through onValidateInput, a '\0' result dropped; onValueChanged for each), then ends
		// the edit (onEndEdit).
		public void TypeAndEnd(string s) {
			caret = m_Text.Length;
			foreach (char ch in s) {
				if (characterLimit > 0 && m_Text.Length >= characterLimit) break;
				char c = onValidateInput != null ? onValidateInput(m_Text, caret, ch) : ch;
				if (c == '\0') continue;
				m_Text = m_Text.Insert(caret, c.ToString());
				caret++;
				Changed();
			}
			onEndEdit.Invoke(m_Text);
		}
	}
}
