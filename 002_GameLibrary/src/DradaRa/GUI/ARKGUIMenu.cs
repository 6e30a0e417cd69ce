using System.Collections.Generic;
using Microsoft.Xna.Framework;
using GameLibrary.LowLevel;

namespace DradaRa.GUI
{
	/// <summary>
	/// Vertical list of elements centred horizontally in a rectangle. The selection is moved by
	/// the menu up/down buttons, the mouse wheel and the mouse cursor; left/right change the
	/// selected element's choice. When a number of visible elements is given, only that many
	/// are shown and the list scrolls with the selection.
	/// </summary>
	public class ARKGUIMenu : System.IDisposable
	{
		private const int ITEM_SPACE = 20;	// vertical space between two elements

		//
		// DATAS =================================================================================
		//
		public List<ARKGUIComponent> m_listComponents = new List<ARKGUIComponent>();

		private Rectangle m_rect;
		private bool m_loop;			// the selection goes round from the last element to the first
		private int m_nbVisible;		// 0: every element is shown
		private int m_firstVisible;
		private int m_selection;
		private int m_startY;
		private float m_z;
		private int m_lastUserEvent = ARKGUIComponent.LOCAL_EVT_NONE;

		//
		// NON-STATIC FUNCTIONS ==================================================================
		//
		public ARKGUIMenu(Rectangle rect, bool loop) : this(rect, loop, 0)
		{
		}

		public ARKGUIMenu(Rectangle rect, bool loop, int nbVisible)
		{
			m_rect = rect;
			m_loop = loop;
			m_nbVisible = nbVisible;
			m_startY = rect.Y;
		}

		public void Dispose()
		{
			for(int i=0 ; i<m_listComponents.Count ; ++i)
			{
				m_listComponents[i].Dispose();
			}
			m_listComponents.Clear();
		}

		public int AddCarousel(string label, string[] choices, string font, int charSpace, float scaleX, float scaleY)
		{
			return Add(new ARKGUIInput(label, choices, font, charSpace, scaleX, scaleY));
		}

		public int AddGauge(string label, string font, int charSpace, float scaleX, float scaleY, int width, int height, int maxChoice)
		{
			return Add(new ARKGUIInput(label, font, charSpace, scaleX, scaleY, width, height, maxChoice));
		}

		public int AddInput(string label, string sprLabel, string text, CLASS_SPR spr, string text2, CLASS_SPR spr2, int width, string font, int charSpace, float scaleX, float scaleY)
		{
			return Add(new ARKGUIInput(label, sprLabel, text, spr, text2, spr2, width, font, charSpace, scaleX, scaleY));
		}

		private int Add(ARKGUIComponent component)
		{
			component.SetZ(m_z);
			m_listComponents.Add(component);
			ResetMenuY();
			return m_listComponents.Count - 1;
		}

		private int GetNbShown()
		{
			if(m_nbVisible > 0 && m_nbVisible < m_listComponents.Count)
			{
				return m_nbVisible;
			}
			return m_listComponents.Count;
		}

		private bool IsShown(int index)
		{
			return index >= m_firstVisible && index < m_firstVisible + GetNbShown();
		}

		// Every element takes the height of the highest one.
		private int GetItemHeight()
		{
			int height = 0;
			for(int i=0 ; i<m_listComponents.Count ; ++i)
			{
				if(height < m_listComponents[i].m_boundingBox.Height)
				{
					height = m_listComponents[i].m_boundingBox.Height;
				}
			}
			return height + ITEM_SPACE;
		}

		public void CenterMenuY()
		{
			m_startY = m_rect.Y + (m_rect.Height - GetNbShown() * GetItemHeight()) / 2;
			ResetMenuY();
		}

		/// <summary>
		/// Puts the shown elements back one under the other from the top of the menu.
		/// </summary>
		public void ResetMenuY()
		{
			int itemHeight = GetItemHeight();
			for(int i=0 ; i<m_listComponents.Count ; ++i)
			{
				m_listComponents[i].SetPosition(m_rect.Center.X, m_startY + (i - m_firstVisible) * itemHeight + itemHeight / 2);
			}
		}

