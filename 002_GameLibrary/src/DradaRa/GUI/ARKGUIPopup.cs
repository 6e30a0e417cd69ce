/*
 * A modal popup for a 1280x720 layout: it wraps or takes lines of text, sizes a background around
 * them, optionally adds a title bar, a countdown line and up to three softkey buttons with
 * cartouche backgrounds, and fades a dark full-screen quad in behind it. Open builds every font
 * and computes the whole layout, Update is polled each frame to run the countdown and read softkey
 * input, and Draw submits the sprites to the z-sorted display. Close stores the result and fires
 * the callback once, and Update then starts the fade-out. StrCut is static and measures with the
 * static font created by the first constructor, so some popup must be constructed before it is
 * called. A separate helper draws a string with an offset shadow.
 */
using System.Collections.Generic;
using HELLYEAH_Shared;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameLibrary.LowLevel;

namespace DradaRa.GUI
{
	///////////////////////////////////////////////////////////////////////////
	// invariant depths 
	///////////////////////////////////////////////////////////////////////////
	// Root Of popup' shadow = 7f;
	// Root Of popup' Bg = 6f;
	// 'Title' of popup and cartouches are drawed into = 5f;
	// Root Of 'Title' and content of popup = 4f;

	// Action depths
	// useful to set these values for particuliar cases.
	//=> SetZ func. will bypass z value of all popup's object to newz that u put in parameter
	//=> This function should be use with extra care, all popup'object shoudl be changed by the same z content portion of a popup'object.

	/// <summary>
	/// Popup.
	/// </summary>
	public class ARKGUIPopup : System.IDisposable
	{

		/// <summary>
		/// Receives the value passed to Close: 1 when the countdown expires, or the 0, 1 or 2
		/// returned by the softkeys.
		/// </summary>
		public delegate void TYPE_POPUP_CALLBACK(int _result);

		private const float Z_POP_SHADOW	= 7f;
		private const float Z_POP_BG		= 6f;
		private const float Z_POP_BG_OVERLAY= 5f;
		public const float  Z_POP_TXT		= 4f;

		public static ARKGUIPopup DefaultPopup = null;
		
		//
		// DATAS =================================================================================
		//
		//default value for softkey's and title's appearence configuration.
		private int m_borderDepth		= 40;
		/// <summary>
		/// Pixel height added to the bounding box for the softkey row; SetParameters can override
		/// it before Open.
		/// </summary>
		private int m_softKeysHeight	= 70;
		private float m_textScale		= 1;
		private float m_softKeysScale	= 1;
		/// <summary>
		/// Target pixel height of each cartouche, turned into a texture scale in
		/// UpdateCartouchesPos; Close sets it back to the default.
		/// </summary>
		private int m_cartoucheHeight	= 70;
		private const int DEFAULT_CARTOUCHE_HEIGHT = 70;
		
		private TYPE_POPUP_CALLBACK m_closeCallback;
		
		private const char CARRIAGE_RETURN = '\n';
		
		/// <summary>
		/// Popup area in screen pixels; Open rewrites it and recentres it on the 1280x720 screen
		/// after each size change.
		/// </summary>
		private Rectangle m_boundingBox;
		/// <summary>
		/// Parallel to m_fntTexts, with one flag per line, and reallocated with it by Open.
		/// </summary>
		private bool[] m_centerTexts;

		/// <summary>
		/// Static, so every popup and StrCut share one font; StrCut overwrites its scale and text,
		/// and SetZ on any popup changes its depth for all.
		/// </summary>
		public static CLASS_FNT m_strCutFnt;
		private CLASS_FNT[] m_fntTexts;
		private CLASS_FNT m_fntTitle;		

		private CLASS_SPR m_bgFinal;
		private CLASS_SPR m_bgTitleFinal;
		private CLASS_SPR m_bgCartoucheFinal;
		private CLASS_SPR m_bgCartoucheFinal2;
		private CLASS_SPR m_bgCartoucheFinal3;

		private ARKGUISoftkeys m_softKeys;
		/// <summary>
		/// Set by Open and cleared the first time Update reaches input handling.
		/// </summary>
		private bool m_firstFrame;//release inputs at first frame
		private bool m_visible;
		/// <summary>
		/// True only when labelOk or labelCancel is non-null; a popup with only labelApply gets no
		/// softkeys and no input.
		/// </summary>
		private bool m_waitForResult;
		private int m_result;
		public bool IsVisible
		{
			get { return m_visible; }
		}

		public bool WaitForResult
		{
			get { return m_waitForResult; }
		}

		public int Result
		{
			get { return m_result; }
		}

		public int GetLastUserEvent()
		{
			if(m_softKeys == null)
			{
				return 0;
			}
			return m_softKeys.GetLastUserEvent();
		}

