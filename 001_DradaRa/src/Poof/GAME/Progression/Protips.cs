/*
 * Picks a random tip text, skipping tips whose feature has not been unlocked yet, and slides it
 * onto the screen inside a frame. The texts and the unlock checks are two parallel arrays of 15
 * entries matched by index: entry n of m_protipUsableFunctions decides whether text n may be
 * shown. LoadContent builds the frame and the text, each with its own move effect. Init chooses
 * the tip and starts both slides, and Update and Draw advance and render them. The unlock checks
 * read flags from GameMain.ProgressionUpgradesData at the moment Init runs.
 */
using System;

using GameLibrary.LowLevel;
using DradaRa.GAME.WORLD;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DradaRa.GAME;

namespace Poof.GAME.Progression
{
	//******************************************************************
	public class Protips : IDisposable
	//******************************************************************
	{
		//------------------------------------------------------------------
		private CLASS_SPR m_sprProtipsFrame;
		private CLASS_FNT m_fntCurProtip;
		private string[] m_protips;

		//------------------------------------------------------------------
		public delegate bool TYPE_CB_PROTIP_USABLE();

		//------------------------------------------------------------------
		private TYPE_CB_PROTIP_USABLE[] m_protipUsableFunctions;
		//------------------------------------------------------------------
		//------------------------------------------------------------------
		public Protips()
		//------------------------------------------------------------------
		{
			// Order matters here: position n must match position n in m_protipUsableFunctions
			// below. A text added without a check at the same position would make Init read past
			// the end of the check array.
			m_protips = new string[]
		 {
			Poof.TEXTS.GENERAL.PROTIP_1,
			Poof.TEXTS.GENERAL.PROTIP_2,
			Poof.TEXTS.GENERAL.PROTIP_3,
			Poof.TEXTS.GENERAL.PROTIP_4,
			Poof.TEXTS.GENERAL.PROTIP_5,
			Poof.TEXTS.GENERAL.PROTIP_6,
			Poof.TEXTS.GENERAL.PROTIP_7,
			Poof.TEXTS.GENERAL.PROTIP_8,
			Poof.TEXTS.GENERAL.PROTIP_9,
			Poof.TEXTS.GENERAL.PROTIP_10,
			Poof.TEXTS.GENERAL.PROTIP_11,
			Poof.TEXTS.GENERAL.PROTIP_12,
			Poof.TEXTS.GENERAL.PROTIP_13,
			Poof.TEXTS.GENERAL.PROTIP_14,
			Poof.TEXTS.GENERAL.PROTIP_15
		 };
			// Positions 0, 6, 8, 10, 11 and 12 are always usable, so Init's forward search finds a
			// usable tip however many features are locked.
			m_protipUsableFunctions = new TYPE_CB_PROTIP_USABLE[]
			 { 
				new TYPE_CB_PROTIP_USABLE(this.AlwaysUsableProtip),
				new TYPE_CB_PROTIP_USABLE(this.PoopUnlockedProtip),
				new TYPE_CB_PROTIP_USABLE(this.PoopUnlockedProtip),
				new TYPE_CB_PROTIP_USABLE(this.SlowmoUnlockedProtip),
				new TYPE_CB_PROTIP_USABLE(this.FastSpeedUnlockedProtip),
				new TYPE_CB_PROTIP_USABLE(this.RollingAttackUnlockedProtip),
				new TYPE_CB_PROTIP_USABLE(this.AlwaysUsableProtip),
				new TYPE_CB_PROTIP_USABLE(this.LightTurretsUnlockedProtip),
				new TYPE_CB_PROTIP_USABLE(this.AlwaysUsableProtip),
				new TYPE_CB_PROTIP_USABLE(this.BombUnlockedProtip),
				new TYPE_CB_PROTIP_USABLE(this.AlwaysUsableProtip),
				new TYPE_CB_PROTIP_USABLE(this.AlwaysUsableProtip),
				new TYPE_CB_PROTIP_USABLE(this.AlwaysUsableProtip),
				new TYPE_CB_PROTIP_USABLE(this.ArrowsUnlockedProtip),
				new TYPE_CB_PROTIP_USABLE(this.PoopUnlockedProtip),
			 };
		}
		//------------------------------------------------------------------
		public void Dispose()
		//------------------------------------------------------------------
		{
			if (m_sprProtipsFrame != null)
			{
				m_sprProtipsFrame.Dispose();
			}
			m_sprProtipsFrame = null;

			if (m_fntCurProtip != null)
			{
				m_fntCurProtip.Dispose();
			}
			m_fntCurProtip = null;


			m_protips = null;
		}
		//------------------------------------------------------------------
		public void LoadContent(CLASS_CONTENTMANAGER _content, SpriteBatch _spriteBatch)
		//------------------------------------------------------------------
		{
			m_sprProtipsFrame = new CLASS_SPR("GAME/HUD/IngameHud/cartouche_protips", _content, _spriteBatch);
			m_sprProtipsFrame.m_sprX = 640;
			m_sprProtipsFrame.m_sprY = 565;
			m_sprProtipsFrame.m_sprZ = 4;
			m_sprProtipsFrame.m_sprScaleX = m_sprProtipsFrame.m_sprScaleY = 0.8f;
			m_sprProtipsFrame.m_sprCameraOn = false;
			m_sprProtipsFrame.m_sprShaderGlobalOn = false;
			m_sprProtipsFrame.AddEffect(new CLASS_EFT_MOVE(m_sprProtipsFrame));

			m_fntCurProtip = new CLASS_FNT("FONTS/UI/UI_(Shark_Random_Funnyness_2)", _content, _spriteBatch);
			m_fntCurProtip.m_fntX = 640;
			m_fntCurProtip.m_fntY = 565;
			m_fntCurProtip.m_fntScaleX = m_fntCurProtip.m_fntScaleY = 0.53333336f;
			m_fntCurProtip.m_fntZ = 2;
			m_fntCurProtip.m_fntCameraOn = false;
			m_fntCurProtip.m_fntShaderGlobalOn = false;
			m_fntCurProtip.m_fntSymbolScaleFactor = 0.85f;
			// The text has its own move effect rather than following the frame. Init gives both
			// the same movement so they travel together.
			m_fntCurProtip.AddEffect(new CLASS_EFT_MOVE(m_fntCurProtip));
			m_fntCurProtip.Ark_FntSetEffectOmbre(3, 3, Microsoft.Xna.Framework.Color.Black);
			m_fntCurProtip.m_fntEftOmbreOn = true;
			// This is only the starting text; Init replaces it with the chosen tip.
			m_fntCurProtip.Ark_FntSetText(m_protips[2]);
		}
		//------------------------------------------------------------------
		public void Init()
		//------------------------------------------------------------------
		{
			// Random.Next(n) returns 0 to n-1, so any of the 15 tips can be drawn before the
			// unlock check.
			int index = CLASS_TOOLS.m_random.Next(m_protips.Length);
			if (index >= m_protips.Length)
				index = m_protips.Length - 1;

			// If the drawn tip is locked, the search walks forward with wrap-around and takes the
			// first usable entry. For example, drawing 13 with arrows locked tries 14; if poop is
			// also locked it wraps to 0, which is always usable.
			if (!m_protipUsableFunctions[index]())
			{
				for (int i = 1; i < m_protipUsableFunctions.Length; i++)
				{
					int nextIndex = index + i;
					if (nextIndex >= m_protips.Length)
						nextIndex -= m_protips.Length;
					if (m_protipUsableFunctions[nextIndex]())
					{
						index = nextIndex;
						break;
					}
				}
			}
			m_fntCurProtip.Ark_FntSetText(m_protips[index]);
			// Frame and text are both placed at y 765, which is 45 past the bottom of the 720-high
			// screen, overriding the y set in LoadContent. Each move effect is then given a y
			// offset of -190 (-720 + 530) and told to move in.
			m_sprProtipsFrame.m_sprY = m_fntCurProtip.m_fntY = 720 + 45;
			m_sprProtipsFrame.StartEffect(EFFECT_TYPE.MOVE);
			(m_sprProtipsFrame.GetEffect(EFFECT_TYPE.MOVE) as CLASS_EFT_MOVE).SetMovement(0.2f, 0, -720 + 530);
			(m_sprProtipsFrame.GetEffect(EFFECT_TYPE.MOVE) as CLASS_EFT_MOVE).MoveIn();
			m_fntCurProtip.StartEffect(EFFECT_TYPE.MOVE);
			(m_fntCurProtip.GetEffect(EFFECT_TYPE.MOVE) as CLASS_EFT_MOVE).SetMovement(0.2f, 0, -720 + 530);
			(m_fntCurProtip.GetEffect(EFFECT_TYPE.MOVE) as CLASS_EFT_MOVE).MoveIn();

		}
		//------------------------------------------------------------------
		public void Update(float _elapsed)
		//------------------------------------------------------------------
		{
			// Frame and text are processed separately, each advancing its own move effect.
			m_sprProtipsFrame.Ark_SprProcess(_elapsed);

			m_fntCurProtip.Ark_FntProcess(_elapsed);
		}
		//------------------------------------------------------------------
		bool AlwaysUsableProtip()
		//------------------------------------------------------------------
		{
			return true;
		}
		//------------------------------------------------------------------
		bool PoopUnlockedProtip()
		//------------------------------------------------------------------
		{
			// These checks are evaluated when Init runs, so a feature unlocked later makes its
			// tips eligible from the next Init onward.
			return GameMain.ProgressionUpgradesData.m_upgradePoo;
		}
		//------------------------------------------------------------------
		bool SlowmoUnlockedProtip()
		//------------------------------------------------------------------
		{
			return GameMain.ProgressionUpgradesData.m_upgradeSlowmo;
		}
		//------------------------------------------------------------------
		bool FastSpeedUnlockedProtip()
		//------------------------------------------------------------------
		{
			return GameMain.ProgressionUpgradesData.m_upgradeSpeed2;
		}
		//------------------------------------------------------------------
		bool RollingAttackUnlockedProtip()
		//------------------------------------------------------------------
		{
			return GameMain.ProgressionUpgradesData.m_upgradeRolling;
		}
		//------------------------------------------------------------------
		bool LightTurretsUnlockedProtip()
		//------------------------------------------------------------------
		{
			// Only element 0 of the lightning upgrade array is checked. The arrows check does the
			// same with m_upgradeArrow.
			return GameMain.ProgressionUpgradesData.m_upgradeLightning[0];
		}
		//------------------------------------------------------------------
		bool BombUnlockedProtip()
		//------------------------------------------------------------------
		{
			return GameMain.ProgressionUpgradesData.m_upgradeTnt;
		}
		//------------------------------------------------------------------
		bool ArrowsUnlockedProtip()
		//------------------------------------------------------------------
		{
			return GameMain.ProgressionUpgradesData.m_upgradeArrow[0];
		}
		//------------------------------------------------------------------
		public void Draw(float _elapsed)
		//------------------------------------------------------------------
		{
			m_sprProtipsFrame.Ark_SprDisplayToZSort();
			// The text is queued only once the frame's move effect has stopped. During the slide
			// only the frame is drawn, even though the text's own effect runs in step.
			if (!m_sprProtipsFrame.GetEffect(EFFECT_TYPE.MOVE).EffectOn)
			{
				m_fntCurProtip.Ark_FntDisplayToZSort();
			}
		}
	}
}
