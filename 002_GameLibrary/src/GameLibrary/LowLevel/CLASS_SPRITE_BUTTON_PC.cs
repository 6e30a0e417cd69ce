/*
 * Draws PC keyboard and mouse pictograms for a game action code, either beside a script sprite or
 * inline with text. Construction loads a fixed set of sprites and one font through the shared GUI
 * content manager, and Dispose releases them. IsSpecialGameCode routes a code to stick or
 * mouse-direction pictograms. Any other code goes through GetActionFromGameCode to an index into
 * CLASS_GAMEPAD.m_allControlsPC.m_actionInputs, whose input type picks a mouse picture or a key
 * cap labelled by GetActionStringFromGameCode. Both display paths overwrite the position, scale
 * and colour of the reused sprites on every call, so no layout carries over from one draw to the
 * next.
 */
using System;
using Microsoft.Xna.Framework;
using DradaRa.GUI;
using DradaRa.PCONLY;
using DradaRa;

namespace GameLibrary.LowLevel
{
	/// <summary>
	/// Holds one sprite per pictogram plus the key-cap font; the public flags and the values set by
	/// SetScriptCCParameters change how later display calls choose and place them.
	/// </summary>
	public class CLASS_SPRITE_BUTTON_PC : IDisposable
	{
		/// <summary>
		/// Font scale relative to the key-cap sprite's smaller axis scale; applied at load and
		/// again on every key-cap draw.
		/// </summary>
		private const float PICTO_FNT_SCALE = 1.15f;

		private CLASS_SPR m_inputKeySpritePC;
		private CLASS_SPR m_inputMouseCenterPC;
		private CLASS_SPR m_inputMouseDefaultPC;
		private CLASS_SPR m_inputMouseDirsPC;
		private CLASS_SPR m_inputMouseLeftBtPC;
		private CLASS_SPR m_inputMouseRightBtPC;
		private CLASS_SPR m_inputMouseWheelUpPC;
		private CLASS_SPR m_inputMouseWheelDownPC;
		private CLASS_SPR m_inputLSSpritePC;
		private CLASS_SPR m_inputLS1SpritePC;
		private CLASS_SPR m_inputLS2SpritePC;
		private CLASS_SPR m_inputLS360SpritePC;
		private CLASS_SPR m_inputRS1SpritePC;
		private CLASS_SPR m_inputRS2SpritePC;
		private CLASS_SPR m_inputRS3SpritePC;
		private CLASS_SPR m_inputRS4SpritePC;
		private CLASS_FNT m_inputKeyFontPC;

		/// <summary>
		/// Alignment, spacing, offsets and scale multiplier are read only by the script display
		/// path and ApplyAlignmentX; DisplayCustomControl ignores them.
		/// </summary>
		private CLASS_SPRITE_BUTTON_PC.SPRB_ALIGNMENT m_alignment;

		private int m_additionalSpacingWidth;

		private int m_offsetX;

		private int m_offsetY;

		private float m_mulScale = 1f;

		/// <summary>
		/// Code used by the one-argument DisplayScriptCustomControl. The default -1 is neither
		/// special nor mapped to an action, so it draws a key cap labelled "?".
		/// </summary>
		public int m_gameCode = -1;

		/// <summary>
		/// Set to true by SetScriptId (id 3) or SetObjectiveId (ids 6 and 14); nothing in this
		/// class clears it.
		/// </summary>
		public bool m_useDrillInstead;

		/// <summary>
		/// When true, game code 3 is drawn as the mouse-direction pictogram (code 2) instead of a
		/// stick, and its width becomes 40 rather than 60.
		/// </summary>
		public bool m_useMouseDirsInstead;

		/// <summary>
		/// When true, every code that maps to an action is treated as non-keyboard by
		/// IsCustomControlKeyboard and sized 40 by GetInputSpriteWidthPC.
		/// </summary>
		public bool m_useMouseWheel;

		/// <summary>
		/// Leaves m_gameCode at -1, so the one-argument script display needs the code set through
		/// the public field first.
		/// </summary>
		public CLASS_SPRITE_BUTTON_PC()
		{
			Initialize();
		}

		public CLASS_SPRITE_BUTTON_PC(int gameCode)
		{
			m_gameCode = gameCode;
			Initialize();
		}