		public void ResetLastUserEvent()
		{
			if(m_softKeys != null)
			{
				m_softKeys.ResetLastUserEvent();
			}
		}
		
		/// <summary>
		/// Remaining countdown in milliseconds; Open stores seconds times 1000, and zero or less
		/// means no countdown.
		/// </summary>
		private long m_countDown;
		/// <summary>
		/// Index of the extra last text line that shows the countdown; -1 until an Open with a
		/// positive countdown.
		/// </summary>
		private int m_countDownIndex;
		private int m_cartoucheLargestWidth;
		/// <summary>
		/// Full-screen dark quad behind the popup; Draw keeps submitting it after Close while its
		/// alpha is above 0, so the fade-out stays visible.
		/// </summary>
		private CLASS_SPR m_fadeBlack;
		//
		// NON-STATIC FUNCTIONS ==================================================================
		//
		public ARKGUIPopup()
		{
			m_countDown = 0;
			// -1 means no countdown line exists yet.
			m_countDownIndex = -1;
			m_waitForResult = false;
			m_visible = false;
			m_closeCallback = null;

			// Placeholder border-sized square; Open replaces every field of it.
			m_boundingBox = new Rectangle(0, 0, m_borderDepth, m_borderDepth);

			// popup' Bg
			m_bgFinal = ARKGUIComponent.NewCenteredSpritePC("GAME/HUD/POPUP/POP_U_TRUNG");
			// 640,360 is the centre of the 1280x720 layout that Open centres the bounding box on.
			m_bgFinal.m_sprX = 640;
			m_bgFinal.m_sprY = 360;
			m_bgFinal.m_sprZ = Z_POP_BG;

			// popup' Bg's cartouche
			m_bgCartoucheFinal = ARKGUIComponent.NewCenteredSpritePC("GAME/HUD/POPUP/POPUP_CARTOUCHE_NOIR");
			m_bgCartoucheFinal2 = ARKGUIComponent.NewCenteredSpritePC("GAME/HUD/POPUP/POPUP_CARTOUCHE_NOIR");
			m_bgCartoucheFinal3 = ARKGUIComponent.NewCenteredSpritePC("GAME/HUD/POPUP/POPUP_CARTOUCHE_NOIR");

			// popup' Title Bg
			m_bgTitleFinal = ARKGUIComponent.NewCenteredSpritePC("GAME/HUD/POPUP/POPUP_BARRE_ROUGES");
			m_bgTitleFinal.m_sprX = 640;
			// Only X is fixed here; Open sets the bar's Y from the bounding box when a title is
			// set.
			m_bgTitleFinal.m_sprZ = Z_POP_BG_OVERLAY;

			// Attach background black object.
			m_fadeBlack = ARKGUIComponent.NewCenteredSpritePC("QUADNOIR");
			m_fadeBlack.m_sprX = 640;
			m_fadeBlack.m_sprY = 360;
			m_fadeBlack.m_sprZ = Z_POP_SHADOW;
			m_fadeBlack.m_sprScaleX = 80;
			m_fadeBlack.m_sprScaleY = 45;
			// Alpha starts at 0 so the quad is invisible until Open starts the fade effect added
			// below.
			m_fadeBlack.m_sprRGBA = new Color(255, 255, 255, 0);
			m_fadeBlack.AddEffect(new CLASS_EFT_FADE(m_fadeBlack));
			m_fadeBlack.m_gphHoldCategory = HOLD_CATEGORY.POPUP;

			//Static FONT initialisation
			if(m_strCutFnt == null)
			{
				// Created once for all instances, since the field is static.
				m_strCutFnt = ARKGUIComponent.NewFontPC(0, "FONTS/TITLE/Menu_(arial)", 0);
			}
		}

		/// <summary>
		/// Releases the fonts, softkeys and sprites and nulls them; the shared static m_strCutFnt
		/// is left alive. Draw and Update dereference m_fadeBlack, so they must not run after
		/// Dispose.
		/// </summary>
		public void Dispose()
		{
			m_visible = false;
			m_closeCallback = null;

			if(m_fntTexts != null)
			{
				for(int a=0;a<m_fntTexts.Length;a++)
				{
					m_fntTexts[a].Dispose();
					m_fntTexts[a] = null;
				}
				m_fntTexts = null;
			}

			if(m_fntTitle != null)
			{
				m_fntTitle.Dispose();
				m_fntTitle = null;
			}

			m_centerTexts = null;

			if(m_softKeys != null)
			{
				m_softKeys.Dispose();
				m_softKeys = null;
			}

			if(m_bgFinal != null)
			{
				m_bgFinal.Dispose();
				m_bgFinal = null;
			}

			if(m_bgCartoucheFinal != null)
			{
				m_bgCartoucheFinal.Dispose();
				m_bgCartoucheFinal = null;
			}
			if(m_bgCartoucheFinal2 != null)
			{
				m_bgCartoucheFinal2.Dispose();
				m_bgCartoucheFinal2 = null;
			}
			if(m_bgCartoucheFinal3 != null)
			{
				m_bgCartoucheFinal3.Dispose();
				m_bgCartoucheFinal3 = null;
			}

			if(m_bgTitleFinal != null)
			{
				m_bgTitleFinal.Dispose();
				m_bgTitleFinal = null;
			}
			if(m_fadeBlack != null)
			{
				m_fadeBlack.Dispose();
				m_fadeBlack = null;
			}
		}

