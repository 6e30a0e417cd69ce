/*
 * Shows a pop-up frame with two choices, a fast retry or going to the progression tree, and
 * reports which one the player picks. LoadContent builds the frame with a scale effect and the two
 * text labels. Init resets the frame to scale 0, starts its scale effect and plays a sound; it
 * must run after LoadContent each time the pop-up opens. Update advances the frame and reads input
 * only once the scale effect has stopped. It returns 0 while nothing is chosen, 1 for fast retry
 * and 2 for the progression tree. Draw likewise shows the labels only after the effect has
 * stopped.
 */
using System;

using GameLibrary.LowLevel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Poof;

namespace Poof.GAME.Progression
{
	//******************************************************************
	public class AskForRetry : IDisposable
	//******************************************************************
	{
		//------------------------------------------------------------------
		private CLASS_SPR m_sprAskRetryFrame;
		private CLASS_FNT m_fntFastRetry;
		private CLASS_FNT m_fntGoToProgressionTree;
		//------------------------------------------------------------------
		//------------------------------------------------------------------
		public AskForRetry()
		//------------------------------------------------------------------
		{
		}
		//------------------------------------------------------------------
		public void Dispose()
		//------------------------------------------------------------------
		{
			// Each resource is null-checked, so Dispose also works when LoadContent never ran.
			if (m_sprAskRetryFrame != null)
			{
				m_sprAskRetryFrame.Dispose();
			}
			m_sprAskRetryFrame = null;

			if (m_fntFastRetry != null)
			{
				m_fntFastRetry.Dispose();
			}
			m_fntFastRetry = null;

			if (m_fntGoToProgressionTree != null)
			{
				m_fntGoToProgressionTree.Dispose();
			}
			m_fntGoToProgressionTree = null;
		}
		//------------------------------------------------------------------
		public void LoadContent(CLASS_CONTENTMANAGER _content, SpriteBatch _spriteBatch)
		//------------------------------------------------------------------
		{
			m_sprAskRetryFrame = new CLASS_SPR("GAME/HUD/IngameHud/ReplaySelection", _content, _spriteBatch);
			m_sprAskRetryFrame.m_sprX = 640;
			m_sprAskRetryFrame.m_sprY = 360;
			m_sprAskRetryFrame.m_sprZ = 4;
			m_sprAskRetryFrame.m_sprScaleX = m_sprAskRetryFrame.m_sprScaleY = 1f;
			m_sprAskRetryFrame.m_sprCameraOn = false;
			m_sprAskRetryFrame.m_sprShaderGlobalOn = false;
			// The scale effect is attached here, set up again in Init, and started only there.
			m_sprAskRetryFrame.AddEffect(new CLASS_EFT_SCALE(m_sprAskRetryFrame));
			(m_sprAskRetryFrame.GetEffect(EFFECT_TYPE.SCALE) as CLASS_EFT_SCALE).SetScale(0.2f, 1);

			m_fntFastRetry = new CLASS_FNT("FONTS/UI/UI_(Shark_Random_Funnyness_2)", _content, _spriteBatch);
			// The two labels sit 130 to either side of the frame's centre x of 640, at 510 and
			// 770, on the same y.
			m_fntFastRetry.m_fntX = 510;
			m_fntFastRetry.m_fntY = 363;
			// 0.8 is the resting scale. GetInput raises a hovered label to 0.85 and puts it back
			// when the pointer leaves.
			m_fntFastRetry.m_fntScaleX = m_fntFastRetry.m_fntScaleY = 0.8f;
			m_fntFastRetry.m_fntZ = 2;
			m_fntFastRetry.m_fntCameraOn = false;
			m_fntFastRetry.m_fntShaderGlobalOn = false;
			m_fntFastRetry.m_fntSymbolScaleFactor = 0.85f;
			m_fntFastRetry.Ark_FntSetEffectOmbre(3, 3, Microsoft.Xna.Framework.Color.Black);
			m_fntFastRetry.m_fntEftOmbreOn = true;
			m_fntFastRetry.Ark_FntSetText(TEXTS.GENERAL.FAST_RETRY);

			m_fntGoToProgressionTree = new CLASS_FNT("FONTS/UI/UI_(Shark_Random_Funnyness_2)", _content, _spriteBatch);
			m_fntGoToProgressionTree.m_fntX = 770;
			m_fntGoToProgressionTree.m_fntY = 363;
			m_fntGoToProgressionTree.m_fntScaleX = m_fntGoToProgressionTree.m_fntScaleY = 0.8f;
			m_fntGoToProgressionTree.m_fntZ = 2;
			m_fntGoToProgressionTree.m_fntCameraOn = false;
			m_fntGoToProgressionTree.m_fntShaderGlobalOn = false;
			m_fntGoToProgressionTree.m_fntSymbolScaleFactor = 0.85f;
			m_fntGoToProgressionTree.Ark_FntSetEffectOmbre(3, 3, Microsoft.Xna.Framework.Color.Black);
			m_fntGoToProgressionTree.m_fntEftOmbreOn = true;
			m_fntGoToProgressionTree.Ark_FntSetText(TEXTS.GENERAL.GOTO_PROGRESSIONTREE);
		}
		//------------------------------------------------------------------
		public void Init()
		//------------------------------------------------------------------
		{
			// The frame is set back to scale 0 before the effect restarts, so each opening replays
			// the same animation.
			m_sprAskRetryFrame.m_sprScaleX = m_sprAskRetryFrame.m_sprScaleY = 0;
			(m_sprAskRetryFrame.GetEffect(EFFECT_TYPE.SCALE) as CLASS_EFT_SCALE).SetScale(0.2f, 1);
			m_sprAskRetryFrame.StartEffect(EFFECT_TYPE.SCALE);
			DradaRa.SFMAGame.AudioBank.PlaySound("POP_UPS_ARRIVEE");
		}
		//------------------------------------------------------------------
		int GetInput()
		//------------------------------------------------------------------
		{
			//Mouse
			if (CLASS_GAMEPAD.GetLastUsedPad() == -1)
			{
				// Mouse handling runs only when GetLastUsedPad reports -1, but the gamepad checks
				// below run in every case.
				float _mouseX = CLASS_GAMEPAD.GetLogicalMouseX();	
				float _mouseY = CLASS_GAMEPAD.GetLogicalMouseY();
				// The hit test checks the label's rectangle on each axis separately. A left click
				// while hovering returns 1 before the second label's hover scale is updated.
				if (CLASS_TOOLS.Ark_ToolsValueInRange(_mouseY, m_fntFastRetry.GetRectangle().Top, m_fntFastRetry.GetRectangle().Bottom))
				{
					if (CLASS_TOOLS.Ark_ToolsValueInRange(_mouseX, m_fntFastRetry.GetRectangle().Left, m_fntFastRetry.GetRectangle().Right))
					{
						m_fntFastRetry.m_fntScaleX = m_fntFastRetry.m_fntScaleY = 0.85f;
						if (CLASS_GAMEPAD.IsMouseLeftButtonPressed())
						{
							DradaRa.SFMAGame.AudioBank.PlaySound("INTERVAL");
							return 1;					// Restart the game as fast retry
						}
					}
					else
					{
						m_fntFastRetry.m_fntScaleX = m_fntFastRetry.m_fntScaleY = 0.8f;
					}
				}
				else
				{
					m_fntFastRetry.m_fntScaleX = m_fntFastRetry.m_fntScaleY = 0.8f;
				}

				// The same test is applied to the second label, and a click here returns 2.
				if (CLASS_TOOLS.Ark_ToolsValueInRange(_mouseY, m_fntGoToProgressionTree.GetRectangle().Top, m_fntGoToProgressionTree.GetRectangle().Bottom))
				{
					if (CLASS_TOOLS.Ark_ToolsValueInRange(_mouseX, m_fntGoToProgressionTree.GetRectangle().Left, m_fntGoToProgressionTree.GetRectangle().Right))
					{
						m_fntGoToProgressionTree.m_fntScaleX = m_fntGoToProgressionTree.m_fntScaleY = 0.85f;
						if (CLASS_GAMEPAD.IsMouseLeftButtonPressed())
						{
							DradaRa.SFMAGame.AudioBank.PlaySound("INTERVAL");
							return 2;					// Go to the progression tree
						}
					}
					else
					{
						m_fntGoToProgressionTree.m_fntScaleX = m_fntGoToProgressionTree.m_fntScaleY = 0.8f;
					}
				}
				else
				{
					m_fntGoToProgressionTree.m_fntScaleX = m_fntGoToProgressionTree.m_fntScaleY = 0.8f;
				}
			}

			//Gamepad A
			if (((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[55] & 1) != 0)
			{
				// Buttons are tested after the mouse, so a click in the same frame takes
				// precedence. Bit 0 of entry 55 gives 2, and bit 0 of entry 59 gives 1.
				DradaRa.SFMAGame.AudioBank.PlaySound("INTERVAL");
				return 2;					
			}
			//Gamepad B
			if (((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[59] & 1) != 0)
			{
				DradaRa.SFMAGame.AudioBank.PlaySound("INTERVAL");
				return 1;				
			}

			// 0 means no choice was made this frame.
			return 0;
		}
		//------------------------------------------------------------------
		public int Update(float _elapsed)
		//------------------------------------------------------------------
		{
			// The frame animation is advanced on every call. Input is ignored while the scale
			// effect reports EffectOn, so no choice can be made while the pop-up is still scaling.
			m_sprAskRetryFrame.Ark_SprProcess(_elapsed);
			if (!m_sprAskRetryFrame.GetEffect(EFFECT_TYPE.SCALE).EffectOn)
			{
				return GetInput();
			}
			return 0;					// ASK ME AGAIN

		}
		//------------------------------------------------------------------
		public void Draw(float _elapsed)
		//------------------------------------------------------------------
		{
			// The frame is always queued. The labels are queued only once the scale effect has
			// stopped, which is the same point at which Update starts accepting input.
			m_sprAskRetryFrame.Ark_SprDisplayToZSort();
			if (!m_sprAskRetryFrame.GetEffect(EFFECT_TYPE.SCALE).EffectOn)
			{
				m_fntFastRetry.Ark_FntDisplayToZSort();
				m_fntGoToProgressionTree.Ark_FntDisplayToZSort();
			}
		}
	}
}