		/// <summary>
		/// Loads every pictogram at construction, so display calls never have to check for a
		/// missing sprite. Fails at that point if the static content manager or sprite batch is not
		/// ready.
		/// </summary>
		private void Initialize()
		{
			m_inputKeySpritePC = new CLASS_SPR("PCONLY/MENUS/PCKEY", ARKGUIComponent.s_contentManager, ARKGUIComponent.s_spriteBatch);
			m_inputMouseCenterPC = new CLASS_SPR("PCONLY/MENUS/MOUSECENTER", ARKGUIComponent.s_contentManager, ARKGUIComponent.s_spriteBatch);
			m_inputMouseDefaultPC = new CLASS_SPR("PCONLY/MENUS/MOUSEDEFAULT", ARKGUIComponent.s_contentManager, ARKGUIComponent.s_spriteBatch);
			m_inputMouseDirsPC = new CLASS_SPR("PCONLY/MENUS/MOUSEDIRECTIONS", ARKGUIComponent.s_contentManager, ARKGUIComponent.s_spriteBatch);
			m_inputMouseLeftBtPC = new CLASS_SPR("PCONLY/MENUS/MOUSELEFTBT", ARKGUIComponent.s_contentManager, ARKGUIComponent.s_spriteBatch);
			m_inputMouseRightBtPC = new CLASS_SPR("PCONLY/MENUS/MOUSERIGHTBT", ARKGUIComponent.s_contentManager, ARKGUIComponent.s_spriteBatch);
			m_inputMouseWheelUpPC = new CLASS_SPR("PCONLY/MENUS/MOUSEWHEELUP", ARKGUIComponent.s_contentManager, ARKGUIComponent.s_spriteBatch);
			m_inputMouseWheelDownPC = new CLASS_SPR("PCONLY/MENUS/MOUSEWHEELDOWN", ARKGUIComponent.s_contentManager, ARKGUIComponent.s_spriteBatch);
			m_inputLSSpritePC = new CLASS_SPR("PCONLY/MENUS/LS", ARKGUIComponent.s_contentManager, ARKGUIComponent.s_spriteBatch);
			m_inputLS1SpritePC = new CLASS_SPR("PCONLY/MENUS/LS1", ARKGUIComponent.s_contentManager, ARKGUIComponent.s_spriteBatch);
			m_inputLS2SpritePC = new CLASS_SPR("PCONLY/MENUS/LS2", ARKGUIComponent.s_contentManager, ARKGUIComponent.s_spriteBatch);
			m_inputLS360SpritePC = new CLASS_SPR("PCONLY/MENUS/LS360", ARKGUIComponent.s_contentManager, ARKGUIComponent.s_spriteBatch);
			m_inputRS1SpritePC = new CLASS_SPR("PCONLY/MENUS/RS1", ARKGUIComponent.s_contentManager, ARKGUIComponent.s_spriteBatch);
			m_inputRS2SpritePC = new CLASS_SPR("PCONLY/MENUS/RS2", ARKGUIComponent.s_contentManager, ARKGUIComponent.s_spriteBatch);
			m_inputRS3SpritePC = new CLASS_SPR("PCONLY/MENUS/RS3", ARKGUIComponent.s_contentManager, ARKGUIComponent.s_spriteBatch);
			m_inputRS4SpritePC = new CLASS_SPR("PCONLY/MENUS/RS4", ARKGUIComponent.s_contentManager, ARKGUIComponent.s_spriteBatch);
			m_inputKeyFontPC = new CLASS_FNT("FONTS/UI/UI_(good_girl)", ARKGUIComponent.s_contentManager, ARKGUIComponent.s_spriteBatch);
			// The key-cap font is made square-scaled and tightened by a negative character space,
			// so short key labels fit inside the cap.
			m_inputKeyFontPC.m_fntScaleX = PICTO_FNT_SCALE;
			m_inputKeyFontPC.m_fntScaleY = m_inputKeyFontPC.m_fntScaleX;
			m_inputKeyFontPC.Ark_FntSetCharSpace(-3f);
		}