		/// <summary>
		/// Overrides the depth of every text, sprite and softkey with one value, the shared
		/// m_strCutFnt included, but not the dark quad. Open gives new fonts their depths again and
		/// UpdateCartouchesPos, called on every Draw, puts the cartouches back to Z_POP_BG_OVERLAY,
		/// so the value holds only for the other objects and only until the next Open.
		/// </summary>
		public void SetZ(float newZ)
		{
			if(m_strCutFnt != null)
			{
				m_strCutFnt.m_fntZ = newZ;
			}
			if(m_fntTexts != null)
			{
				for(int a=0 ; a<m_fntTexts.Length ; a++)
				{
					if(m_fntTexts[a] != null)
					{
						m_fntTexts[a].m_fntZ = newZ;
					}
				}
			}
			if(m_fntTitle != null)
			{
				m_fntTitle.m_fntZ = newZ;
			}

			if(m_bgFinal != null)
			{
				m_bgFinal.m_sprZ = newZ;
			}
			if(m_bgTitleFinal != null)
			{
				m_bgTitleFinal.m_sprZ = newZ;
			}
			if(m_bgCartoucheFinal != null)
			{
				m_bgCartoucheFinal.m_sprZ = newZ;
			}
			if(m_bgCartoucheFinal2 != null)
			{
				m_bgCartoucheFinal2.m_sprZ = newZ;
			}
			if(m_bgCartoucheFinal3 != null)
			{
				m_bgCartoucheFinal3.m_sprZ = newZ;
			}

			if(m_softKeys != null)
			{
				m_softKeys.SetZ(newZ);
			}
		}



		/// <summary>
		/// Only stores the values; they take effect at the next Open, and textScale also sets the
		/// wrap width measurement in the string overload of Open.
		/// </summary>
		public void SetParameters(float textScale, float softKeysScale, int borderDepth, int softkeysHeight)
		{
			m_textScale = textScale;
			m_softKeysScale = softKeysScale;
			m_borderDepth  = borderDepth;
			m_softKeysHeight = softkeysHeight;
		}
		/// <summary>
		/// Replaces any previous title, and null removes it. Open lays the title out, and Close
		/// disposes it, so SetTitle must come before each Open that needs one.
		/// </summary>
		public void SetTitle(string strTitle)
		{
			if(m_fntTitle != null)
			{
				m_fntTitle.Dispose();
				m_fntTitle = null;
			}
			if(strTitle != null)
			{
				m_fntTitle = ARKGUIComponent.NewFontPC(0, "FONTS/UI/UI_(trashand)", -12);
				m_fntTitle.m_fntX = 640;
				m_fntTitle.m_fntRGBA = new Color(255, 255, 0, 255);
				m_fntTitle.Ark_FntSetText(strTitle);
			}
		}

