// Stand-in for the iGUI asset package: GUI elements as MonoBehaviours holding their state (nothing is drawn).
using System;
using System.Reflection;
using UnityEngine;

namespace iGUI
{
	public class iGUIElement : MonoBehaviour
	{
		public bool passive;
		public float opacity = 1f;
		public float scale = 1f;
		public float rotation;
		public Rect positionAndSize = new Rect(0f, 0f, 100f, 100f);
		public GUIContent label = new GUIContent("");
		public Color labelColor = Color.white;
		public Color color = Color.white;
		public Texture image;
		public float value;

		public Rect rect { get { return positionAndSize; } }
		public Rect getAbsoluteRect() { return positionAndSize; }
		public void setEnabled(bool bEnabled) { enabled = bEnabled; }
		public void setOpacity(float fOpacity) { opacity = fOpacity; }
		public void setScale(float fScale) { scale = fScale; }
		public void setRotation(float fRotation) { rotation = fRotation; }
		public void setColor(Color c) { color = c; }
		public void setPosition(Vector2 v)
		{
			Rect r = positionAndSize;
			r.x = v.x; r.y = v.y;
			positionAndSize = r;
		}
		// No tweening: the element is at the end rect at once.
		public void moveTo(Rect from, Rect to, float delay, float duration) { positionAndSize = to; }
		public virtual void setValueSilent(float fValue) { value = fValue; }
	}

	public class iGUIButton : iGUIElement {}
	public class iGUILabel : iGUIElement {}
	public class iGUIImage : iGUIElement {}
	public class iGUIContainer : iGUIElement {}
	public class iGUIScrollView : iGUIElement {}
	public class iGUIProgressBar : iGUIElement {}

	public class iGUIIntHorizontalSlider : iGUIElement
	{
		public int min = 0;
		public int max = 100;
		public override void setValueSilent(float fValue)
		{
			value = Math.Min(max, Math.Max(min, (int)Math.Round(fValue)));
		}
	}

	public class iGUIRoot : iGUIElement
	{
		public bool dynamicFontResizing;

		// Plays the part of the designer's saved layout: every null public iGUI field of the
		// other components on this object gets an element on a child object named after the field.
		void Awake()
		{
			foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
			{
				if (mb == null || mb is iGUIElement) continue;
				foreach (FieldInfo fi in mb.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					if (!typeof(iGUIElement).IsAssignableFrom(fi.FieldType) || fi.GetValue(mb) != null) continue;
					if (fi.FieldType.IsInstanceOfType(this)) { fi.SetValue(mb, this); continue; }
					GameObject go = new GameObject(fi.Name);
					go.transform.parent = transform;
					iGUIElement el = (iGUIElement)go.AddComponent(fi.FieldType);
					el.name = fi.Name;
					fi.SetValue(mb, el);
				}
			}
		}
	}
}