		public void SetZ(float newZ)
		{
			m_z = newZ;
			for(int i=0 ; i<m_listComponents.Count ; ++i)
			{
				m_listComponents[i].SetZ(newZ);
			}
		}

		public void Draw()
		{
			for(int i=0 ; i<m_listComponents.Count ; ++i)
			{
				if(IsShown(i))
				{
					m_listComponents[i].Draw();
				}
			}
		}

		private void Select(int selection)
		{
			int count = m_listComponents.Count;
			if(m_loop)
			{
				selection = (selection + count) % count;
			}
			else
			{
				selection = MathHelper.Clamp(selection, 0, count - 1);
			}
			if(selection == m_selection)
			{
				return;
			}
			m_selection = selection;
			m_lastUserEvent = ARKGUIComponent.LOCAL_EVT_FOCUS;

			// scroll so that the selection is shown
			int firstVisible = m_firstVisible;
			if(m_selection < firstVisible)
			{
				firstVisible = m_selection;
			}
			else if(m_selection >= firstVisible + GetNbShown())
			{
				firstVisible = m_selection - GetNbShown() + 1;
			}
			if(firstVisible != m_firstVisible)
			{
				m_firstVisible = firstVisible;
				ResetMenuY();
			}
		}

		/// <summary>
		/// Returns the index of the element chosen this frame (validate button or click on an
		/// element that is not a carousel or a gauge), else -1.
		/// </summary>
		public int ManageInputs()
		{
			if(m_listComponents.Count == 0)
			{
				return -1;
			}
			int chosen = -1;
			bool click = CLASS_GAMEPAD.IsMouseLeftButtonPressed();

			if(ARKGUIComponent.IsButtonPressed(GAMEPAD_BUTTONS.GPAD_MENU_UP))
			{
				Select(m_selection - 1);
			}
			if(ARKGUIComponent.IsButtonPressed(GAMEPAD_BUTTONS.GPAD_MENU_DOWN))
			{
				Select(m_selection + 1);
			}
			int wheel = CLASS_GAMEPAD.GetMouseWheelDiff();
			if(wheel != 0)
			{
				Select(m_selection - System.Math.Sign(wheel));
			}
			if(CLASS_GAMEPAD.HasMouseMoved() || click)
			{
				for(int i=0 ; i<m_listComponents.Count ; ++i)
				{
					if(IsShown(i) && ARKGUIComponent.IsMouseOver(m_listComponents[i].m_boundingBox))
					{
						Select(i);
					}
				}
			}

			ARKGUIComponent selected = m_listComponents[m_selection];
			if(ARKGUIComponent.IsButtonPressed(GAMEPAD_BUTTONS.GPAD_MENU_LEFT) && selected.ChangeMenuChoice(-1))
			{
				m_lastUserEvent = ARKGUIComponent.LOCAL_EVT_CHANGE;
			}
			if(ARKGUIComponent.IsButtonPressed(GAMEPAD_BUTTONS.GPAD_MENU_RIGHT) && selected.ChangeMenuChoice(1))
			{
				m_lastUserEvent = ARKGUIComponent.LOCAL_EVT_CHANGE;
			}
			if(ARKGUIComponent.IsButtonPressed(GAMEPAD_BUTTONS.GPAD_MENU_VALIDATE))
			{
				if(selected.ChangeMenuChoice(1))
				{
					m_lastUserEvent = ARKGUIComponent.LOCAL_EVT_CHANGE;
				}
				else
				{
					chosen = m_selection;
				}
			}
			if(click && ARKGUIComponent.IsMouseOver(selected.m_boundingBox))
			{
				if(selected.Click())
				{
					chosen = m_selection;
				}
				else
				{
					m_lastUserEvent = ARKGUIComponent.LOCAL_EVT_CHANGE;
				}
			}
			if(chosen != -1)
			{
				m_lastUserEvent = ARKGUIComponent.LOCAL_EVT_VALIDATE;
			}
			return chosen;
		}

		/// <summary>
		/// Highlights the selected element.
		/// </summary>
		public void Update(GameTime gameTime)
		{
			for(int i=0 ; i<m_listComponents.Count ; ++i)
			{
				m_listComponents[i].SetSelected(i == m_selection);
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
	}
}