		//cartouches are always at the same place.
		protected void UpdateCartouchesPos()
		{
			// Sizes all cartouches to the widest button text plus a margin: for widths 100 and 80
			// the width is 100, plus 20 gives 120, and 1.38 times that gives 165. With both OK and
			// Cancel present their cartouches are pushed outward, the OK one ending 20 px past its
			// text's right edge and the Cancel one starting 20 px before its text's left edge; a
			// lone button's cartouche is centred on its text.
			if(m_softKeys != null)
			{
				// calcul largest width value of softkeys and compute cartouche's size.
				m_cartoucheLargestWidth = 0;
				if(m_softKeys.m_buttonOk != null && m_cartoucheLargestWidth < m_softKeys.m_buttonOk.m_boundingBox.Width)
				{
					m_cartoucheLargestWidth = m_softKeys.m_buttonOk.m_boundingBox.Width;
				}
				if(m_softKeys.m_buttonCancel != null && m_cartoucheLargestWidth < m_softKeys.m_buttonCancel.m_boundingBox.Width)
				{
					m_cartoucheLargestWidth = m_softKeys.m_buttonCancel.m_boundingBox.Width;
				}
				if(m_softKeys.m_buttonApply != null && m_cartoucheLargestWidth < m_softKeys.m_buttonApply.m_boundingBox.Width)
				{
					m_cartoucheLargestWidth = m_softKeys.m_buttonApply.m_boundingBox.Width;
				}
				m_cartoucheLargestWidth += 20;//20px margin for each cartouche.
				m_cartoucheLargestWidth = (int)(1.38f*m_cartoucheLargestWidth);//empericial factor.

				if(m_softKeys.m_buttonOk != null)
				{
					if(m_softKeys.m_buttonCancel != null)
					{
						m_bgCartoucheFinal.m_sprX = m_softKeys.m_buttonOk.m_fnt.GetRectangle().X + m_softKeys.m_buttonOk.m_fnt.GetRectangle().Width - m_cartoucheLargestWidth / 2 + 20;
					}
					else
					{
						m_bgCartoucheFinal.m_sprX = m_softKeys.m_buttonOk.m_fnt.GetRectangle().X + m_softKeys.m_buttonOk.m_fnt.GetRectangle().Width / 2;
					}
					m_bgCartoucheFinal.m_sprY = m_softKeys.m_buttonOk.m_fnt.GetRectangle().Y + m_softKeys.m_buttonOk.m_fnt.GetRectangle().Height / 2;
					m_bgCartoucheFinal.m_sprScaleX = m_cartoucheLargestWidth;
					// Converts the pixel width into a scale of the cartouche texture; the height
					// below is converted the same way.
					m_bgCartoucheFinal.m_sprScaleX /= m_bgCartoucheFinal.m_texWidth;
					m_bgCartoucheFinal.m_sprScaleY = m_cartoucheHeight;
					m_bgCartoucheFinal.m_sprScaleY /= m_bgCartoucheFinal.m_texHeight;
					m_bgCartoucheFinal.m_sprZ = Z_POP_BG_OVERLAY;
				}
				if(m_softKeys.m_buttonCancel != null)
				{
					if(m_softKeys.m_buttonOk != null)
					{
						m_bgCartoucheFinal2.m_sprX = m_softKeys.m_buttonCancel.m_fnt.GetRectangle().X + m_cartoucheLargestWidth / 2 - 20;
					}
					else
					{
						m_bgCartoucheFinal2.m_sprX = m_softKeys.m_buttonCancel.m_fnt.GetRectangle().X + m_softKeys.m_buttonCancel.m_fnt.GetRectangle().Width / 2;
					}
					m_bgCartoucheFinal2.m_sprY = m_softKeys.m_buttonCancel.m_fnt.GetRectangle().Y + m_softKeys.m_buttonCancel.m_fnt.GetRectangle().Height / 2;
					m_bgCartoucheFinal2.m_sprScaleX = m_cartoucheLargestWidth;
					m_bgCartoucheFinal2.m_sprScaleX /= m_bgCartoucheFinal2.m_texWidth;
					m_bgCartoucheFinal2.m_sprScaleY = m_cartoucheHeight;
					m_bgCartoucheFinal2.m_sprScaleY /= m_bgCartoucheFinal2.m_texHeight;
					m_bgCartoucheFinal2.m_sprZ = Z_POP_BG_OVERLAY;
				}
				if(m_softKeys.m_buttonApply != null)
				{
					m_bgCartoucheFinal3.m_sprX = m_softKeys.m_buttonApply.m_fnt.GetRectangle().X + m_softKeys.m_buttonApply.m_fnt.GetRectangle().Width / 2;
					m_bgCartoucheFinal3.m_sprY = m_softKeys.m_buttonApply.m_fnt.GetRectangle().Y + m_softKeys.m_buttonApply.m_fnt.GetRectangle().Height / 2;
					m_bgCartoucheFinal3.m_sprScaleX = m_cartoucheLargestWidth;
					m_bgCartoucheFinal3.m_sprScaleX /= m_bgCartoucheFinal3.m_texWidth;
					m_bgCartoucheFinal3.m_sprScaleY = m_cartoucheHeight;
					m_bgCartoucheFinal3.m_sprScaleY /= m_bgCartoucheFinal3.m_texHeight;
					m_bgCartoucheFinal3.m_sprZ = Z_POP_BG_OVERLAY;
				}
			}
		}

        /// <summary>
        /// Word-wraps strToCut to popupWidth with StrCut at m_textScale and then opens the popup
        /// with those lines; Open draws the lines at 1.25 times that scale.
        /// </summary>
        public void Open(string strToCut, int popupWidth, string labelOk, string labelCancel, string labelApply, int countDown)
        {
            Open(strToCut, popupWidth, labelOk, labelCancel, labelApply, countDown, null);
        }

