/*
 * Builds and runs a row of up to three soft keys, each an ARKGUIComponent made with its label and
 * optional sprite. Every Init variant goes through one private Init, which disposes the previous
 * keys, creates only those with a label, then reapplies the stored scale and depth and lays the
 * keys out across the row. Each frame Update refreshes the keys' boxes and highlights the one
 * under the cursor, and ManageInputs turns a button or click into a result code. Both record a
 * user event that stays set until the screen calls ResetLastUserEvent.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using GameLibrary.LowLevel;

namespace DradaRa.GUI
{
	/// <summary>
	/// Row of labelled soft keys at the bottom of a screen: Ok ([A], validate), Cancel ([B],
	/// cancel) and Apply ([X], option). From left to right: Ok, Apply, Cancel, each centred in an
	/// equal part of the row. A key is chosen by its button or by a click on it.
	/// </summary>
	public class ARKGUISoftkeys : System.IDisposable
	{
		// results of ManageInputs
		public const int RESULT_NONE	= -1;
		/// <summary>
		/// The result codes are not positions in the row: the row shows Ok, Apply, Cancel, while
		/// the codes number them Ok, Cancel, Apply.
		/// </summary>
		public const int RESULT_OK		= 0;
		public const int RESULT_CANCEL	= 1;
		public const int RESULT_APPLY	= 2;

		//
		// DATAS =================================================================================
		//
		public ARKGUIComponent m_buttonOk;
		public ARKGUIComponent m_buttonCancel;
		public ARKGUIComponent m_buttonApply;

		/// <summary>
		/// Only keys given a label are added, so its count (0 to 3) sets how many equal parts
		/// UpdatePositions divides the row into.
		/// </summary>
		private List<ARKGUIComponent> m_buttons = new List<ARKGUIComponent>();	// in display order
		private int m_x;
		private int m_width;
		private int m_centerY;
		/// <summary>
		/// Scale and depth are kept so that keys made by a later Init take the same values.
		/// </summary>
		private float m_scale = 1f;
		private float m_z;
		/// <summary>
		/// Index into m_buttons of the key found under the cursor by the last Update, or -1 for
		/// none.
		/// </summary>
		private int m_mouseOver = -1;
		private int m_lastUserEvent = ARKGUIComponent.LOCAL_EVT_NONE;

		//
		// NON-STATIC FUNCTIONS ==================================================================
		//
		public ARKGUISoftkeys(int x, int width)
		{
			m_x = x;
			m_width = width;
		}

		/// <summary>
		/// Clearing the three references makes ManageInputs skip keys that are gone, since it tests
		/// each for null.
		/// </summary>
		public void Dispose()
		{
			for(int i=0 ; i<m_buttons.Count ; ++i)
			{
				m_buttons[i].Dispose();
			}
			m_buttons.Clear();
			m_buttonOk = null;
			m_buttonCancel = null;
			m_buttonApply = null;
		}

		public void InitOk(string labelOk, string sprOk, string font, int charSpace)
		{
			Init(labelOk, sprOk, null, null, null, null, font, charSpace);
		}

		public void InitCancel(string labelCancel, string sprCancel, string font, int charSpace)
		{
			Init(null, null, labelCancel, sprCancel, null, null, font, charSpace);
		}

		public void InitOkCancel(string labelOk, string sprOk, string labelCancel, string sprCancel, string font, int charSpace)
		{
			Init(labelOk, sprOk, labelCancel, sprCancel, null, null, font, charSpace);
		}

		public void InitApplyCancel(string labelCancel, string sprCancel, string labelApply, string sprApply, string font, int charSpace)
		{
			Init(null, null, labelCancel, sprCancel, labelApply, sprApply, font, charSpace);
		}

		public void InitOkCancelApply(string labelOk, string sprOk, string labelCancel, string sprCancel, string labelApply, string sprApply, string font, int charSpace)
		{
			Init(labelOk, sprOk, labelCancel, sprCancel, labelApply, sprApply, font, charSpace);
		}

		// A null label leaves its key out.
		private void Init(string labelOk, string sprOk, string labelCancel, string sprCancel, string labelApply, string sprApply, string font, int charSpace)
		{
			// Without this, a second Init would add its keys after the old ones in the row.
			Dispose();
			if(labelOk != null)
			{
				m_buttonOk = new ARKGUIComponent(labelOk, sprOk, font, charSpace);
				m_buttons.Add(m_buttonOk);
			}
			if(labelApply != null)
			{
				m_buttonApply = new ARKGUIComponent(labelApply, sprApply, font, charSpace);
				m_buttons.Add(m_buttonApply);
			}
			if(labelCancel != null)
			{
				m_buttonCancel = new ARKGUIComponent(labelCancel, sprCancel, font, charSpace);
				m_buttons.Add(m_buttonCancel);
			}
			// Scaling comes before positioning because the scale changes each key's size and so
			// its bounding box.
			for(int i=0 ; i<m_buttons.Count ; ++i)
			{
				m_buttons[i].SetScale(m_scale, m_scale);
			}
			SetZ(m_z);
			UpdatePositions();
		}

		public void SetScale(float scale)
		{
			m_scale = scale;
			for(int i=0 ; i<m_buttons.Count ; ++i)
			{
				m_buttons[i].SetScale(scale, scale);
			}
			UpdatePositions();
		}

		public void SetZ(float newZ)
		{
			m_z = newZ;
			for(int i=0 ; i<m_buttons.Count ; ++i)
			{
				m_buttons[i].SetZ(newZ);
			}
		}

		public int GetHeight()
		{
			int height = 0;
			for(int i=0 ; i<m_buttons.Count ; ++i)
			{
				if(height < m_buttons[i].m_boundingBox.Height)
				{
					height = m_buttons[i].m_boundingBox.Height;
				}
			}
			return height;
		}

		public void SetCenterY(int y)
		{
			m_centerY = y;
			UpdatePositions();
		}

		public void AddYValue(int y)
		{
			SetCenterY(m_centerY + y);
		}

		public void SetNewXCoordinates(int x, int width)
		{
			m_x = x;
			m_width = width;
			UpdatePositions();
		}

		/// <summary>
		/// Only the current keys' fonts get the flag; keys made by a later Init are new objects, so
		/// this has to be called again after it.
		/// </summary>
		public void ForbidShiftYPC()
		{
			for(int i=0 ; i<m_buttons.Count ; ++i)
			{
				m_buttons[i].m_fnt.m_fntForbidShiftYPC = true;
			}
		}

		private void UpdatePositions()
		{
			for(int i=0 ; i<m_buttons.Count ; ++i)
			{
				// Key i is centred at m_x + m_width * (2i+1) / (2n); with m_x 100, width 600 and
				// three keys the centres are 200, 400 and 600. With no keys the loop never runs,
				// so there is no division by zero.
				m_buttons[i].SetPosition(m_x + m_width * (2 * i + 1) / (2 * m_buttons.Count), m_centerY);
			}
		}

		public void Draw()
		{
			for(int i=0 ; i<m_buttons.Count ; ++i)
			{
				m_buttons[i].Draw();
			}
		}

		/// <summary>
		/// Returns RESULT_OK, RESULT_CANCEL or RESULT_APPLY when that key is chosen this frame,
		/// else RESULT_NONE.
		/// </summary>
		public int ManageInputs()
		{
			int result = RESULT_NONE;
			bool click = CLASS_GAMEPAD.IsMouseLeftButtonPressed();
			// Ok is tested first, then Cancel, then Apply, and the else-ifs keep only the first
			// match, so pressing validate and cancel together gives RESULT_OK.
			if(m_buttonOk != null && (ARKGUIComponent.IsButtonPressed(GAMEPAD_BUTTONS.GPAD_MENU_VALIDATE) || (click && ARKGUIComponent.IsMouseOver(m_buttonOk.m_boundingBox))))
			{
				result = RESULT_OK;
			}
			else if(m_buttonCancel != null && (ARKGUIComponent.IsButtonPressed(GAMEPAD_BUTTONS.GPAD_MENU_CANCEL) || (click && ARKGUIComponent.IsMouseOver(m_buttonCancel.m_boundingBox))))
			{
				result = RESULT_CANCEL;
			}
			else if(m_buttonApply != null && (ARKGUIComponent.IsButtonPressed(GAMEPAD_BUTTONS.GPAD_MENU_OPTION) || (click && ARKGUIComponent.IsMouseOver(m_buttonApply.m_boundingBox))))
			{
				result = RESULT_APPLY;
			}
			if(result != RESULT_NONE)
			{
				m_lastUserEvent = ARKGUIComponent.LOCAL_EVT_VALIDATE;
			}
			return result;
		}

		/// <summary>
		/// Highlights the key under the mouse cursor.
		/// </summary>
		public void Update(GameTime gameTime)
		{
			int mouseOver = -1;
			for(int i=0 ; i<m_buttons.Count ; ++i)
			{
				// The box is refreshed before the hit test so that it follows the latest text,
				// scale and position.
				m_buttons[i].UpdateBoundingBox();
				if(ARKGUIComponent.IsMouseOver(m_buttons[i].m_boundingBox))
				{
					mouseOver = i;
				}
				m_buttons[i].SetSelected(mouseOver == i);
			}
			// Focus is raised only when the cursor reaches a different key, not when it leaves
			// every key.
			if(mouseOver != m_mouseOver && mouseOver != -1)
			{
				m_lastUserEvent = ARKGUIComponent.LOCAL_EVT_FOCUS;
			}
			m_mouseOver = mouseOver;
		}

		public int GetLastUserEvent()
		{
			return m_lastUserEvent;
		}

		public void ResetLastUserEvent()
		{
			m_lastUserEvent = ARKGUIComponent.LOCAL_EVT_NONE;
		}
	}
}