		/// <summary>
		/// Disposes each resource and nulls its field, so a second call does nothing. Any display
		/// call made after this would hit a null sprite.
		/// </summary>
		public void Dispose()
		{
			if (m_inputKeySpritePC != null)
			{
				m_inputKeySpritePC.Dispose();
				m_inputKeySpritePC = null;
			}
			if (m_inputMouseCenterPC != null)
			{
				m_inputMouseCenterPC.Dispose();
				m_inputMouseCenterPC = null;
			}
			if (m_inputMouseDefaultPC != null)
			{
				m_inputMouseDefaultPC.Dispose();
				m_inputMouseDefaultPC = null;
			}
			if (m_inputMouseDirsPC != null)
			{
				m_inputMouseDirsPC.Dispose();
				m_inputMouseDirsPC = null;
			}
			if (m_inputMouseLeftBtPC != null)
			{
				m_inputMouseLeftBtPC.Dispose();
				m_inputMouseLeftBtPC = null;
			}
			if (m_inputMouseRightBtPC != null)
			{
				m_inputMouseRightBtPC.Dispose();
				m_inputMouseRightBtPC = null;
			}
			if (m_inputMouseWheelUpPC != null)
			{
				m_inputMouseWheelUpPC.Dispose();
				m_inputMouseWheelUpPC = null;
			}
			if (m_inputMouseWheelDownPC != null)
			{
				m_inputMouseWheelDownPC.Dispose();
				m_inputMouseWheelDownPC = null;
			}
			if (m_inputLSSpritePC != null)
			{
				m_inputLSSpritePC.Dispose();
				m_inputLSSpritePC = null;
			}
			if (m_inputLS1SpritePC != null)
			{
				m_inputLS1SpritePC.Dispose();
				m_inputLS1SpritePC = null;
			}
			if (m_inputLS2SpritePC != null)
			{
				m_inputLS2SpritePC.Dispose();
				m_inputLS2SpritePC = null;
			}
			if (m_inputLS360SpritePC != null)
			{
				m_inputLS360SpritePC.Dispose();
				m_inputLS360SpritePC = null;
			}
			if (m_inputRS1SpritePC != null)
			{
				m_inputRS1SpritePC.Dispose();
				m_inputRS1SpritePC = null;
			}
			if (m_inputRS2SpritePC != null)
			{
				m_inputRS2SpritePC.Dispose();
				m_inputRS2SpritePC = null;
			}
			if (m_inputRS3SpritePC != null)
			{
				m_inputRS3SpritePC.Dispose();
				m_inputRS3SpritePC = null;
			}
			if (m_inputRS4SpritePC != null)
			{
				m_inputRS4SpritePC.Dispose();
				m_inputRS4SpritePC = null;
			}
			if (m_inputKeyFontPC != null)
			{
				m_inputKeyFontPC.Dispose();
				m_inputKeyFontPC = null;
			}
		}

		/// <summary>
		/// Only sets flags, never clears them, so ids passed over several calls add up. Ids other
		/// than 3 and 40 are ignored.
		/// </summary>
		public void SetScriptId(int scriptId)
		{
			if (scriptId == 3)
			{
				m_useDrillInstead = true;
			}
			if (scriptId == 40)
			{
				m_useMouseDirsInstead = true;
			}
		}

		/// <summary>
		/// Like SetScriptId, this only ever turns m_useDrillInstead on.
		/// </summary>
		public void SetObjectiveId(int objectiveId)
		{
			if (objectiveId == 14 || objectiveId == 6)
			{
				m_useDrillInstead = true;
			}
		}