        public void Open(string strToCut, int popupWidth, string labelOk, string labelCancel, string labelApply, int countDown, TYPE_POPUP_CALLBACK _closeCallback)
        {
            List<string> content = StrCut(strToCut, popupWidth, m_textScale);
            string[] messageArray = new string[content.Count];

            for (int i = 0; i < content.Count; i++)
            {
                messageArray[i] = content[i];
            }

            Open(messageArray, labelOk, labelCancel, labelApply, countDown, _closeCallback);
        }
        /// <summary>
        /// Opens the popup.
        /// </summary>
        /// <param name="messageArray">Array of each line's message.</param>
        /// <param name="labelOk">set by null to remove validation button</param>
        /// <param name="labelCancel">set by null to remove cancel button</param>
        /// <param name="labelApply">set by null to remove apply button</param>
        /// <param name="countDown">set by 0 return value 1 after countdown</param>
        public void Open(string[] messageArray, string labelOk, string labelCancel, string labelApply, int countDown)
		{
            Open(messageArray, labelOk, labelCancel, labelApply, countDown, null);
        }

		/// <summary>
		/// Builds one font per line plus an optional countdown line, sizes and centres the bounding
		/// box, creates softkeys when there is a button, shifts everything down for a title, scales
		/// the background with padding, places the cartouches and starts the fade-in. The title
		/// must already be set and SetParameters already applied.
		/// </summary>
		public void Open(string[] messageArray, string labelOk, string labelCancel, string labelApply, int countDown, TYPE_POPUP_CALLBACK _closeCallback)
		{
			int height;
			int tmpHeight = 0;
			int nbCells = messageArray.Length;
			// countDown is in seconds; a positive value adds one more line after the message
			// lines.
			m_countDown = countDown*1000;
			if(m_countDown > 0)
			{
				m_countDownIndex = nbCells;
				nbCells++;
			}

			//instantiate all fonts.
			m_fntTexts = new CLASS_FNT[nbCells];
			m_centerTexts = new bool[nbCells];

			// Compute the size of 'content' part
			int width = 0;
			int contentHeight = 0;
			for(int i=0 ; i<nbCells ; ++i)
			{
				m_fntTexts[i] = ARKGUIComponent.NewFontPC(0, "FONTS/UI/UI_(arial)", 0);
				m_fntTexts[i].m_fntScaleX = m_textScale * 1.25f;
				m_fntTexts[i].m_fntScaleY = m_textScale * 1.25f;
				m_fntTexts[i].m_fntZ = Z_POP_TXT;

				// The countdown text is whole seconds plus one: 3 seconds gives 3000 ms and shows
				// 4, and after a 16 ms frame Update shows 2984/1000+1 = 3.
				if(m_countDown <= 0  ||  i < nbCells - 1)
				{
					m_fntTexts[i].Ark_FntSetText(messageArray[i]);
					m_centerTexts[i] = true;
				}
				else
				{
					m_fntTexts[m_countDownIndex].Ark_FntSetText((m_countDown / 1000+1).ToString());
					m_centerTexts[i] = true;
				}

				// All lines are spaced by the first line's height, so contentHeight is the line
				// count times that height; 'height' holds each line's width, and the widest line
				// sets the content width.
				if(i == 0)
				{
					tmpHeight = m_fntTexts[0].GetRectangle().Height;
				}

				height = m_fntTexts[i].GetRectangle().Width;
				contentHeight += tmpHeight;
				
				if (width < height)
				{
					width = height;
				}
			}

			// Compute size of content w/ margins 
			m_boundingBox.Width = 2 * m_borderDepth + width;
			m_boundingBox.Height = 2 * m_borderDepth + contentHeight;
			m_boundingBox.X = (1280 - m_boundingBox.Width) / 2;
			m_boundingBox.Y = (720 - m_boundingBox.Height) / 2;

			//store collected height
			int prevHeight = m_boundingBox.Height;

			//Instantiate and configure soft key
			if(m_softKeys != null)
			{
				m_softKeys.Dispose();
				m_softKeys = null;
			}
			// The softkeys are created only when labelOk or labelCancel is set, and labelApply is
			// used only together with labelCancel.
			if(labelOk == null && labelCancel == null)
			{
				m_waitForResult = false;
			}
			else
			{
				m_waitForResult = true;
				//create, scale and initialize softkey.
				m_softKeys = new ARKGUISoftkeys(m_boundingBox.X + m_borderDepth, m_boundingBox.Width - m_borderDepth * 2);
				m_softKeys.SetScale(m_softKeysScale);

				if(labelCancel != null)
				{
					if(labelApply != null)
					{
						if(labelOk != null)
						{
                            m_softKeys.InitOkCancelApply(labelOk + " [A]", null, "[B] " + labelCancel, null, "[X] " + labelApply, null, "FONTS/UI/UI_(arial)", 0);
						}
						else
						{
							m_softKeys.InitApplyCancel("[B] " + labelCancel, null, "[X] " + labelApply, null, "FONTS/UI/UI_(arial)", 0);
						}
					}
					else if(labelOk != null)
					{
                        m_softKeys.InitOkCancel(labelOk + " [A]", null, "[B] " + labelCancel, null, "FONTS/UI/UI_(arial)", 0);
					}
					else
					{
						m_softKeys.InitCancel("[B] " + labelCancel, null, "FONTS/UI/UI_(arial)", 0);
					}
				}
				else
				{
					m_softKeys.InitOk("[A] " + labelOk, null, "FONTS/UI/UI_(arial)", 0);
				}

				//add soft keys height to global height
				m_boundingBox.Height += m_softKeysHeight;

				m_boundingBox.X = (1280 - m_boundingBox.Width) / 2;
				m_boundingBox.Y = (720 - m_boundingBox.Height) / 2;

				m_softKeys.SetCenterY(m_boundingBox.Y + prevHeight + (m_softKeysHeight/2));
				m_softKeys.ForbidShiftYPC();
			}
			
			//fix fnt y values w/ totals height.
			//[y value for fonts centered]= m_borderDepth + i*tmpHeight + m_boundingBox.Y + tmpHeight/2;
			int wide = m_borderDepth + m_boundingBox.Y;
			for(int i=0 ; i<nbCells ; ++i)
			{
				// Horizontal placement uses the box as it is here, before any widening for the
				// title.
				SetCenterText(i, m_centerTexts[i]);
				m_fntTexts[i].m_fntY = wide + tmpHeight/2;
				wide += tmpHeight;
			}
			m_visible = true;
			m_firstFrame = true;

			// Update fonts size (2D screen relationship)
			if (m_softKeys != null)
			{
				if (m_softKeys.m_buttonOk != null)
				{
					m_softKeys.m_buttonOk.m_fnt.Ark_FntUpdateSize();
				}
				if (m_softKeys.m_buttonCancel != null)
				{
					m_softKeys.m_buttonCancel.m_fnt.Ark_FntUpdateSize();
				}
				if (m_softKeys.m_buttonApply != null)
				{
					m_softKeys.m_buttonApply.m_fnt.Ark_FntUpdateSize();
				}
			}

			//display popup's title if it's visible.
			if(m_fntTitle != null)
			{
				// Pixel height of the title bar; the box grows by it, and the box, text and
				// softkeys move down by half, so the bar sits with its centre half a bar above the
				// box top and the title text 5 px below that centre.
				int titleToAdd = (int)(m_bgTitleFinal.m_sprScaleY*m_bgTitleFinal.m_texHeight);
				m_boundingBox.Height += titleToAdd;
				m_boundingBox.Y += (titleToAdd/2);
				for(int i=0 ; i<nbCells ; ++i)
				{
					m_fntTexts[i].m_fntY += (titleToAdd/2);
				}
				if(m_softKeys != null)
				{
					m_softKeys.AddYValue(titleToAdd/2);
				}

				m_bgTitleFinal.m_sprY = (m_boundingBox.Y - (m_bgTitleFinal.m_texHeight * m_bgTitleFinal.m_sprScaleY / 2));

				m_fntTitle.m_fntScaleX = m_textScale * 0.9f;
				m_fntTitle.m_fntScaleY = m_textScale * 0.9f;
				m_fntTitle.m_fntY = m_bgTitleFinal.m_sprY + 5;
				m_fntTitle.m_fntZ = Z_POP_TXT;

				// update boundingBox to fit the title width
				if (m_boundingBox.Width < m_fntTitle.GetRectangle().Width)
				{
					m_boundingBox.X = m_fntTitle.GetRectangle().X;
					m_boundingBox.Width = m_fntTitle.GetRectangle().Width;
				}
			}

			//compute background size with boudingbox.
			int tmpWidth = m_boundingBox.Width;
			if(tmpWidth < 610)
			{
				tmpWidth = 610;
			}
			else if(tmpWidth > 1200)
			{
				tmpWidth = 1200;
			}
			m_bgFinal.m_sprScaleX = (float)tmpWidth / (float)m_bgFinal.m_texWidth;
			m_bgFinal.m_sprScaleY = (float)(m_boundingBox.Height) / (float)m_bgFinal.m_texHeight;
			
			if(m_textScale != 0)
			{
				// Padding grows with height: at a height of 300, level is 2, adding 72 px to the
				// width and 102 px to the height. When m_textScale is 0 the unpadded scale above
				// is kept.
				float level = (float)m_boundingBox.Height / 150f;
				m_bgFinal.m_sprScaleX = (tmpWidth + 36f*level)/m_bgFinal.m_texWidth;
				m_bgFinal.m_sprScaleY = (m_boundingBox.Height + 51f*level)/m_bgFinal.m_texHeight;

				//recompute some interface object'coordinates with new correcting sprScaleX
				if(m_softKeys != null)
				{
					// The softkeys are spread again across the padded background, inset by the
					// border plus 10 px per level on each side: a 682 px background at level 2
					// gives X = 640-341+40+20 = 359 and width 682-80-40 = 562.
					int width2D = (int)(m_bgFinal.m_texWidth * m_bgFinal.m_sprScaleX);
					m_softKeys.SetNewXCoordinates(     
						(int)(m_bgFinal.m_sprX - width2D/2 + m_borderDepth + level*10), 
						(int)(width2D - m_borderDepth*2 - level*10*2)                  );
				}
			}
			
			//if there is softkeys then compute cartouche position and size. 
			UpdateCartouchesPos();
			
			m_closeCallback = _closeCallback;

			// Prepare popup to fade In
			((CLASS_EFT_FADE)m_fadeBlack.GetEffect(EFFECT_TYPE.FADE)).SetFadeIn(20f, 0.0f, 175);
			m_fadeBlack.StartEffect(EFFECT_TYPE.FADE);
		}



