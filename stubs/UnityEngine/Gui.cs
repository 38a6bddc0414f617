// Stand-in for the Unity engine (UnityEngine): the immediate-mode GUI, drawn as lines of text.
using System;

namespace UnityEngine
{
	public enum EventType { MouseUp, KeyDown, Repaint }
	public enum ScaleMode { StretchToFill, ScaleToFit }

	public class Event
	{
		public static Event current = new Event();
		public EventType type = EventType.Repaint;
		public char character;
		internal string clicked;
	}

	public class GUISkin : Object { }

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float nAngle, Vector2 nPivot) { Engine.gAngle += nAngle; }
	}

	public static class GUI
	{
		public static GUISkin skin;
		public static Color color = Color.white;

		static void Draw(string nLine)
		{
			if (Event.current.type == EventType.Repaint) Engine.gDrawing.Add(nLine);
		}

		public static void DrawTexture(Rect nRect, Texture nTex) { DrawTexture(nRect, nTex, ScaleMode.StretchToFill, true); }
		public static void DrawTexture(Rect nRect, Texture nTex, ScaleMode nMode, bool nAlpha)
		{
			if (nTex == null) return;
			string lTint = color.r == 1 && color.g == 1 && color.b == 1 ? string.Empty : " tinted " + color.r.ToString("0.0") + "," + color.g.ToString("0.0") + "," + color.b.ToString("0.0");
			Draw("<" + nTex.name + (Engine.gAngle != 0 ? " turned " + Math.Round(((Engine.gAngle % 360) + 360) % 360) + " deg" : string.Empty) + lTint + ">");
		}

		public static void Label(Rect nRect, string nText) { foreach (string l in nText.Split('\n')) if (l.Trim() != string.Empty) Draw(l.Trim()); }
		public static void Label(Rect nRect, string nText, string nStyle)
		{
			Draw(nStyle == "LockedButton" ? "[" + nText + "] (locked)" : nText);
		}

		public static bool Button(Rect nRect, string nText) { return Button(nRect, nText, string.Empty); }
		public static bool Button(Rect nRect, string nText, string nStyle)
		{
			string lName = nText == string.Empty ? nStyle : nText;
			Draw("[" + lName + "]");
			return Event.current.type == EventType.MouseUp && Event.current.clicked == lName;
		}

		// A typed character is added unless the script cleared it.
		public static string TextArea(Rect nRect, string nText)
		{
			char c = Event.current.character;
			if (Event.current.type == EventType.KeyDown && c != '\0') nText += c;
			Draw("text: " + nText + "_");
			return nText;
		}

		/// <summary>
		/// Both do nothing in this stub, unlike Unity, which names the next control and moves
		/// keyboard focus to the named one.
		/// </summary>
		public static void SetNextControlName(string nName) { }
		public static void FocusControl(string nName) { }
	}
}
