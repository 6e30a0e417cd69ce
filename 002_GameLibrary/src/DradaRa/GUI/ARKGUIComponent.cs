using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using GameLibrary.LowLevel;

namespace DradaRa.GUI
{
	/// <summary>
	/// Base of the PC GUI elements (a text with an optional sprite behind it), and the static GUI
	/// context: the content manager and sprite batch every GUI sprite and font is made with.
	/// GUI sprites and fonts are drawn in screen space (camera and global shader off).
	/// </summary>
	public class ARKGUIComponent : System.IDisposable
	{
		// user events, read by the screens to play their blip sound
		public const int LOCAL_EVT_NONE		= 0;
		public const int LOCAL_EVT_FOCUS	= 1;	// the element under the cursor or the selection changed
		public const int LOCAL_EVT_CHANGE	= 2;	// a value changed
		public const int LOCAL_EVT_VALIDATE	= 3;	// a button or an element was chosen

		public const float SCALE_SMALLFONT = 0.85f;
		public const float SCALE_PC_RESOLUTION_FONT_W = 1f;
		public const float SCALE_PC_RESOLUTION_FONT_H = 1f;
		// char space of the softkeys' texts
		public const int SOFTKEYS_THICKNESS = -12;

		public static ContentManager	s_contentManager;
		public static SpriteBatch		s_spriteBatch;
		public static string			s_resFont = "FONTS/UI/UI_(arial)";

		protected static readonly Color COLOR_DEFAULT	= Color.White;
		protected static readonly Color COLOR_SELECTED	= new Color(255, 255, 0, 255);

		//
		// DATAS =================================================================================
		//
		public CLASS_FNT	m_fnt;
		public CLASS_SPR	m_spr;			// drawn behind m_fnt, may be null
		public Rectangle	m_boundingBox;
		protected int		m_menuChoice;

		//
		// STATIC FUNCTIONS ======================================================================
		//
		public static void Init(ContentManager contentManager, SpriteBatch spriteBatch)
		{
			s_contentManager = contentManager;
			s_spriteBatch = spriteBatch;
		}

		/// <summary>
		/// Sprite placed by its top left corner.
		/// </summary>
		public static CLASS_SPR NewSpritePC(string name)
		{
			CLASS_SPR spr = NewCenteredSpritePC(name);
			spr.m_sprOriginX = 0;
			spr.m_sprOriginY = 0;
			return spr;
		}

		/// <summary>
		/// Sprite placed by its centre (the CLASS_SPR default origin).
		/// </summary>
		public static CLASS_SPR NewCenteredSpritePC(string name)
		{
			CLASS_SPR spr = new CLASS_SPR(name, s_contentManager, s_spriteBatch);
			spr.m_sprCameraOn = false;
			spr.m_sprShaderGlobalOn = false;
			return spr;
		}

		public static CLASS_FNT NewFontPC(int lineSpace, string name, int charSpace)
		{
			CLASS_FNT fnt = new CLASS_FNT(name, s_contentManager, s_spriteBatch);
			fnt.m_fntCameraOn = false;
			fnt.m_fntShaderGlobalOn = false;
			fnt.Ark_FntSetLineSpace(lineSpace);
			fnt.Ark_FntSetCharSpace(charSpace);
			return fnt;
		}

		/// <summary>
		/// Centres a sprite on (x, y) whatever its origin.
		/// </summary>
		protected static void CenterSprite(CLASS_SPR spr, float x, float y)
		{
			spr.m_sprX = x + (spr.m_sprOriginX - spr.m_sprFrmWidth / 2f) * spr.m_sprScaleX;
			spr.m_sprY = y + (spr.m_sprOriginY - spr.m_sprFrmHeight / 2f) * spr.m_sprScaleY;
		}

		protected static Rectangle SpriteRectangle(CLASS_SPR spr)
		{
			return new Rectangle((int)(spr.m_sprX - spr.m_sprOriginX * spr.m_sprScaleX), (int)(spr.m_sprY - spr.m_sprOriginY * spr.m_sprScaleY),
								 (int)(spr.m_sprFrmWidth * spr.m_sprScaleX), (int)(spr.m_sprFrmHeight * spr.m_sprScaleY));
		}

		public static bool IsMouseOver(Rectangle rect)
		{
			return rect.Contains(CLASS_GAMEPAD.GetLogicalMouseX(), CLASS_GAMEPAD.GetLogicalMouseY());
		}

		public static bool IsButtonPressed(GAMEPAD_BUTTONS button)
		{
			return (CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)button] & GAMEPAD_STATE.PRESSED) != 0;
		}

		//
		// NON-STATIC FUNCTIONS ==================================================================
		//
		public ARKGUIComponent()
		{
		}

		/// <summary>
		/// A text, with the sprite named sprName behind it when sprName is not null.
		/// </summary>
		public ARKGUIComponent(string text, string sprName, string font, int charSpace)
		{
			m_fnt = NewFontPC(0, font, charSpace);
			m_fnt.Ark_FntSetText(text);
			if(sprName != null)
			{
				m_spr = NewCenteredSpritePC(sprName);
			}
			UpdateBoundingBox();
		}

		public virtual void Dispose()
		{
			if(m_fnt != null)
			{
				m_fnt.Dispose();
				m_fnt = null;
			}
			if(m_spr != null)
			{
				m_spr.Dispose();
				m_spr = null;
			}
		}

		/// <summary>
		/// Centres the element on (x, y).
		/// </summary>
		public virtual void SetPosition(float x, float y)
		{
			m_fnt.m_fntX = x;
			m_fnt.m_fntY = y;
			if(m_spr != null)
			{
				CenterSprite(m_spr, x, y);
			}
			UpdateBoundingBox();
		}

		public virtual void SetScale(float scaleX, float scaleY)
		{
			m_fnt.m_fntScaleX = scaleX;
			m_fnt.m_fntScaleY = scaleY;
			m_fnt.Ark_FntUpdateSize();
			UpdateBoundingBox();
		}

		public virtual void SetZ(float newZ)
		{
			m_fnt.m_fntZ = newZ;
			if(m_spr != null)
			{
				m_spr.m_sprZ = newZ + 1;
			}
		}

		public virtual void SetSelected(bool selected)
		{
			m_fnt.m_fntRGBA = selected ? COLOR_SELECTED : COLOR_DEFAULT;
		}

		public virtual void UpdateBoundingBox()
		{
			m_boundingBox = m_fnt.GetRectangle();
			if(m_spr != null)
			{
				m_boundingBox = Rectangle.Union(m_boundingBox, SpriteRectangle(m_spr));
			}
		}

		public virtual void Draw()
		{
			m_fnt.Ark_FntDisplayToZSort();
			if(m_spr != null)
			{
				m_spr.Ark_SprDisplayToZSort();
			}
		}

		public virtual void SetMenuChoice(int choice)
		{
			m_menuChoice = choice;
		}

		public virtual int GetMenuChoice()
		{
			return m_menuChoice;
		}

		/// <summary>
		/// Left/right on the element. Returns true when the element took it.
		/// </summary>
		public virtual bool ChangeMenuChoice(int delta)
		{
			return false;
		}

		/// <summary>
		/// Click on the element. Returns true when the click chooses it (as the validate button).
		/// </summary>
		public virtual bool Click()
		{
			return true;
		}
	}
}