		/// <summary>
		/// description):	Allows fonts to be centered horizontally
		/// precondition):	needs fonts initialized
		/// postcondition):	font's attribute fntCenter set to true.
		/// </summary>
		public void SetCenterText(int index, bool center)
		{
			// Both formulas treat m_fntX as the text's centre: centred lines sit at the box's
			// horizontal centre (the border terms cancel), and other lines start at the box's left
			// edge plus the border. The index must be within the lines built by Open.
			m_centerTexts[index] = center;
			if(center == true)
			{
				m_fntTexts[index].m_fntX = m_borderDepth + m_boundingBox.X + m_boundingBox.Width/2 - m_borderDepth;
			}
			else
			{
				m_fntTexts[index].m_fntX = m_borderDepth + m_boundingBox.X + m_fntTexts[index].GetRectangle().Width/2;
			}
		}




        //
        // Close popup
        //
        public void Close(int result)
        {
            // Close starts no fade itself; Update starts the fade-out after each of its own Close
            // calls.
            m_cartoucheHeight = DEFAULT_CARTOUCHE_HEIGHT;
            if (m_fntTitle != null)
            {
                m_fntTitle.Dispose();
                m_fntTitle = null;
            }

            // The callback is cleared before it runs, so a second Close does not fire it again and a
            // popup opened by the callback keeps its own.
            m_result = result;
            m_visible = false;
            if (m_closeCallback != null)
            {
                TYPE_POPUP_CALLBACK callback = m_closeCallback;
                m_closeCallback = null;
                callback(m_result);
            }
        }