		/// <summary>
		/// Special codes skip the action-input lookup and always draw a fixed stick or
		/// mouse-direction pictogram. None of them maps to an action in GetActionFromGameCode.
		/// </summary>
		public static bool IsSpecialGameCode(int gameCode)
		{
			switch (gameCode)
			{
			case 2:
			case 3:
			case 8:
			case 14:
			case 15:
			case 16:
			case 17:
			case 22:
			case 23:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Returns an index into m_actionInputs for the non-special codes that have a rebindable
		/// action, or -1. Codes 4 and 5 share index 20.
		/// </summary>
		public int GetActionFromGameCode(int gameCode)
		{
			switch (gameCode)
			{
			case 1:
				return 3;
			case 4:
				return 20;
			case 5:
				return 20;
			case 6:
				return 7;
			case 7:
				return 6;
			case 9:
				return 0;
			case 10:
				return 2;
			case 11:
				return 16;
			case 12:
				return 18;
			case 13:
				return 10;
			default:
				return -1;
			}
		}

		/// <summary>
		/// Builds the key-cap label. Rebindable actions ask the current binding for its short
		/// string, special codes return fixed labels, and code 5 uses a fixed keyboard code rather
		/// than its action's binding. Unlisted codes give "?".
		/// </summary>
		public static string GetActionStringFromGameCode(int gameCode)
		{
			switch (gameCode)
			{
			case 1:
				return CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[3].GetKeyboardMouseInputShortString();
			case 12:
				return CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[18].GetKeyboardMouseInputShortString();
			case 2:
				return "4568";
			case 3:
				return "QSDZ";
			case 4:
				return CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[20].GetKeyboardMouseInputShortString();
			case 5:
				return ARKActionInput.GetKeyboardInputShortStringFromCode(27);
			case 8:
				return "QD";
			case 9:
				return CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[0].GetKeyboardMouseInputShortString();
			case 10:
				return CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[2].GetKeyboardMouseInputShortString();
			case 11:
				return CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[16].GetKeyboardMouseInputShortString();
			case 13:
				return CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[10].GetKeyboardMouseInputShortString();
			case 14:
				return "1/2";
			case 15:
				return "LS";
			case 16:
				return "1/4";
			case 17:
				return "360";
			default:
				return "?";
			}
		}

		/// <summary>
		/// Copies camera, shader, position, depth, scale, colour and offset values so the pictogram
		/// draws where the original sprite would. Each geometric value goes into both the spr and
		/// gph fields, so later gph adjustments start from the original's values.
		/// </summary>
		public static void CopySpriteFlagsControl(CLASS_SPR originalSpr, CLASS_SPR controlSpr)
		{
			controlSpr.m_gphCameraOn = controlSpr.m_sprCameraOn = originalSpr.m_sprCameraOn;
			controlSpr.m_gphShaderType = controlSpr.m_sprShaderType = originalSpr.m_sprShaderType;
			controlSpr.m_gphX = controlSpr.m_sprX = originalSpr.m_sprX;
			controlSpr.m_gphY = controlSpr.m_sprY = originalSpr.m_sprY;
			controlSpr.m_gphZ = controlSpr.m_sprZ = originalSpr.m_sprZ;
			controlSpr.m_gphScaleX = controlSpr.m_sprScaleX = originalSpr.m_sprScaleX;
			controlSpr.m_gphScaleY = controlSpr.m_sprScaleY = originalSpr.m_sprScaleY;
			controlSpr.m_sprRGBAHexa = originalSpr.m_sprRGBAHexa;
			controlSpr.m_gphDecX = originalSpr.m_gphDecX;
			controlSpr.m_gphDecY = originalSpr.m_gphDecY;
			controlSpr.m_gphDecScaleX = originalSpr.m_gphDecScaleX;
			controlSpr.m_gphDecScaleY = originalSpr.m_gphDecScaleY;
		}

		/// <summary>
		/// The font variant writes position and scale into the fnt fields. The gph offsets copy
		/// across unchanged, so the label follows the original sprite's offsets.
		/// </summary>
		public static void CopySpriteFlagsControl(CLASS_SPR originalSpr, CLASS_FNT controlFnt)
		{
			controlFnt.m_gphCameraOn = originalSpr.m_sprCameraOn;
			controlFnt.m_gphShaderType = originalSpr.m_sprShaderType;
			controlFnt.m_fntX = originalSpr.m_sprX;
			controlFnt.m_fntY = originalSpr.m_sprY;
			controlFnt.m_fntZ = originalSpr.m_sprZ;
			controlFnt.m_fntScaleX = originalSpr.m_sprScaleX;
			controlFnt.m_fntScaleY = originalSpr.m_sprScaleY;
			controlFnt.m_fntRGBAHexa = originalSpr.m_sprRGBAHexa;
			controlFnt.m_gphDecX = originalSpr.m_gphDecX;
			controlFnt.m_gphDecY = originalSpr.m_gphDecY;
			controlFnt.m_gphDecScaleX = originalSpr.m_gphDecScaleX;
			controlFnt.m_gphDecScaleY = originalSpr.m_gphDecScaleY;
		}

		/// <summary>
		/// Stores layout for the script display path; these values persist until this method is
		/// called again. The default m_mulScale of 1 leaves the copied scale unchanged.
		/// </summary>
		public void SetScriptCCParameters(CLASS_SPRITE_BUTTON_PC.SPRB_ALIGNMENT alignment, int additionalSpacingWidth, int offsetX, int offsetY, float mulScale)
		{
			m_alignment = alignment;
			m_additionalSpacingWidth = additionalSpacingWidth;
			m_offsetX = offsetX;
			m_offsetY = offsetY;
			m_mulScale = mulScale;
		}

		public void DisplayScriptCustomControl(CLASS_SPR originalSpr)
		{
			DisplayScriptCustomControl(m_gameCode, originalSpr);
		}

		/// <summary>
		/// Moves the sprite by half its scaled padded width, so its edge rather than its centre
		/// lands at the copied X. Example: texWidth 40, spacing 10, scale 1, extra scale 0 give a
		/// shift of 25, left for LEFT and right for RIGHT. NONE leaves X as it is.
		/// </summary>
		protected void ApplyAlignmentX(CLASS_SPR spr)
		{
			switch (m_alignment)
			{
			case CLASS_SPRITE_BUTTON_PC.SPRB_ALIGNMENT.LEFT:
				spr.m_gphX -= (spr.m_texWidth + m_additionalSpacingWidth) * (spr.m_gphScaleX + spr.m_gphDecScaleX) / 2f;
				break;
			case CLASS_SPRITE_BUTTON_PC.SPRB_ALIGNMENT.RIGHT:
				spr.m_gphX += (spr.m_texWidth + m_additionalSpacingWidth) * (spr.m_gphScaleX + spr.m_gphDecScaleX) / 2f;
				break;
			}
		}

		/// <summary>
		/// Draws by queueing into the z-sorted list, with placement taken from originalSpr. Each
		/// branch then applies the same order of steps: alignment, then offsets, then scale
		/// multiplier.
		/// </summary>
		public void DisplayScriptCustomControl(int gameCode, CLASS_SPR originalSpr)
		{
			bool isMouse = false;
			int mouseCode = -1;
			string keyText = "?";
			int actionFromGameCode = GetActionFromGameCode(gameCode);
			if (IsSpecialGameCode(gameCode))
			{
				// With the mouse-direction flag on, code 3 is redirected here so the case for code
				// 2 below handles it.
				if (m_useMouseDirsInstead && gameCode == 3)
				{
					gameCode = 2;
				}
				// Special codes without their own case below, such as 3 and 8, keep this default
				// left-stick pictogram.
				CLASS_SPR stickSprite = m_inputLSSpritePC;
				switch (gameCode)
				{
				case 22:
					stickSprite = m_inputLS1SpritePC;
					break;
				case 23:
					stickSprite = m_inputLS2SpritePC;
					break;
				case 2:
					CLASS_SPR mouseDirsSprite = m_inputMouseDirsPC;
					// While the gamepad's mouse timer flag is set, the default mouse picture
					// replaces the direction picture.
					if (CLASS_GAMEPAD.m_inputMouseTimerFlag)
					{
						mouseDirsSprite = m_inputMouseDefaultPC;
					}
					CopySpriteFlagsControl(originalSpr, mouseDirsSprite);
					// Alignment uses the copied scale before m_mulScale is applied, so the shift
					// does not grow with the multiplier.
					ApplyAlignmentX(mouseDirsSprite);
					mouseDirsSprite.m_gphX += m_offsetX;
					mouseDirsSprite.m_gphY += m_offsetY;
					mouseDirsSprite.m_gphScaleX *= m_mulScale;
					mouseDirsSprite.m_gphScaleY *= m_mulScale;
					mouseDirsSprite.Ark_SprDisplayToZSort();
					return;
				case 13:
					stickSprite = m_inputRS1SpritePC;
					break;
				case 14:
					stickSprite = m_inputRS2SpritePC;
					break;
				case 15:
					stickSprite = m_inputRS3SpritePC;
					break;
				case 16:
					stickSprite = m_inputRS4SpritePC;
					break;
				case 17:
					stickSprite = m_inputLS360SpritePC;
					break;
				case 18:
				case 19:
				case 20:
				case 21:
					break;
				}
				CopySpriteFlagsControl(originalSpr, stickSprite);
				ApplyAlignmentX(stickSprite);
				stickSprite.m_gphX += m_offsetX;
				stickSprite.m_gphY += m_offsetY;
				stickSprite.m_gphScaleX *= m_mulScale;
				stickSprite.m_gphScaleY *= m_mulScale;
				stickSprite.Ark_SprDisplayToZSort();
			}
			else
			{
				// Decides between mouse and keyboard art from the current binding's input type. An
				// unmapped code leaves isMouse false and keyText "?", so it draws a key cap.
				if (actionFromGameCode != -1 && !isMouse)
				{
					if (CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[actionFromGameCode].m_type == 2)
					{
						isMouse = true;
						mouseCode = CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[actionFromGameCode].m_code;
					}
					else
					{
						keyText = CLASS_SPRITE_BUTTON_PC.GetActionStringFromGameCode(gameCode);
					}
				}
				if (isMouse)
				{
					CLASS_SPR inputMouseDefaultPC = m_inputMouseDefaultPC;
					// With the timer flag set, the picture shows the specific button or wheel
					// direction. Unlisted codes keep the default mouse picture.
					if (CLASS_GAMEPAD.m_inputMouseTimerFlag)
					{
						switch (mouseCode)
						{
						case 1:
							inputMouseDefaultPC = m_inputMouseLeftBtPC;
							break;
						case 2:
							inputMouseDefaultPC = m_inputMouseCenterPC;
							break;
						case 3:
							inputMouseDefaultPC = m_inputMouseRightBtPC;
							break;
						case 4:
							inputMouseDefaultPC = m_inputMouseWheelUpPC;
							break;
						case 6:
							inputMouseDefaultPC = m_inputMouseWheelDownPC;
							break;
						}
					}
					else
					{
						// With the timer flag clear, wheel bindings (codes 4 and 6) show the
						// centre-button picture and the other bindings show the default mouse.
						switch (CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[actionFromGameCode].m_code)
						{
						case 4:
						case 6:
							inputMouseDefaultPC = m_inputMouseCenterPC;
							break;
						}
					}
					CopySpriteFlagsControl(originalSpr, inputMouseDefaultPC);
					ApplyAlignmentX(inputMouseDefaultPC);
					inputMouseDefaultPC.m_gphX += m_offsetX;
					inputMouseDefaultPC.m_gphY += m_offsetY;
					inputMouseDefaultPC.m_gphScaleX *= m_mulScale;
					inputMouseDefaultPC.m_gphScaleY *= m_mulScale;
					inputMouseDefaultPC.Ark_SprDisplayToZSort();
				}
				else
				{
					// The key cap is aligned first and the label is then placed at the cap's
					// aligned position, so text and cap stay centred together.
					CopySpriteFlagsControl(originalSpr, m_inputKeySpritePC);
					CopySpriteFlagsControl(originalSpr, m_inputKeyFontPC);
					ApplyAlignmentX(m_inputKeySpritePC);
					m_inputKeyFontPC.m_fntX = m_inputKeySpritePC.m_gphX;
					m_inputKeyFontPC.m_fntCameraOn = m_inputKeySpritePC.m_sprCameraOn;
					m_inputKeyFontPC.m_fntX = m_inputKeySpritePC.m_gphX;
					m_inputKeyFontPC.m_fntY = m_inputKeySpritePC.m_gphY;
					m_inputKeyFontPC.Ark_FntSetText(keyText.ToUpper());
					// 4294967040u is 0xFFFFFF00: it clears the font colour's lowest byte, then ORs
					// in the cap sprite's full colour value.
					m_inputKeyFontPC.m_fntRGBAHexa &= 4294967040u;
					m_inputKeyFontPC.m_fntRGBAHexa |= m_inputKeySpritePC.m_sprRGBAHexa;
					m_inputKeyFontPC.m_fntShaderType = m_inputKeySpritePC.m_sprShaderType;
					m_inputKeyFontPC.m_fntCameraOn = m_inputKeySpritePC.m_sprCameraOn;
					// The offsets go into the label's gph fields while its base position sits in
					// fnt fields, so the label moves with the cap.
					m_inputKeyFontPC.m_gphX += m_offsetX;
					m_inputKeyFontPC.m_gphY += m_offsetY;
					m_inputKeySpritePC.m_gphX += m_offsetX;
					m_inputKeySpritePC.m_gphY += m_offsetY;
					m_inputKeySpritePC.m_gphScaleX *= m_mulScale;
					m_inputKeySpritePC.m_gphScaleY *= m_mulScale;
					// The label is scaled from the cap's smaller axis after m_mulScale. Example:
					// cap scales 0.8 and 1.0 give a font scale of 0.8 * 1.15 = 0.92.
					float minScale = (m_inputKeySpritePC.m_gphScaleY >= m_inputKeySpritePC.m_gphScaleX) ? m_inputKeySpritePC.m_gphScaleX : m_inputKeySpritePC.m_gphScaleY;
					m_inputKeyFontPC.m_fntScaleX = minScale * PICTO_FNT_SCALE;
					m_inputKeyFontPC.m_fntScaleY = m_inputKeyFontPC.m_fntScaleX;
					m_inputKeyFontPC.Ark_FntDisplayToZSort();
					m_inputKeySpritePC.Ark_SprDisplayToZSort();
				}
			}
		}

		/// <summary>
		/// Returns false for special codes, and for codes mapped to an action when the mouse-wheel
		/// flag is set or the binding is a mouse input. Unmapped codes count as keyboard.
		/// </summary>
		public bool IsCustomControlKeyboard(int gameCode)
		{
			int actionFromGameCode = GetActionFromGameCode(gameCode);
			if (IsSpecialGameCode(gameCode))
			{
				return false;
			}
			if (actionFromGameCode != -1)
			{
				if (m_useMouseWheel)
				{
					return false;
				}
				if (CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[actionFromGameCode].m_type == 2)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Draws the pictogram immediately, for use within text rendering. Position comes from the
		/// text's position, origin, scale and line size (taille) rather than from a sprite, and the
		/// pictogram sits just left of the text origin.
		/// </summary>
		public void DisplayCustomControl(float _elapsed, int gameCode, bool fntCameraOn, Vector2 position, Vector2 origin, Vector2 scale, Vector2 taille, float fntCharSpace, uint fntRGBAHexa)
		{
			bool isMouse = false;
			int mouseCode = -1;
			string keyText = "?";
			int actionFromGameCode = GetActionFromGameCode(gameCode);
			// Target on-screen width: the base width times the text scale. Example: a key cap with
			// base 70 at scale 0.5 is 35 pixels wide.
			float spriteWidth = GetInputSpriteWidthPC(gameCode, scale.X) * scale.X;
			if (IsSpecialGameCode(gameCode))
			{
				if (m_useMouseDirsInstead && gameCode == 3)
				{
					gameCode = 2;
				}
				CLASS_SPR stickSprite = m_inputLSSpritePC;
				switch (gameCode)
				{
				case 22:
					stickSprite = m_inputLS1SpritePC;
					break;
				case 23:
					stickSprite = m_inputLS2SpritePC;
					break;
				case 2:
					CLASS_SPR mouseDirsSprite = m_inputMouseDirsPC;
					if (CLASS_GAMEPAD.m_inputMouseTimerFlag)
					{
						mouseDirsSprite = m_inputMouseDefaultPC;
					}
					// Scale is chosen so the texture width equals spriteWidth, and Y is set to X
					// so the picture keeps its aspect.
					mouseDirsSprite.m_gphScaleX = spriteWidth / mouseDirsSprite.m_texWidth;
					mouseDirsSprite.m_gphScaleY = mouseDirsSprite.m_gphScaleX;
					mouseDirsSprite.m_sprCameraOn = fntCameraOn;
					// Centres the pictogram half its width left of the text origin, pulled further
					// left by the scaled character space. Y is the middle of the scaled line
					// height. Example: position (100,50), origin 0, scale 0.5, width 35, char
					// space 2, taille.Y 40 give X 81.5 and Y 60.
					mouseDirsSprite.m_gphX = position.X - origin.X * scale.X - (spriteWidth / 2f + fntCharSpace * scale.X);
					mouseDirsSprite.m_gphY = position.Y - origin.Y * scale.Y + taille.Y * scale.Y / 2f;
					// Keeps the upper three bytes of the sprite's own colour and ORs the text
					// colour into them.
					mouseDirsSprite.m_sprRGBAHexa &= 4294967040u;
					mouseDirsSprite.m_sprRGBAHexa |= fntRGBAHexa;
					mouseDirsSprite.m_sprShaderGlobalOn = true;
					mouseDirsSprite.Ark_SprDisplay(_elapsed);
					return;
				case 13:
					stickSprite = m_inputRS1SpritePC;
					break;
				case 14:
					stickSprite = m_inputRS2SpritePC;
					break;
				case 15:
					stickSprite = m_inputRS3SpritePC;
					break;
				case 16:
					stickSprite = m_inputRS4SpritePC;
					break;
				case 17:
					stickSprite = m_inputLS360SpritePC;
					break;
				case 18:
				case 19:
				case 20:
				case 21:
					break;
				}
				stickSprite.m_gphScaleX = spriteWidth / stickSprite.m_texWidth;
				stickSprite.m_gphScaleY = stickSprite.m_gphScaleX;
				stickSprite.m_sprCameraOn = fntCameraOn;
				stickSprite.m_gphX = position.X - origin.X * scale.X - (spriteWidth / 2f + fntCharSpace * scale.X);
				stickSprite.m_gphY = position.Y - origin.Y * scale.Y + taille.Y * scale.Y / 2f;
				stickSprite.m_sprRGBAHexa &= 4294967040u;
				stickSprite.m_sprRGBAHexa |= fntRGBAHexa;
				stickSprite.m_sprShaderGlobalOn = true;
				stickSprite.Ark_SprDisplay(_elapsed);
			}
			else
			{
				if (actionFromGameCode != -1 && !isMouse)
				{
					if (CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[actionFromGameCode].m_type == 2)
					{
						isMouse = true;
						mouseCode = CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[actionFromGameCode].m_code;
					}
					else
					{
						keyText = CLASS_SPRITE_BUTTON_PC.GetActionStringFromGameCode(gameCode);
					}
				}
				// Mouse-type bindings choose their picture by the same rules as the script path.
				if (isMouse)
				{
					CLASS_SPR inputMouseDefaultPC = m_inputMouseDefaultPC;
					if (CLASS_GAMEPAD.m_inputMouseTimerFlag)
					{
						switch (mouseCode)
						{
						case 1:
							inputMouseDefaultPC = m_inputMouseLeftBtPC;
							break;
						case 2:
							inputMouseDefaultPC = m_inputMouseCenterPC;
							break;
						case 3:
							inputMouseDefaultPC = m_inputMouseRightBtPC;
							break;
						case 4:
							inputMouseDefaultPC = m_inputMouseWheelUpPC;
							break;
						case 6:
							inputMouseDefaultPC = m_inputMouseWheelDownPC;
							break;
						}
					}
					else
					{
						switch (CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[actionFromGameCode].m_code)
						{
						case 4:
						case 6:
							inputMouseDefaultPC = m_inputMouseCenterPC;
							break;
						}
					}
					// Mouse and key sprites are sized from the first collision box width rather
					// than the texture width. Mouse pictures are drawn with the camera off,
					// whatever fntCameraOn says.
					inputMouseDefaultPC.m_gphScaleX = spriteWidth / inputMouseDefaultPC.m_sprColBox[0].m_colBBoxW;
					inputMouseDefaultPC.m_gphScaleY = inputMouseDefaultPC.m_gphScaleX;
					inputMouseDefaultPC.m_sprCameraOn = false;
					inputMouseDefaultPC.m_gphX = position.X - origin.X * scale.X - (spriteWidth / 2f + fntCharSpace * scale.X);
					inputMouseDefaultPC.m_gphY = position.Y - origin.Y * scale.Y + taille.Y * scale.Y / 2f;
					inputMouseDefaultPC.m_sprRGBAHexa &= 4294967040u;
					inputMouseDefaultPC.m_sprRGBAHexa |= fntRGBAHexa;
					inputMouseDefaultPC.m_sprShaderGlobalOn = true;
					inputMouseDefaultPC.Ark_SprDisplay(_elapsed);
				}
				else
				{
					// The key cap is drawn before its label, so the label appears on top of it.
					m_inputKeySpritePC.m_gphScaleX = spriteWidth / m_inputKeySpritePC.m_sprColBox[0].m_colBBoxW;
					m_inputKeySpritePC.m_gphScaleY = m_inputKeySpritePC.m_gphScaleX;
					m_inputKeySpritePC.m_sprCameraOn = fntCameraOn;
					m_inputKeySpritePC.m_gphX = position.X - origin.X * scale.X - (spriteWidth / 2f + fntCharSpace * scale.X);
					m_inputKeySpritePC.m_gphY = position.Y - origin.Y * scale.Y + taille.Y * scale.Y / 2f;
					m_inputKeySpritePC.m_sprRGBAHexa &= 4294967040u;
					m_inputKeySpritePC.m_sprRGBAHexa |= fntRGBAHexa;
					m_inputKeySpritePC.m_sprShaderGlobalOn = true;
					m_inputKeySpritePC.Ark_SprDisplay(_elapsed);
					// The label scale follows the cap's smaller axis scale, computed the same way
					// as in the script path.
					float minScale = (m_inputKeySpritePC.m_gphScaleY >= m_inputKeySpritePC.m_gphScaleX) ? m_inputKeySpritePC.m_gphScaleX : m_inputKeySpritePC.m_gphScaleY;
					m_inputKeyFontPC.m_fntScaleX = minScale * PICTO_FNT_SCALE;
					m_inputKeyFontPC.m_fntScaleY = m_inputKeyFontPC.m_fntScaleX;
					m_inputKeyFontPC.m_fntCameraOn = fntCameraOn;
					m_inputKeyFontPC.m_fntX = m_inputKeySpritePC.m_gphX;
					m_inputKeyFontPC.m_fntY = m_inputKeySpritePC.m_gphY;
					m_inputKeyFontPC.Ark_FntSetText(keyText.ToUpper());
					m_inputKeyFontPC.m_fntRGBAHexa &= 4294967040u;
					m_inputKeyFontPC.m_fntRGBAHexa |= fntRGBAHexa;
					m_inputKeyFontPC.m_fntShaderGlobalOn = true;
					m_inputKeyFontPC.Ark_FntDisplay(_elapsed);
				}
			}
		}

		/// <summary>
		/// Returns the unscaled width in pixels: 40 for the mouse-direction picture, 60 for other
		/// special codes, 40 for mouse bindings or when the mouse-wheel flag is set, and 70 for key
		/// caps. The caller multiplies it by the text scale.
		/// </summary>
		public float GetInputSpriteWidthPC(int gameCode, float originalFontScaleX)
		{
			int actionFromGameCode = GetActionFromGameCode(gameCode);
			float widthScale = 1f;
			if (IsSpecialGameCode(gameCode))
			{
				if (gameCode == 2 || (m_useMouseDirsInstead && gameCode == 3))
				{
					return widthScale * 40f;
				}
				return widthScale * 60f;
			}
			if (actionFromGameCode != -1)
			{
				if (m_useMouseWheel)
				{
					return widthScale * 40f;
				}
				if (CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[actionFromGameCode].m_type == 2)
				{
					return widthScale * 40f;
				}
			}
			return widthScale * 70f;
		}

		/// <summary>
		/// LEFT and RIGHT shift a script-placed pictogram by half its width in ApplyAlignmentX;
		/// NONE keeps the copied position.
		/// </summary>
		public enum SPRB_ALIGNMENT
		{
			NONE = 0,
			LEFT = 1,
			RIGHT = 2
		}
	}
}
