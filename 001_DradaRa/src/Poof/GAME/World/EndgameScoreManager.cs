/*
 * Runs the end-of-game score popup as a small state machine. LoadContent builds the sprites and
 * fonts once; Init is then called with the final score for each game, and SetNewHiScore picks the
 * medal or the tomb token (it must be set before the frame's scale effect ends, because that is
 * when the token is chosen). Update is called every frame: it advances the effects, then steps
 * through INIT, SCALE_FRAME, SCALE_TOKEN, SOUND_RECORD, GET_RANK and finally SCALE_RANK, where it
 * polls input and returns true once replay is chosen. Draw shows more elements as the states
 * advance.
 */
using System;

using DradaRa;
using DradaRa.MENUS;
using DradaRa.PCONLY;
using GameLibrary;
using GameLibrary.LowLevel;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Poof.GAME.World
{
	public class EndgameScoreManager: IDisposable
	{
        /// <summary>
        /// The states are stored in m_state and switched on in both Update and Draw.
        /// </summary>
        private enum ENDGAME_SCORE_STATE
        {
            NONE,
            SCALE_FRAME,
            SCALE_TOMB,
            SCALE_TOKEN,
            SCALE_RANK,
            GET_RANK,
            INIT,
            SOUND_RECORD
        }

        /// <summary>
        /// The value 0 is NONE, so until Init runs, Update does nothing and Draw shows only the
        /// background and the zero-scaled frame.
        /// </summary>
        private ENDGAME_SCORE_STATE m_state = 0;

		private CLASS_SPR m_sprScoreFrame = null;
        private CLASS_SPR m_sprNewRecordToken = null;
        private CLASS_SPR m_sprTombToken = null;
        /// <summary>
        /// Points at either m_sprNewRecordToken or m_sprTombToken and owns neither; it is null
        /// until SCALE_FRAME ends, and Draw reads it only in later states.
        /// </summary>
        private CLASS_SPR m_sprCurToken = null;

        private CLASS_SPR m_sprBlackBg = null;

	    private CLASS_FNT m_fntLastGameScore = null;
        private CLASS_FNT m_fntWorldRank = null;
        private CLASS_FNT m_fntGoToLeaderboards = null;
        private CLASS_FNT m_fntReplay = null;

        /// <summary>
        /// These char buffers are allocated in LoadContent and passed to the text formatter, which
        /// avoids making a new string each game.
        /// </summary>
        private char[] m_charLastScore = null;

        private char[] m_charRank = null;

        private bool m_isNewRecord = false;

        private float m_timerGetScore = 0;
        private float m_timerSoundRecord = 0;

        /// <summary>
        /// Only zero is ever stored here; the shown rank comes straight from SteamWrapper in
        /// GET_RANK.
        /// </summary>
        private int m_endGameRank = 0;

	    public void Dispose()
	    {
            if (m_sprBlackBg != null) { m_sprBlackBg.Dispose(); }
		    m_sprBlackBg = null;

            if (m_sprScoreFrame != null) { m_sprScoreFrame.Dispose(); }
            m_sprScoreFrame = null;

            if (m_sprNewRecordToken != null) { m_sprNewRecordToken.Dispose(); }
            m_sprNewRecordToken = null;

            if (m_sprTombToken != null) { m_sprTombToken.Dispose(); }
            m_sprTombToken = null;

            if (m_fntLastGameScore != null) { m_fntLastGameScore.Dispose(); }
            m_fntLastGameScore = null;

            if (m_fntWorldRank != null) { m_fntWorldRank.Dispose(); }
            m_fntWorldRank = null;

            if (m_fntGoToLeaderboards != null) { m_fntGoToLeaderboards.Dispose(); }
            m_fntGoToLeaderboards = null;

            if (m_fntReplay != null) { m_fntReplay.Dispose(); }
            m_fntReplay = null;
		    
            m_charLastScore = null;

            m_charRank = null;

            // Only nulled, not disposed: it aliases one of the two tokens disposed above, so
            // disposing it would dispose that token a second time.
            m_sprCurToken = null;
	    }

		/// <summary>
		/// Must run before Init, Update or Draw, since they all dereference these objects without
		/// null checks.
		/// </summary>
		public void LoadContent(CLASS_CONTENTMANAGER _content, SpriteBatch _spriteBatch)
		{
            m_charLastScore = new char[15];
            m_charRank = new char[8];

			m_sprScoreFrame = new CLASS_SPR("GAME/HUD/IngameHud/EndgameScore/jauge_de_fin", _content, _spriteBatch);
			m_sprScoreFrame.m_sprX = PC_GFX_PARAMS.m_physGameWidth * 0.5f;
			m_sprScoreFrame.m_sprY = PC_GFX_PARAMS.m_physGameHeight * 0.5f;
			m_sprScoreFrame.m_sprZ = 4.0f;
			// The frame starts at scale 0, so nothing of it shows until the scale effect started
			// in INIT changes its scale.
			m_sprScoreFrame.m_sprScaleX = m_sprScoreFrame.m_sprScaleY = 0;
			m_sprScoreFrame.m_sprCameraOn = false;
			m_sprScoreFrame.m_sprShaderGlobalOn = false;
			m_sprScoreFrame.AddEffect(new CLASS_EFT_SCALE(m_sprScoreFrame));
            (m_sprScoreFrame.GetEffect(EFFECT_TYPE.SCALE) as CLASS_EFT_SCALE).SetScale(0.2f, 0.6666667f);

            m_sprNewRecordToken = new CLASS_SPR("GAME/HUD/IngameHud/EndgameScore/medaille", _content, _spriteBatch);
            // Both tokens share this position (235 px left and 27 px above centre) because only
            // one of them is ever drawn.
            m_sprNewRecordToken.m_sprX = PC_GFX_PARAMS.m_physGameWidth * 0.5f - 235;
            m_sprNewRecordToken.m_sprY = PC_GFX_PARAMS.m_physGameHeight * 0.5f - 27;
            m_sprNewRecordToken.m_sprZ = 4.0f;
            m_sprNewRecordToken.m_sprScaleX = m_sprNewRecordToken.m_sprScaleY = 3.0f;
            m_sprNewRecordToken.m_sprCameraOn = false;
            m_sprNewRecordToken.m_sprShaderGlobalOn = false;
            m_sprNewRecordToken.AddEffect(new CLASS_EFT_SCALE(m_sprNewRecordToken));
            (m_sprNewRecordToken.GetEffect(EFFECT_TYPE.SCALE) as CLASS_EFT_SCALE).SetScale(0.2f, 0.6666667f);

            m_sprTombToken = new CLASS_SPR("GAME/HUD/IngameHud/EndgameScore/tombe", _content, _spriteBatch);
            m_sprTombToken.m_sprX = PC_GFX_PARAMS.m_physGameWidth * 0.5f - 235;
            m_sprTombToken.m_sprY = PC_GFX_PARAMS.m_physGameHeight * 0.5f - 27;
            m_sprTombToken.m_sprZ = 4.0f;
            m_sprTombToken.m_sprScaleX = m_sprTombToken.m_sprScaleY = 3.0f;
            m_sprTombToken.m_sprCameraOn = false;
            m_sprTombToken.m_sprShaderGlobalOn = false;
            m_sprTombToken.AddEffect(new CLASS_EFT_SCALE(m_sprTombToken));
            (m_sprTombToken.GetEffect(EFFECT_TYPE.SCALE) as CLASS_EFT_SCALE).SetScale(0.2f, 0.6666667f);

            m_sprBlackBg = new CLASS_SPR("QuadNoir", _content, _spriteBatch);
            m_sprBlackBg.m_sprX = PC_GFX_PARAMS.m_physGameWidth * 0.5f;
            m_sprBlackBg.m_sprY = PC_GFX_PARAMS.m_physGameHeight * 0.5f;
            m_sprBlackBg.m_sprZ = 6.0f;
			// Color.White.R is the byte 255 passed as a float; the float constructor clamps it to
			// 1.0, so the quad is white tinted with alpha 0.75.
			m_sprBlackBg.m_sprRGBA = new Color((float)Color.White.R, (float)Color.White.G, (float)Color.White.B, 0.75f);
            // Stretches the quad texture to the physical screen: for example, a 1920-wide screen
            // and a 64-wide texture give a scale of 30.
            m_sprBlackBg.m_sprScaleX = PC_GFX_PARAMS.m_physGameWidth / m_sprBlackBg.m_texWidth;
            m_sprBlackBg.m_sprScaleY = PC_GFX_PARAMS.m_physGameHeight / m_sprBlackBg.m_texHeight;
            m_sprBlackBg.m_sprCameraOn = false;
            m_sprBlackBg.m_sprShaderGlobalOn = false;

            m_fntLastGameScore = new CLASS_FNT( "FONTS/UI/UI_(Shark_Random_Funnyness_2)_SCORE", _content, _spriteBatch );
		    // Right-aligned, so the score's digits end 220 px right of centre, whatever their
		    // count.
		    m_fntLastGameScore.m_fntX = PC_GFX_PARAMS.m_physGameWidth * 0.5f + 220;
		    m_fntLastGameScore.m_fntY = PC_GFX_PARAMS.m_physGameHeight * 0.5f - 27;
		    m_fntLastGameScore.m_fntScaleX = m_fntLastGameScore.m_fntScaleY = 1.15f;
		    m_fntLastGameScore.m_fntZ = 2.0f;
		    m_fntLastGameScore.m_fntCameraOn = false;
		    m_fntLastGameScore.m_fntShaderGlobalOn = false;
		    m_fntLastGameScore.Ark_FntSetEffectOmbre( 1, 2, Color.Black );
		    m_fntLastGameScore.m_fntEftOmbreOn = true;
		    m_fntLastGameScore.m_fntRGBA = Color.White;
		    m_fntLastGameScore.Ark_FntSetAlignmentHoriz( FNT_ALIGNMENT.H_RIGHT );

            m_fntWorldRank = new CLASS_FNT( "FONTS/UI/UI_(Shark_Random_Funnyness_2)", _content, _spriteBatch );
		    m_fntWorldRank.m_fntX = PC_GFX_PARAMS.m_physGameWidth * 0.5f + 215;
		    m_fntWorldRank.m_fntY = PC_GFX_PARAMS.m_physGameHeight * 0.5f + 23;
		    m_fntWorldRank.m_fntScaleX = m_fntWorldRank.m_fntScaleY = 0.6666667f;
		    m_fntWorldRank.m_fntZ = 2.0f;
		    m_fntWorldRank.m_fntCameraOn = false;
		    m_fntWorldRank.m_fntShaderGlobalOn = false;
		    m_fntWorldRank.m_fntRGBA = Color.Yellow;
		    m_fntWorldRank.Ark_FntSetAlignmentHoriz( FNT_ALIGNMENT.H_RIGHT );

            m_fntGoToLeaderboards = new CLASS_FNT("FONTS/UI/UI_(Shark_Random_Funnyness_2)", _content, _spriteBatch);
            m_fntGoToLeaderboards.m_fntX = PC_GFX_PARAMS.m_physGameWidth * 0.5f - 115;
            m_fntGoToLeaderboards.m_fntY = PC_GFX_PARAMS.m_physGameHeight * 0.5f + 110;
            m_fntGoToLeaderboards.m_fntScaleX = m_fntGoToLeaderboards.m_fntScaleY = 0.6666667f;
            m_fntGoToLeaderboards.m_fntZ = 2.0f;
            m_fntGoToLeaderboards.m_fntSymbolScaleFactor = 0.85f;
            m_fntGoToLeaderboards.m_fntCameraOn = false;
            m_fntGoToLeaderboards.m_fntShaderGlobalOn = false;
            m_fntGoToLeaderboards.m_fntRGBA = Color.White;
            m_fntGoToLeaderboards.Ark_FntSetAlignmentHoriz(FNT_ALIGNMENT.H_CENTER);

            m_fntGoToLeaderboards.Ark_FntSetText(Poof.TEXTS.GENERAL.ENDGAME_SCORE_GOTOLEADERBOARDS);

            m_fntReplay = new CLASS_FNT("FONTS/UI/UI_(Shark_Random_Funnyness_2)", _content, _spriteBatch);
            m_fntReplay.m_fntX = PC_GFX_PARAMS.m_physGameWidth * 0.5f - 115;
            m_fntReplay.m_fntY = PC_GFX_PARAMS.m_physGameHeight * 0.5f + 149;
            m_fntReplay.m_fntScaleX = m_fntReplay.m_fntScaleY = 0.6666667f;
            m_fntReplay.m_fntZ = 2.0f;
            m_fntReplay.m_fntSymbolScaleFactor = 0.85f;
            m_fntReplay.m_fntCameraOn = false;
            m_fntReplay.m_fntShaderGlobalOn = false;
            m_fntReplay.m_fntRGBA = Color.White;
            m_fntReplay.Ark_FntSetAlignmentHoriz(FNT_ALIGNMENT.H_CENTER);

            m_fntReplay.Ark_FntSetText(Poof.TEXTS.GENERAL.ENDGAME_SCORE_RETRY);
		}

        /// <summary>
        /// Can be called again for every new game after a single LoadContent, so it puts back the
        /// scales and timers left over from the last run before restarting at INIT.
        /// </summary>
        public void Init( ulong _score )
        {
            m_state = ENDGAME_SCORE_STATE.INIT;

            m_sprScoreFrame.m_sprScaleX = m_sprScoreFrame.m_sprScaleY = 0;
            (m_sprScoreFrame.GetEffect(EFFECT_TYPE.SCALE) as CLASS_EFT_SCALE).SetScale(0.2f, 0.6666667f);

            m_sprTombToken.m_sprScaleX = m_sprTombToken.m_sprScaleY = 3.0f;
            (m_sprTombToken.GetEffect(EFFECT_TYPE.SCALE) as CLASS_EFT_SCALE).SetScale(0.2f, 0.6666667f);

            m_sprNewRecordToken.m_sprScaleX = m_sprNewRecordToken.m_sprScaleY = 3.0f;
            (m_sprNewRecordToken.GetEffect(EFFECT_TYPE.SCALE) as CLASS_EFT_SCALE).SetScale(0.2f, 0.6666667f);

            m_timerGetScore = 3.0f;
            m_timerSoundRecord = 0.5f;

            // The returned array is stored back because the formatter receives the buffer and may
            // return it or a different one.
            m_charLastScore = CLASS_TOOLS.Ark_ToolsToCharArray( _score, m_charLastScore, 11, 0, IntToCharType.DEFAULT);
            
            m_fntLastGameScore.Ark_FntSetText( m_charLastScore );
        }

        /// <summary>
        /// Called only in SCALE_RANK. Returns true when replay is chosen; choosing leaderboards
        /// opens that menu and returns false, so the popup stays in SCALE_RANK.
        /// </summary>
        public bool GetInput()
        {
            bool _ok = false;

            // Hovering and clicking are checked only when the last used pad is -1; gamepad buttons
            // are checked below in every case.
            if (CLASS_GAMEPAD.GetLastUsedPad() == -1)
            {
                float _mouseX = CLASS_GAMEPAD.GetLogicalMouseX();
                float _mouseY = CLASS_GAMEPAD.GetLogicalMouseY();
                
                // A hit is a point inside the label's rectangle on both axes; any miss sets the
                // scale back to 0.6666667 so the hover growth to 0.75 undoes itself.
                if (CLASS_TOOLS.Ark_ToolsValueInRange(_mouseY, m_fntGoToLeaderboards.GetRectangle().Top, m_fntGoToLeaderboards.GetRectangle().Bottom))
                {
                    if (CLASS_TOOLS.Ark_ToolsValueInRange(_mouseX, m_fntGoToLeaderboards.GetRectangle().Left, m_fntGoToLeaderboards.GetRectangle().Right))
                    {
                        m_fntGoToLeaderboards.m_fntScaleX = m_fntGoToLeaderboards.m_fntScaleY = 0.75f;

                        if (CLASS_GAMEPAD.IsMouseLeftButtonPressed())
                        {
                            SFMAGame.s_singleton.MenuManager.GoToMenu(MENU_NAME.LEADERBOARDS, false);
                            // Returning here skips the replay check, so a single click can never
                            // both open leaderboards and request a replay.
                            return false;
                        }
                    }
                    else { m_fntGoToLeaderboards.m_fntScaleX = m_fntGoToLeaderboards.m_fntScaleY = 0.6666667f; }
                }
                else { m_fntGoToLeaderboards.m_fntScaleX = m_fntGoToLeaderboards.m_fntScaleY = 0.6666667f; }

                if (CLASS_TOOLS.Ark_ToolsValueInRange(_mouseY, m_fntReplay.GetRectangle().Top, m_fntReplay.GetRectangle().Bottom))
                {
                    if (CLASS_TOOLS.Ark_ToolsValueInRange(_mouseX, m_fntReplay.GetRectangle().Left, m_fntReplay.GetRectangle().Right))
                    {
                        m_fntReplay.m_fntScaleX = m_fntReplay.m_fntScaleY = 0.75f;

                        // Only records the click; the return happens below, so a gamepad press on
                        // button 55 in the same frame still takes precedence.
                        _ok = CLASS_GAMEPAD.IsMouseLeftButtonPressed();
                    }
                    else { m_fntReplay.m_fntScaleX = m_fntReplay.m_fntScaleY = 0.6666667f; }
                }
                else { m_fntReplay.m_fntScaleX = m_fntReplay.m_fntScaleY = 0.6666667f; }
            }

            // Bit 0 of the button entry is tested; if button 55 and replay are both pressed,
            // leaderboards wins and the method returns false.
            if (((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[55] & 1) != 0)
            {
                SFMAGame.s_singleton.MenuManager.GoToMenu(MENU_NAME.LEADERBOARDS, false);
            }
            else if (_ok || (((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[59] & 1) != 0))
            {
                return true;
            }

            return false;
        }

        public void SetNewHiScore( bool _isHiScore )
        {
 	        m_isNewRecord = _isHiScore;
        }

        public void UpdateSprites(float _elapsed)
        {
            m_sprScoreFrame.Ark_SprProcess(_elapsed);

            m_sprTombToken.Ark_SprProcess(_elapsed);

            m_sprNewRecordToken.Ark_SprProcess(_elapsed);

            m_fntWorldRank.Ark_FntProcess(_elapsed);
        }

		/// <summary>
		/// Returns true only from SCALE_RANK, when GetInput reports a replay choice; every other
		/// state returns false.
		/// </summary>
		public bool Update(float _elapsed)
        {
            bool _ok = false;

            // Effects are processed before the state checks so that an effect ending this frame is
            // seen at once by the EffectOn tests below.
            UpdateSprites(_elapsed);

            switch (m_state)
            {
                // Lasts exactly one frame: it plays the arrival sound and starts the frame's scale
                // effect, then moves on.
                case ENDGAME_SCORE_STATE.INIT:
                    SFMAGame.AudioBank.PlaySound("POP_UPS_ARRIVEE", null);
                    m_sprScoreFrame.StartEffect(EFFECT_TYPE.SCALE);
                    m_state = ENDGAME_SCORE_STATE.SCALE_FRAME;
                    break;

                case ENDGAME_SCORE_STATE.SCALE_FRAME:
                    if (!m_sprScoreFrame.GetEffect(EFFECT_TYPE.SCALE).EffectOn)
                    {
                        // m_isNewRecord is read here, so SetNewHiScore has to be called before the
                        // frame's effect ends.
                        if (m_isNewRecord)
                        {
                            m_sprCurToken = m_sprNewRecordToken;
                        }
                        else
                        {
                            m_sprCurToken = m_sprTombToken;
                        }

                        m_sprCurToken.GetEffect(EFFECT_TYPE.SCALE).Start();

                        m_state = ENDGAME_SCORE_STATE.SCALE_TOKEN;
                    }
                    break;

                case ENDGAME_SCORE_STATE.SCALE_TOKEN:
                    if (!m_sprCurToken.GetEffect(EFFECT_TYPE.SCALE).EffectOn)
                    {
                        m_state = ENDGAME_SCORE_STATE.SOUND_RECORD;
                    }
                    break;

                // Waits m_timerSoundRecord (0.5 s from Init) after the token settles; the record
                // sound plays only for a new record, but the wait happens either way.
                case ENDGAME_SCORE_STATE.SOUND_RECORD:
                    m_timerSoundRecord -= _elapsed;

                    if (m_timerSoundRecord <= 0)
                    {
                        if (m_isNewRecord)
                        {
                            SFMAGame.AudioBank.PlaySound("NEW_COSMETIC_UNLOCKED", null);
                        }
                        m_state = ENDGAME_SCORE_STATE.GET_RANK;
                    }
                    break;

                case ENDGAME_SCORE_STATE.GET_RANK:
                    m_timerGetScore -= _elapsed;

                    // Stays in GET_RANK for as many frames as the score upload takes, so the rank
                    // text is built only once the upload has finished.
                    if( !SteamWrapper.ArkIsUploadingScore( ) )
                    {            
                           // The returned ranking is shown plus one: a returned 4 is shown as rank
                           // 5, formatted in the RANK style.
                           m_charRank = CLASS_TOOLS.Ark_ToolsToCharArray( SteamWrapper.ArkGetPlayerNewRanking( ) + 1, m_charRank, 0, 0, IntToCharType.RANK );
                           m_fntWorldRank.Ark_FntSetText( m_charRank );
                                       
                        m_state = ENDGAME_SCORE_STATE.SCALE_RANK;                                          
                    }

                    break;

                case ENDGAME_SCORE_STATE.SCALE_RANK:
                    _ok = GetInput();
                    break;
            }

            return _ok;
        }

        public void Draw(float _elapsed)
        {            
            // Each state draws what has appeared so far: the score and token from SCALE_TOKEN
            // onward, and the rank and both buttons from SCALE_RANK onward.
            switch (m_state)
            {
                case ENDGAME_SCORE_STATE.SCALE_RANK:
                    m_fntGoToLeaderboards.Ark_FntDisplayToZSort();
                    m_fntReplay.Ark_FntDisplayToZSort();
                    m_fntWorldRank.Ark_FntDisplayToZSort();
                    m_fntLastGameScore.Ark_FntDisplayToZSort();
                    m_sprCurToken.Ark_SprDisplayToZSort();
                    break;

                case ENDGAME_SCORE_STATE.GET_RANK:
                case ENDGAME_SCORE_STATE.SOUND_RECORD:
                case ENDGAME_SCORE_STATE.SCALE_TOKEN:
                    m_fntLastGameScore.Ark_FntDisplayToZSort();
                    m_sprCurToken.Ark_SprDisplayToZSort();
                    break;

                default:
                    break;
            }

            // Drawn in every state, NONE included.
            m_sprBlackBg.Ark_SprDisplayToZSort();

            m_sprScoreFrame.Ark_SprDisplayToZSort();
        }

	}
}