		/// <summary>
		/// Draws this instance.
		/// </summary>
		public void Draw()
		{
			// While hidden, the quad is still drawn until its fade-out reaches alpha 0.
			if(!IsVisible)
			{
				if(m_fadeBlack.m_sprRGBA.A > 0)
				{
					m_fadeBlack.Ark_SprDisplayToZSort();
				}
				return;
			}
			m_fadeBlack.Ark_SprDisplayToZSort();

			//display popup's texts
			//if there is a title display it.
			if(m_fntTitle != null)
			{
				m_fntTitle.Ark_FntDisplayToZSort();
				m_bgTitleFinal.Ark_SprDisplayToZSort();
			}
			// then display the rest
			if(m_fntTexts != null)
			{
				for(int i=0 ; i<m_fntTexts.Length ; ++i)
				{
					m_fntTexts[i].Ark_FntDisplayToZSort();
				}
			}

			// WaitForResult true implies m_softKeys exists, as Open sets both together.
			if(WaitForResult == true)
			{
				//draw softkeys' texts
				m_softKeys.Draw();
				//then draw cartouche with right size/coordinate.
				UpdateCartouchesPos();
				if(m_softKeys.m_buttonOk != null)
				{
					m_bgCartoucheFinal.Ark_SprDisplayToZSort();
				}
				if(m_softKeys.m_buttonCancel != null)
				{
					m_bgCartoucheFinal2.Ark_SprDisplayToZSort();
				}
				if(m_softKeys.m_buttonApply != null)
				{
					m_bgCartoucheFinal3.Ark_SprDisplayToZSort();
				}
			}

			//Display background
			m_bgFinal.Ark_SprDisplayToZSort();
			m_fadeBlack.Ark_SprDisplayToZSort();
		}



