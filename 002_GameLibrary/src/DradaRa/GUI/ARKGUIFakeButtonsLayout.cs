using System.Collections.Generic;
using Microsoft.Xna.Framework;
using GameLibrary.LowLevel;

namespace DradaRa.GUI
{
	/// <summary>
	/// Makes texts and sprites a screen already draws clickable: each is added with a button
	/// code, and a click on it leaves that code for the screen to read (GetClickedButtonCode),
	/// until the screen clears it. The screen draws them itself; the layout only hit-tests their
	/// rectangles while it is enabled.
	/// </summary>
	public class ARKGUIFakeButtonsLayout
	{
		//
		// DATAS =================================================================================
		//
		private List<int> m_codes = new List<int>();
		private List<CLASS_GPH> m_buttons = new List<CLASS_GPH>();
		private bool m_enabled;
		private int m_clickedButtonCode = -1;
		private int m_lastUserEvent = ARKGUIComponent.LOCAL_EVT_NONE;

		//
		// NON-STATIC FUNCTIONS ==================================================================
		//
		public void Reset()
		{
			m_codes.Clear();
			m_buttons.Clear();
			m_clickedButtonCode = -1;
			m_lastUserEvent = ARKGUIComponent.LOCAL_EVT_NONE;
		}

		public void EnableLayout(bool enabled)
		{
			m_enabled = enabled;
		}

		public bool IsEnabled()
		{
			return m_enabled;
		}

		public void AddFont(int code, CLASS_FNT fnt)
		{
			m_codes.Add(code);
			m_buttons.Add(fnt);
		}

		public void AddSprite(int code, CLASS_SPR spr)
		{
			m_codes.Add(code);
			m_buttons.Add(spr);
		}

		public void Update(GameTime gameTime)
		{
			if(!m_enabled || !CLASS_GAMEPAD.IsMouseLeftButtonPressed())
			{
				return;
			}
			for(int i=0 ; i<m_buttons.Count ; ++i)
			{
				CLASS_FNT fnt = m_buttons[i] as CLASS_FNT;
				Rectangle rect = (fnt != null) ? fnt.GetRectangle() : m_buttons[i].m_gphRect;
				if(ARKGUIComponent.IsMouseOver(rect))
				{
					m_clickedButtonCode = m_codes[i];
					m_lastUserEvent = ARKGUIComponent.LOCAL_EVT_VALIDATE;
				}
			}
		}

		public int GetLastUserEvent()
		{
			return m_lastUserEvent;
		}

		public void ResetLastUserEvent()
		{
			m_lastUserEvent = ARKGUIComponent.LOCAL_EVT_NONE;
		}

		public int GetClickedButtonCode()
		{
			return m_clickedButtonCode;
		}

		public void ClearClickedButtonCode()
		{
			m_clickedButtonCode = -1;
		}
	}
}