		/// <summary>
		/// Returns true when the popup is hidden or has closed during this call, and false while it
		/// is still open, including during the fade-in.
		/// </summary>
		public bool Update(GameTime gameTime)
		{
			if(!IsVisible)
			{
				return true;
			}

			if(m_fadeBlack.GetEffect(EFFECT_TYPE.FADE).EffectOn)
			{
				return false;
			}

			if(m_countDown > 0)
			{
				// Subtracts the millisecond component of the frame time; on expiry the popup
				// closes with result 1 whether or not it has buttons.
				m_countDown -= gameTime.ElapsedGameTime.Milliseconds;
				if(m_countDown <= 0)
				{
					m_countDown = 0;
					Close(1);

					// Prepare popup to fade Out
					((CLASS_EFT_FADE)m_fadeBlack.GetEffect(EFFECT_TYPE.FADE)).SetFadeOut(20f, 0.0f);
					m_fadeBlack.StartEffect(EFFECT_TYPE.FADE);
					return true;
				}
				else
				{
					m_fntTexts[m_countDownIndex].Ark_FntSetText((m_countDown / 1000+1).ToString());
					SetCenterText(m_countDownIndex, true);
				}
			}

			// A popup without buttons stays open until its countdown ends or Close is called from
			// outside.
			if(WaitForResult == false)
			{
				return false;
			}

			if(m_firstFrame == true)
			{
				// Runs one extra gamepad update on the first input frame after Open, before
				// ManageInputs reads the pad.
				CLASS_GAMEPAD.m_gpad.Update(gameTime);
				m_firstFrame = false;
			}
			m_result = m_softKeys.ManageInputs();
			// Only 0, 1 or 2 close the popup; any other value keeps it open and lets the softkeys
			// update.
			if(m_result == 0 || m_result == 1 || m_result == 2)
			{
				Close(m_result);

				// Prepare popup to fade Out
				((CLASS_EFT_FADE)m_fadeBlack.GetEffect(EFFECT_TYPE.FADE)).SetFadeOut(20f, 0.0f);
				m_fadeBlack.StartEffect(EFFECT_TYPE.FADE);
				return true;
			}
			m_softKeys.Update(gameTime);
			return false;
		}

		//static part
		public static List<string> StrCut(string str, int scr_width, float scale)
		{
			List<string> list = new List<string>();

			int i = 0;
			char c;
			int j;
			int diff_width;
			int list_index = 0;
			bool b_src = false;
			string word;
			System.Text.StringBuilder wordbuf = new System.Text.StringBuilder();
			System.Text.StringBuilder bufStr = new System.Text.StringBuilder();

			// Sets the scale on the shared font for all later measuring until the next call
			// changes it.
			m_strCutFnt.m_fntScaleX = m_strCutFnt.m_fntScaleY = scale;

			// Width of space
			int width_of_space = 0;
			if (b_src == false)
			{
				m_strCutFnt.Ark_FntSetText(" ");
				width_of_space = m_strCutFnt.GetRectangle().Width;
			}

			for (i = 0; i < str.Length; i++)
			{
				bool isLastChar = (i == str.Length - 1);
				c = str[i];
				if (c == ' ' || c == CARRIAGE_RETURN || isLastChar == true)
				{
					switch(c)
					{
					case CARRIAGE_RETURN:
					case ' ':
						break;
					default:
						if(isLastChar == true)
						{
							wordbuf.Append(c);
						}
						break;
					}

					// get a word
					word = wordbuf.ToString();

					// caluc a width of a word
					m_strCutFnt.Ark_FntSetText(word);
					diff_width = m_strCutFnt.GetRectangle().Width;

					// caluc a width of a buffer string
					m_strCutFnt.Ark_FntSetText(bufStr.ToString());
					j = m_strCutFnt.GetRectangle().Width;

					// If buffer length over parameter width, set buffer to list array.
					if (j + width_of_space + diff_width >= scr_width)
					{
						if (bufStr.Length > 0)
						{
							list.Add(bufStr.ToString());
							list_index++;
							bufStr.Length = 0;
						}
						bufStr.Append(word);
					}
					// If buffer length is not over parameter width, add a word to buffer.
					else
					{
						if (b_src == false)
						{
							if (bufStr.Length > 0)
							{
								bufStr.Append(' ');
							}
						}
						// Two spaces in a row give an empty word, which still appends a separating
						// space.
						bufStr.Append(word);
					}

					// Carrage return
					if (c == CARRIAGE_RETURN)
					{
						// set buffer to list array, and clear buffer.
						list.Add(bufStr.ToString());
						list_index++;
						bufStr.Length = 0;
					}
				
					wordbuf.Length = 0;
				}
				else
				{
					wordbuf.Append(c);
				}
			}
			if (bufStr.Length > 0)
			{
				list.Add(bufStr.ToString());
				list_index++;
				bufStr.Length = 0;
			}

			return list;
		}
	}
}

namespace GameLibrary.Helper
{
    /// <summary>
    /// Draws the string twice: first in fixed dark blue offset by (5,5) as a shadow, then in the
    /// given colour at the given position, so the second call paints over the shadow.
    /// </summary>
    public static class FontExtensions
    {
        private static Vector2 vect = new Vector2(5, 5);
        private static Color blue = new Color(48, 50, 101);

        public static void DrawShadowedString(SpriteBatch spriteBatch, SpriteFont font,
                                              string value, Vector2 position, Color color)
        {
            spriteBatch.DrawString(font, value, position + vect, blue);
            spriteBatch.DrawString(font, value, position, color);
        }
    }
}
