/*
 * Builds and runs the in-game heads-up display. It loads sprites and text objects once and files
 * each one into a list for a WORLD_STATE. After that it updates and draws only the list of the
 * current state. LoadContent must run before Update, because UpdateSprites writes to the speed
 * sprite on every frame, and ChangeState picks which list is live. Most elements are wrapped with
 * a GRAPH_GROUP_HUD_CONDITION and a value, so one screen spot can hold several candidates. Some
 * graphics sit in two state lists, so one instance is shared and keeps its state across a switch
 * between those states.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using GameLibrary.LowLevel;
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;

namespace DradaRa.GAME.WORLD
{
    public class WorldHud : IDisposable
    {
        #region ATTRIBUTES

        //STATE
        private WORLD_STATE m_state;

        //TEXTS
        private CLASS_FNT_BICOLOR_SCORE m_fntBicolorScore;
        /// <summary>
        /// Filled by LoadTexts and written to only through SetHighScore. Its two parts are
        /// registered like the current-score text, but its two colours are the same.
        /// </summary>
        private CLASS_FNT_BICOLOR_SCORE m_fntBicolorHiScore;

        //SPRITES
        private CLASS_SPR m_sprSpeed;

        //GRAPH GROUPS PER STATE
        private List<GraphGroupHudElement>[] m_listGphInHud;

        #endregion

        #region BUILT-IN FUNCTIONS

        public WorldHud()
        {
            // The array has one slot per WORLD_STATE member. Indexing by (int)state therefore only
            // works while every enum value lies in 0..count-1; a gap or an explicit larger value
            // would index past the end.
            m_listGphInHud = new List<GraphGroupHudElement>[(int)Enum.GetValues(typeof(WORLD_STATE)).Length];

            // Every slot gets an empty list up front, so states that never receive elements still
            // iterate safely in Update and Draw.
            for (int i = 0; i < m_listGphInHud.Length; ++i)
            {
                m_listGphInHud[i] = new List<GraphGroupHudElement>();
            }
        }

        public void Dispose()
        {
            // Disposes every wrapper in every state list and then empties the list. A second
            // Dispose call finds empty lists and does nothing more. Dispose before LoadContent is
            // also harmless because the lists start empty.
            for (int i = 0; i < m_listGphInHud.Length; ++i)
            {
                for (int j = 0; j < m_listGphInHud[i].Count; ++j)
                {
                    m_listGphInHud[i][j].Dispose();
                    m_listGphInHud[i][j] = null;
                }
                m_listGphInHud[i].Clear();
            }

            // After this, Update would throw, because UpdateSprites writes straight to m_sprSpeed.
            m_sprSpeed = null;
        }

        #endregion

        #region CONTENT LOADING

        /// <summary>
        /// Texts load before sprites, so in the INGAME and END_SCORE lists the score texts come
        /// before the score card and the other sprites. Update and Draw visit entries in that list
        /// order.
        /// </summary>
        public void LoadContent(ContentManager _content, SpriteBatch _spriteBatch)
        {
            LoadTexts(_content, _spriteBatch);
            LoadSprites(_content, _spriteBatch);
        }

        /// <summary>
        /// Creates every HUD sprite with fixed screen coordinates and a Z value. The camera and
        /// global-shader flags are turned off on each one. Each sprite is then registered in one or
        /// two state lists, with a condition and value where the element is meant to show
        /// selectively.
        /// </summary>
        private void LoadSprites(ContentManager _content, SpriteBatch _spriteBatch)
        {
            #region SPEED HUD

            m_sprSpeed = new CLASS_SPR("GAME/HUD/IngameHud/Speed", _content, _spriteBatch);
            m_sprSpeed.m_sprX = 1200f;
            m_sprSpeed.m_sprY = 80f;
            m_sprSpeed.m_sprZ = 100f;
            m_sprSpeed.m_sprCameraOn = false;
            m_sprSpeed.m_sprShaderGlobalOn = false;
            // Autoplay is reset because the frame of this sprite is chosen by UpdateSprites from
            // SFMAGame.SpeedFactorIndex rather than by animation.
            m_sprSpeed.Ark_SprResetFlg(FLG_GPH.AUTOPLAY);
            this.m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(m_sprSpeed));

            #endregion

            // The score card is wrapped twice, once for INGAME and once for END_SCORE. Both
            // wrappers share this one sprite, so its position and state carry over when the HUD
            // switches between those two states.
            CLASS_SPR l_sprScoreCard = new CLASS_SPR("GAME/HUD/IngameHud/Score_cartouche", _content, _spriteBatch);
            l_sprScoreCard.m_sprX = 190f;
            l_sprScoreCard.m_sprY = 50f;
            l_sprScoreCard.m_sprZ = 100f;
            l_sprScoreCard.m_sprCameraOn = false;
            l_sprScoreCard.m_sprShaderGlobalOn = false;
            l_sprScoreCard.Ark_SprResetFlg(FLG_GPH.AUTOPLAY);
            this.m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_sprScoreCard));
            this.m_listGphInHud[(int)WORLD_STATE.END_SCORE].Add(new GraphGroupHudElement(l_sprScoreCard));

            #region HEART HUD

            // The hearts start at x 970 and are spaced by 60% of a frame width, so neighbours
            // overlap. For a 50-pixel frame, i = 0..4 gives x = 970, 1000, 1030, 1060, 1090.
            float DEC_HUD_HEART = 970f;
            CLASS_SPR[] l_sprHearts = new CLASS_SPR[5];
            for (int i = 0; i < 5; ++i)
            {
                // Each heart is a separate CLASS_SPR loaded from the same asset, so each one
                // carries its own alpha effect and frame state.
                l_sprHearts[i] = new CLASS_SPR("GAME/HUD/IngameHud/unchain_my_heart", _content, _spriteBatch);
                l_sprHearts[i].m_sprX = DEC_HUD_HEART + i * l_sprHearts[i].m_sprFrmWidth * 0.6f;
                l_sprHearts[i].m_sprY = 32f;
                l_sprHearts[i].m_sprZ = 100f;
                l_sprHearts[i].m_sprCameraOn = false;
                l_sprHearts[i].m_sprShaderGlobalOn = false;
                l_sprHearts[i].Ark_SprResetFlg(FLG_GPH.AUTOPLAY);
                // The alpha effect is attached and given the arguments (0, 255, 0.5). It is not
                // started in this method, unlike the rotation of the mission rays further down.
                l_sprHearts[i].AddEffect(new CLASS_EFT_ALPHA(l_sprHearts[i]));
                ((CLASS_EFT_ALPHA)l_sprHearts[i].GetEffect(EFFECT_TYPE.ALPHA)).Ark_EftSet(0, 255, 0.5f);
                // Tagged LIFE with values 1 through 5, one per heart, in left-to-right order.
                this.m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_sprHearts[i], GRAPH_GROUP_HUD_CONDITION.LIFE, i + 1));
            }

            #endregion

            #region COMET HUD

            // The bonus icons below all share the spot (1186, 636) and a 2/3 scale, except the
            // ghost icon. Each carries a distinct BONUS value (-1, 0, 1, 2, 3, 4, 5, 6, 9), so the
            // condition on each wrapper is what separates them.
            CLASS_SPR l_sprCometHud = new CLASS_SPR("GAME/HUD/IngameHud/Bonus/hud_bombe", _content, _spriteBatch);
            l_sprCometHud.m_sprX = 1186f;
            l_sprCometHud.m_sprY = 636f;
            l_sprCometHud.m_sprZ = 100f;
            l_sprCometHud.m_sprScaleX = l_sprCometHud.m_sprScaleY = 0.6666667f;
            l_sprCometHud.m_sprCameraOn = false;
            l_sprCometHud.m_sprShaderGlobalOn = false;
            // A scale effect is attached to each bonus icon but not configured or started here.
            l_sprCometHud.AddEffect(new CLASS_EFT_SCALE(l_sprCometHud));
            this.m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_sprCometHud, GRAPH_GROUP_HUD_CONDITION.BONUS, 0));

            #endregion

            #region GHOST HUD

            // Placed at x 1245, which lines up with the text added in LoadTexts under the
            // POO_BUTTON condition.
            CLASS_SPR l_sprGhostHud = new CLASS_SPR("GAME/HUD/IngameHud/Bonus/hud_popo_locked", _content, _spriteBatch);
            l_sprGhostHud.m_sprX = 1245f;
            l_sprGhostHud.m_sprY = 650f;
            l_sprGhostHud.m_sprZ = 100f;
            l_sprGhostHud.m_sprScaleX = l_sprGhostHud.m_sprScaleY = 0.6666667f;
            l_sprGhostHud.m_sprCameraOn = false;
            l_sprGhostHud.m_sprShaderGlobalOn = false;
            l_sprGhostHud.AddEffect(new CLASS_EFT_SCALE(l_sprGhostHud));
            this.m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_sprGhostHud, GRAPH_GROUP_HUD_CONDITION.BONUS, -1));

            #endregion

            #region FREEZE TIME HUD

            // Same position, scale and effect setup as the comet icon; only the asset and the
            // BONUS value (2) differ.
            CLASS_SPR l_sprFtHud = new CLASS_SPR("GAME/HUD/IngameHud/Bonus/hud_feu", _content, _spriteBatch);
            l_sprFtHud.m_sprX = 1186f;
            l_sprFtHud.m_sprY = 636f;
            l_sprFtHud.m_sprZ = 100f;
            l_sprFtHud.m_sprScaleX = l_sprFtHud.m_sprScaleY = 0.6666667f;
            l_sprFtHud.m_sprCameraOn = false;
            l_sprFtHud.m_sprShaderGlobalOn = false;
            l_sprFtHud.AddEffect(new CLASS_EFT_SCALE(l_sprFtHud));
            this.m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_sprFtHud, GRAPH_GROUP_HUD_CONDITION.BONUS, 2));

            #endregion

            #region FREEZE HUD

            // Follows the shared bonus-icon setup with BONUS value 3.
            CLASS_SPR l_sprFreezeHud = new CLASS_SPR("GAME/HUD/IngameHud/Bonus/hud_glace", _content, _spriteBatch);
            l_sprFreezeHud.m_sprX = 1186f;
            l_sprFreezeHud.m_sprY = 636f;
            l_sprFreezeHud.m_sprZ = 100f;
            l_sprFreezeHud.m_sprScaleX = l_sprFreezeHud.m_sprScaleY = 0.6666667f;
            l_sprFreezeHud.m_sprCameraOn = false;
            l_sprFreezeHud.m_sprShaderGlobalOn = false;
            l_sprFreezeHud.AddEffect(new CLASS_EFT_SCALE(l_sprFreezeHud));
            this.m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_sprFreezeHud, GRAPH_GROUP_HUD_CONDITION.BONUS, 3));

            #endregion

            #region LIFE HUD

            // Follows the shared bonus-icon setup with BONUS value 1.
            CLASS_SPR l_sprLifeHud = new CLASS_SPR("GAME/HUD/IngameHud/Bonus/hud_life", _content, _spriteBatch);
            l_sprLifeHud.m_sprX = 1186f;
            l_sprLifeHud.m_sprY = 636f;
            l_sprLifeHud.m_sprZ = 100f;
            l_sprLifeHud.m_sprScaleX = l_sprLifeHud.m_sprScaleY = 0.6666667f;
            l_sprLifeHud.m_sprCameraOn = false;
            l_sprLifeHud.m_sprShaderGlobalOn = false;
            l_sprLifeHud.AddEffect(new CLASS_EFT_SCALE(l_sprLifeHud));
            this.m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_sprLifeHud, GRAPH_GROUP_HUD_CONDITION.BONUS, 1));

            #endregion

            #region HAMMER HUD

            // Follows the shared bonus-icon setup with BONUS value 4.
            CLASS_SPR l_sprHammerHud = new CLASS_SPR("GAME/HUD/IngameHud/Bonus/hud_marteau_bleu", _content, _spriteBatch);
            l_sprHammerHud.m_sprX = 1186f;
            l_sprHammerHud.m_sprY = 636f;
            l_sprHammerHud.m_sprZ = 100f;
            l_sprHammerHud.m_sprScaleX = l_sprHammerHud.m_sprScaleY = 0.6666667f;
            l_sprHammerHud.m_sprCameraOn = false;
            l_sprHammerHud.m_sprShaderGlobalOn = false;
            l_sprHammerHud.AddEffect(new CLASS_EFT_SCALE(l_sprHammerHud));
            this.m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_sprHammerHud, GRAPH_GROUP_HUD_CONDITION.BONUS, 4));

            #endregion

            #region BIG HAMMER HUD

            // Follows the shared bonus-icon setup with BONUS value 5.
            CLASS_SPR l_sprBigHammerHud = new CLASS_SPR("GAME/HUD/IngameHud/Bonus/hud_marteau_rouge", _content, _spriteBatch);
            l_sprBigHammerHud.m_sprX = 1186f;
            l_sprBigHammerHud.m_sprY = 636f;
            l_sprBigHammerHud.m_sprZ = 100f;
            l_sprBigHammerHud.m_sprScaleX = l_sprBigHammerHud.m_sprScaleY = 0.6666667f;
            l_sprBigHammerHud.m_sprCameraOn = false;
            l_sprBigHammerHud.m_sprShaderGlobalOn = false;
            l_sprBigHammerHud.AddEffect(new CLASS_EFT_SCALE(l_sprBigHammerHud));
            this.m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_sprBigHammerHud, GRAPH_GROUP_HUD_CONDITION.BONUS, 5));

            #endregion

            #region SAWBLADE HUD

            // Follows the shared bonus-icon setup with BONUS value 6.
            CLASS_SPR l_sprSawBladeHud = new CLASS_SPR("GAME/HUD/IngameHud/Bonus/hud_scies", _content, _spriteBatch);
            l_sprSawBladeHud.m_sprX = 1186f;
            l_sprSawBladeHud.m_sprY = 636f;
            l_sprSawBladeHud.m_sprZ = 100f;
            l_sprSawBladeHud.m_sprScaleX = l_sprSawBladeHud.m_sprScaleY = 0.6666667f;
            l_sprSawBladeHud.m_sprCameraOn = false;
            l_sprSawBladeHud.m_sprShaderGlobalOn = false;
            l_sprSawBladeHud.AddEffect(new CLASS_EFT_SCALE(l_sprSawBladeHud));
            this.m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_sprSawBladeHud, GRAPH_GROUP_HUD_CONDITION.BONUS, 6));

            #endregion

            #region NO BONUS HUD

            // Follows the shared bonus-icon setup with BONUS value 9, which is separate from the
            // values 0 to 6 and -1 used by the other icons.
            CLASS_SPR l_sprNoBonus = new CLASS_SPR("GAME/HUD/IngameHud/Bonus/hud_nobonus", _content, _spriteBatch);
            l_sprNoBonus.m_sprX = 1186f;
            l_sprNoBonus.m_sprY = 636f;
            l_sprNoBonus.m_sprZ = 100f;
            l_sprNoBonus.m_sprScaleX = l_sprNoBonus.m_sprScaleY = 0.6666667f;
            l_sprNoBonus.m_sprCameraOn = false;
            l_sprNoBonus.m_sprShaderGlobalOn = false;
            l_sprNoBonus.AddEffect(new CLASS_EFT_SCALE(l_sprNoBonus));
            this.m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_sprNoBonus, GRAPH_GROUP_HUD_CONDITION.BONUS, 9));

            #endregion

            #region SLOWMO HUD

            // The full and empty slow-mo gauges sit on the same spot (640, 666, since 723 - 57 =
            // 666) and leave Z unset. They are told apart by SLOWMO value 1 for the full gauge and
            // -1 for the empty one.
            CLASS_SPR l_sprSlowMoFull = new CLASS_SPR("GAME/HUD/IngameHud/jauge_slow_mo_pleine", _content, _spriteBatch);
            l_sprSlowMoFull.m_sprX = 640f;
            l_sprSlowMoFull.m_sprY = 723f - 57f;
            l_sprSlowMoFull.m_sprCameraOn = false;
            l_sprSlowMoFull.m_sprShaderGlobalOn = false;
            // Only the full gauge gets a scissor, cut right to left between 84 and 415 across the
            // whole texture height. Ark_SprAdjustEffectScissor is then called with 1 straight
            // away.
            l_sprSlowMoFull.Ark_SprSetEffectScissor(SCISSOR_TYPE.RIGHT_TO_LEFT, 84, 415, 0, (int)l_sprSlowMoFull.m_texHeight);
            l_sprSlowMoFull.Ark_SprAdjustEffectScissor(1f);
            this.m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_sprSlowMoFull, GRAPH_GROUP_HUD_CONDITION.SLOWMO, 1));

            CLASS_SPR l_sprSlowMoEmpty = new CLASS_SPR("GAME/HUD/IngameHud/jauge_slow_mo_vide", _content, _spriteBatch);
            l_sprSlowMoEmpty.m_sprX = 640f;
            l_sprSlowMoEmpty.m_sprY = 723f - 57f;
            l_sprSlowMoEmpty.m_sprCameraOn = false;
            l_sprSlowMoEmpty.m_sprShaderGlobalOn = false;
            this.m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_sprSlowMoEmpty, GRAPH_GROUP_HUD_CONDITION.SLOWMO, -1));

            #endregion

            #region COMBO HUD

            // The combo gauge has three layers at Z 100, 102 and 98: full gauge, empty gauge and
            // combo font. They are tagged COMBO with values 1, -1 and 0.
            CLASS_SPR l_sprComboFull = new CLASS_SPR("GAME/HUD/IngameHud/FullComboGauge", _content, _spriteBatch);
            l_sprComboFull.m_sprX = 35f;
            l_sprComboFull.m_sprY = 645f;
            l_sprComboFull.m_sprZ = 100f;
            l_sprComboFull.m_sprCameraOn = false;
            l_sprComboFull.m_sprShaderGlobalOn = false;
            ((CLASS_GPH)l_sprComboFull).AddEffect(new CLASS_EFT_FADE(l_sprComboFull));
            // The tint is rebuilt with alpha 0 just after the fade effect is attached. The same
            // step is repeated for the other two combo layers.
            l_sprComboFull.m_sprRGBA = new Color(
                (float)l_sprComboFull.m_sprRGBA.R,
                (float)l_sprComboFull.m_sprRGBA.G,
                (float)l_sprComboFull.m_sprRGBA.B,
                0f);
            // The cut runs left to right across the full texture width, with 35 and 153 (35 + 118)
            // as its last two arguments.
            l_sprComboFull.Ark_SprSetEffectScissor(SCISSOR_TYPE.LEFT_TO_RIGHT, 0, (int)l_sprComboFull.m_texWidth, 35, 35 + 118);
            l_sprComboFull.Ark_SprAdjustEffectScissor(1f);
            this.m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_sprComboFull,
                GRAPH_GROUP_HUD_CONDITION.COMBO, 1));

            // Same spot as the full gauge, but at Z 102 and with no scissor.
            CLASS_SPR l_sprComboEmpty = new CLASS_SPR("GAME/HUD/IngameHud/EmptyComboGauge", _content, _spriteBatch);
            l_sprComboEmpty.m_sprX = 35f;
            l_sprComboEmpty.m_sprY = 645f;
            l_sprComboEmpty.m_sprZ = 102f;
            l_sprComboEmpty.m_sprCameraOn = false;
            l_sprComboEmpty.m_sprShaderGlobalOn = false;
            ((CLASS_GPH)l_sprComboEmpty).AddEffect(new CLASS_EFT_FADE(l_sprComboEmpty));
            l_sprComboEmpty.m_sprRGBA = new Color(
                (float)l_sprComboEmpty.m_sprRGBA.R,
                (float)l_sprComboEmpty.m_sprRGBA.G,
                (float)l_sprComboEmpty.m_sprRGBA.B,
                0f);
            this.m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_sprComboEmpty,
                GRAPH_GROUP_HUD_CONDITION.COMBO, -1));

            // Offset from the gauges by (+55, +35); the y is written as 725 - 45 = 680.
            CLASS_SPR l_sprComboFontFull = new CLASS_SPR("GAME/HUD/IngameHud/font_combos", _content, _spriteBatch);
            l_sprComboFontFull.m_sprX = 35f + 55f;
            l_sprComboFontFull.m_sprY = 725f - 45f;
            l_sprComboFontFull.m_sprZ = 98f;
            l_sprComboFontFull.m_sprCameraOn = false;
            l_sprComboFontFull.m_sprShaderGlobalOn = false;
            ((CLASS_GPH)l_sprComboFontFull).AddEffect(new CLASS_EFT_FADE(l_sprComboFontFull));
            l_sprComboFontFull.m_sprRGBA = new Color(
                (float)l_sprComboFontFull.m_sprRGBA.R,
                (float)l_sprComboFontFull.m_sprRGBA.G,
                (float)l_sprComboFontFull.m_sprRGBA.B,
                0f);
            this.m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_sprComboFontFull,
                GRAPH_GROUP_HUD_CONDITION.COMBO, 0));

            #endregion

            #region PROMPT HUD

            // Placed at y 900, the same y as the prompt text in LoadTexts. Both use the PROMPT
            // condition with value 0.
            CLASS_SPR l_sprPromptBg = new CLASS_SPR("GAME/HUD/IngameHud/prompt_missions", _content, _spriteBatch);
            l_sprPromptBg.m_sprX = 640f;
            l_sprPromptBg.m_sprY = 900f;
            l_sprPromptBg.m_sprZ = 4f;
            l_sprPromptBg.m_sprScaleX = l_sprPromptBg.m_sprScaleY = 0.6666667f;
            l_sprPromptBg.m_sprCameraOn = false;
            l_sprPromptBg.m_sprShaderGlobalOn = false;
            this.m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_sprPromptBg,
                GRAPH_GROUP_HUD_CONDITION.PROMPT, 0));

            #endregion

            #region MISSION HUD

            // The mission background, the three tick sprites and the mission text all share the
            // origin (110, 670), apart from the text. The background sits at Z 102, while the
            // ticks sit at Z 100.
            CLASS_SPR l_sprMissionBg = new CLASS_SPR("GAME/HUD/IngameHud/Ingame_missions/cartouche_missions", _content, _spriteBatch);
            l_sprMissionBg.m_sprX = 110f;
            l_sprMissionBg.m_sprY = 670f;
            l_sprMissionBg.m_sprZ = 102f;
            l_sprMissionBg.m_sprCameraOn = false;
            l_sprMissionBg.m_sprShaderGlobalOn = false;
            this.m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_sprMissionBg,
                GRAPH_GROUP_HUD_CONDITION.MISSION_BG, 0));

            // The three tick sprites overlap exactly and are told apart only by MISSION_TICK
            // values 0, 1 and 2.
            CLASS_SPR l_sprMissionTickIdle = new CLASS_SPR("GAME/HUD/IngameHud/Ingame_missions/tick_01", _content, _spriteBatch);
            l_sprMissionTickIdle.m_sprX = 110f;
            l_sprMissionTickIdle.m_sprY = 670f;
            l_sprMissionTickIdle.m_sprZ = 100f;
            l_sprMissionTickIdle.m_sprCameraOn = false;
            l_sprMissionTickIdle.m_sprShaderGlobalOn = false;
            this.m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_sprMissionTickIdle,
                GRAPH_GROUP_HUD_CONDITION.MISSION_TICK, 0));

            CLASS_SPR l_sprMissionTickUnfinished = new CLASS_SPR("GAME/HUD/IngameHud/Ingame_missions/tick_02", _content, _spriteBatch);
            l_sprMissionTickUnfinished.m_sprX = 110f;
            l_sprMissionTickUnfinished.m_sprY = 670f;
            l_sprMissionTickUnfinished.m_sprZ = 100f;
            l_sprMissionTickUnfinished.m_sprCameraOn = false;
            l_sprMissionTickUnfinished.m_sprShaderGlobalOn = false;
            this.m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_sprMissionTickUnfinished,
                GRAPH_GROUP_HUD_CONDITION.MISSION_TICK, 1));

            CLASS_SPR l_sprMissionTickFinished = new CLASS_SPR("GAME/HUD/IngameHud/Ingame_missions/tick_03", _content, _spriteBatch);
            l_sprMissionTickFinished.m_sprX = 110f;
            l_sprMissionTickFinished.m_sprY = 670f;
            l_sprMissionTickFinished.m_sprZ = 100f;
            l_sprMissionTickFinished.m_sprCameraOn = false;
            l_sprMissionTickFinished.m_sprShaderGlobalOn = false;
            this.m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_sprMissionTickFinished,
                GRAPH_GROUP_HUD_CONDITION.MISSION_TICK, 2));
            #endregion
            #region MISSIONS COMPLETE
            // Starts at scale 0. The scale effect is configured with (0.5, 2/3) but not started in
            // this method.
            CLASS_SPR l_sprMissionComplete = new CLASS_SPR("GAME/HUD/IngameHud/missions_complete", _content, _spriteBatch);
            l_sprMissionComplete.m_sprX = 640f;
            l_sprMissionComplete.m_sprY = 360f;
            l_sprMissionComplete.m_sprZ = 4f;
            l_sprMissionComplete.m_sprScaleX = l_sprMissionComplete.m_sprScaleY = 0f;
            l_sprMissionComplete.m_sprCameraOn = false;
            l_sprMissionComplete.m_sprShaderGlobalOn = false;
            l_sprMissionComplete.AddEffect(new CLASS_EFT_SCALE(l_sprMissionComplete));
            ((CLASS_EFT_SCALE)l_sprMissionComplete.GetEffect(EFFECT_TYPE.SCALE)).SetScale(0.5f, 0.6666667f);
            this.m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_sprMissionComplete,
                GRAPH_GROUP_HUD_CONDITION.MISSION_COMPLETE, 0));
            // The banner is also in the MISSIONS_COMPLETE list, so it stays visible after the round ends;
            // the same instance keeps its scale and effects across the switch.
            this.m_listGphInHud[(int)WORLD_STATE.MISSIONS_COMPLETE].Add(new GraphGroupHudElement(l_sprMissionComplete,
                GRAPH_GROUP_HUD_CONDITION.MISSION_COMPLETE, 0));

            // The rays start at scale 0, like the banner. Their scale effect is configured with
            // (0.5, 3) and left unstarted.
            CLASS_SPR l_sprMissionCompleteRay = new CLASS_SPR("GAME/HUD/IngameHud/rayons_missions", _content, _spriteBatch);
            l_sprMissionCompleteRay.m_sprX = 640f;
            l_sprMissionCompleteRay.m_sprY = 360f;
            l_sprMissionCompleteRay.m_sprZ = 4f;
            l_sprMissionCompleteRay.m_sprScaleX = l_sprMissionCompleteRay.m_sprScaleY = 0f;
            l_sprMissionCompleteRay.m_sprCameraOn = false;
            l_sprMissionCompleteRay.m_sprShaderGlobalOn = false;
            l_sprMissionCompleteRay.AddEffect(new CLASS_EFT_SCALE(l_sprMissionCompleteRay));
            ((CLASS_EFT_SCALE)l_sprMissionCompleteRay.GetEffect(EFFECT_TYPE.SCALE)).SetScale(0.5f, 3f);
            l_sprMissionCompleteRay.AddEffect(new CLASS_EFT_ROTATION(l_sprMissionCompleteRay));
            ((CLASS_EFT_ROTATION)l_sprMissionCompleteRay.GetEffect(EFFECT_TYPE.ROTATION)).SetRotation(150f);
            // Rotation is started at load time, so the rays' rotation effect is already running
            // before their scale effect is started.
            l_sprMissionCompleteRay.StartEffect(EFFECT_TYPE.ROTATION);
            // Rays use MISSION_COMPLETE value 2 and the banner uses 0. The two skip/keep texts
            // added in LoadTexts use value 1.
            this.m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_sprMissionCompleteRay,
                GRAPH_GROUP_HUD_CONDITION.MISSION_COMPLETE, 2));
            this.m_listGphInHud[(int)WORLD_STATE.MISSIONS_COMPLETE].Add(new GraphGroupHudElement(l_sprMissionCompleteRay,
                GRAPH_GROUP_HUD_CONDITION.MISSION_COMPLETE, 2));
            #endregion
        }

        /// <summary>
        /// Creates the score and high-score bicolour texts and the button and mission texts. The
        /// score texts go into both INGAME and END_SCORE. The texts tied to mission completion also
        /// go into MISSIONS_COMPLETE.
        /// </summary>
        private void LoadTexts(ContentManager _content, SpriteBatch _spriteBatch)
        {
            #region SCORE HUD

            // The score text is drawn in two parts, each with its own colour from the two Color
            // arguments. Every setting below is therefore applied twice, once to ScorePartOne and
            // once to ScorePartTwo.
            m_fntBicolorScore = new CLASS_FNT_BICOLOR_SCORE("FONTS/UI/UI_(Shark_Random_Funnyness_2)", _content, _spriteBatch,
                new Color(137, 101, 83, 255), new Color(255, 206, 51, 255));
            m_fntBicolorScore.ScorePartOne.m_fntCameraOn = false;
            m_fntBicolorScore.ScorePartOne.m_fntShaderGlobalOn = false;
            m_fntBicolorScore.ScorePartOne.m_fntScaleX = 1f;
            m_fntBicolorScore.ScorePartOne.m_fntScaleY = 1f;
            m_fntBicolorScore.ScorePartTwo.m_fntCameraOn = false;
            m_fntBicolorScore.ScorePartTwo.m_fntShaderGlobalOn = false;
            m_fntBicolorScore.ScorePartTwo.m_fntScaleX = 1f;
            m_fntBicolorScore.ScorePartTwo.m_fntScaleY = 1f;
            m_fntBicolorScore.ScorePartOne.m_fntZ = 98f;
            m_fntBicolorScore.ScorePartTwo.m_fntZ = 98f;
            // Set after the scale and Z values; the position is applied through the bicolour
            // object as a whole.
            m_fntBicolorScore.SetPosition(new Vector2(222f, 35f));
            // Each part is wrapped separately for INGAME and END_SCORE, and both wrappers share
            // the same font object. The digits written by SetScore therefore show in either state.
            m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(m_fntBicolorScore.ScorePartOne));
            m_listGphInHud[(int)WORLD_STATE.END_SCORE].Add(new GraphGroupHudElement(m_fntBicolorScore.ScorePartOne));
            m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(m_fntBicolorScore.ScorePartTwo));
            m_listGphInHud[(int)WORLD_STATE.END_SCORE].Add(new GraphGroupHudElement(m_fntBicolorScore.ScorePartTwo));

            // Both colours are identical, so the two parts of the high score look alike, unlike
            // the current score.
            m_fntBicolorHiScore = new CLASS_FNT_BICOLOR_SCORE("FONTS/UI/UI_(Shark_Random_Funnyness_2)", _content, _spriteBatch,
                new Color(137, 101, 83, 255), new Color(137, 101, 83, 255));
            m_fntBicolorHiScore.ScorePartOne.m_fntCameraOn = false;
            m_fntBicolorHiScore.ScorePartOne.m_fntShaderGlobalOn = false;
            // Scaled to 0.59, smaller than the current score at 1.
            m_fntBicolorHiScore.ScorePartOne.m_fntScaleX = 0.59f;
            m_fntBicolorHiScore.ScorePartOne.m_fntScaleY = 0.59f;
            m_fntBicolorHiScore.ScorePartTwo.m_fntCameraOn = false;
            m_fntBicolorHiScore.ScorePartTwo.m_fntShaderGlobalOn = false;
            m_fntBicolorHiScore.ScorePartTwo.m_fntScaleX = 0.59f;
            m_fntBicolorHiScore.ScorePartTwo.m_fntScaleY = 0.59f;
            m_fntBicolorHiScore.ScorePartOne.m_fntZ = 98f;
            m_fntBicolorHiScore.ScorePartTwo.m_fntZ = 98f;
            m_fntBicolorHiScore.SetPosition(new Vector2(166f, 80f));
            m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(m_fntBicolorHiScore.ScorePartOne));
            m_listGphInHud[(int)WORLD_STATE.END_SCORE].Add(new GraphGroupHudElement(m_fntBicolorHiScore.ScorePartOne));
            m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(m_fntBicolorHiScore.ScorePartTwo));
            m_listGphInHud[(int)WORLD_STATE.END_SCORE].Add(new GraphGroupHudElement(m_fntBicolorHiScore.ScorePartTwo));

            #endregion

            // Shares y 900 and the PROMPT condition with the prompt background sprite. It sits at
            // Z 2, while the background is at Z 4.
            CLASS_FNT l_fntPromptText = new CLASS_FNT("FONTS/UI/UI_(Shark_Random_Funnyness_2)",
                _content, _spriteBatch);
            l_fntPromptText.m_fntX = 540f;
            l_fntPromptText.m_fntY = 900f;
            l_fntPromptText.m_fntScaleX = l_fntPromptText.m_fntScaleY = 2f / 3f;
            l_fntPromptText.m_fntZ = 2f;
            l_fntPromptText.m_fntSymbolScaleFactor = 1.1f;
            l_fntPromptText.m_fntCameraOn = false;
            l_fntPromptText.m_fntShaderGlobalOn = false;
            l_fntPromptText.Ark_FntSetText("[ST]");
            m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_fntPromptText, GRAPH_GROUP_HUD_CONDITION.PROMPT, 0));

            // Registered under MISSION_BG value 0, so it shares its condition with the mission
            // background sprite.
            CLASS_FNT l_fntMissionText = new CLASS_FNT("FONTS/INGAME/Ingame_(paper_johnny_eins)", _content, _spriteBatch);
            l_fntMissionText.m_fntX = 75f;
            l_fntMissionText.m_fntY = 720f;
            l_fntMissionText.m_fntZ = 100f;
            l_fntMissionText.m_fntScaleX = l_fntMissionText.m_fntScaleY = 0.4f;
            l_fntMissionText.m_fntSymbolScaleFactor = 1.1f;
            l_fntMissionText.m_fntCameraOn = false;
            l_fntMissionText.m_fntShaderGlobalOn = false;
            l_fntMissionText.Ark_FntSetText("[ST]");
            m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_fntMissionText, GRAPH_GROUP_HUD_CONDITION.MISSION_BG, 0));

            // The two speed texts at x 1220 and 1170 share y 55 and SPEED value 0, next to the
            // speed sprite at (1200, 80).
            CLASS_FNT l_fntSpeedText = new CLASS_FNT("FONTS/INGAME/Ingame_(paper_johnny_eins)", _content, _spriteBatch);
            l_fntSpeedText.m_fntX = 1220f;
            l_fntSpeedText.m_fntY = 55f;
            l_fntSpeedText.m_fntZ = 100f;
            l_fntSpeedText.m_fntScaleX = l_fntSpeedText.m_fntScaleY = 1f;
            l_fntSpeedText.m_fntSymbolScaleFactor = 0.5f;
            l_fntSpeedText.m_fntCameraOn = false;
            l_fntSpeedText.m_fntShaderGlobalOn = false;
            l_fntSpeedText.Ark_FntSetText("[RB]");
            m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_fntSpeedText, GRAPH_GROUP_HUD_CONDITION.SPEED, 0));

            CLASS_FNT l_fntSpeedToText = new CLASS_FNT("FONTS/INGAME/Ingame_(paper_johnny_eins)", _content, _spriteBatch);
            l_fntSpeedToText.m_fntX = 1170f;
            l_fntSpeedToText.m_fntY = 55f;
            l_fntSpeedToText.m_fntZ = 100f;
            l_fntSpeedToText.m_fntScaleX = l_fntSpeedToText.m_fntScaleY = 1f;
            l_fntSpeedToText.m_fntSymbolScaleFactor = 0.5f;
            l_fntSpeedToText.m_fntCameraOn = false;
            l_fntSpeedToText.m_fntShaderGlobalOn = false;
            l_fntSpeedToText.Ark_FntSetText("[LB]");
            m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_fntSpeedToText, GRAPH_GROUP_HUD_CONDITION.SPEED, 0));

            // Placed at x 1245, aligned with the ghost icon, and given a symbol Y offset of -2.
            CLASS_FNT l_fntUsePooText = new CLASS_FNT("FONTS/INGAME/Ingame_(paper_johnny_eins)", _content, _spriteBatch);
            l_fntUsePooText.m_fntX = 1245f;
            l_fntUsePooText.m_fntY = 725f;
            l_fntUsePooText.m_fntZ = 80f;
            l_fntUsePooText.m_fntScaleX = l_fntUsePooText.m_fntScaleY = 0.7f;
            l_fntUsePooText.m_fntSymbolScaleFactor = 0.7f;
            l_fntUsePooText.m_fntSymbolDecY = -2f;
            l_fntUsePooText.m_fntCameraOn = false;
            l_fntUsePooText.m_fntShaderGlobalOn = false;
            l_fntUsePooText.Ark_FntSetText("[B]");
            m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_fntUsePooText, GRAPH_GROUP_HUD_CONDITION.POO_BUTTON, 0));

            // Placed at x 1186, aligned with the bonus icons, and given a larger symbol Y offset
            // of -15.
            CLASS_FNT l_fntUseBonusText = new CLASS_FNT("FONTS/INGAME/Ingame_(paper_johnny_eins)", _content, _spriteBatch);
            l_fntUseBonusText.m_fntX = 1186f;
            l_fntUseBonusText.m_fntY = 725f;
            l_fntUseBonusText.m_fntZ = 80f;
            l_fntUseBonusText.m_fntScaleX = l_fntUseBonusText.m_fntScaleY = 0.7f;
            l_fntUseBonusText.m_fntSymbolScaleFactor = 0.7f;
            l_fntUseBonusText.m_fntSymbolDecY = -15f;
            l_fntUseBonusText.m_fntCameraOn = false;
            l_fntUseBonusText.m_fntShaderGlobalOn = false;
            l_fntUseBonusText.Ark_FntSetText("[X]");
            m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_fntUseBonusText, GRAPH_GROUP_HUD_CONDITION.USE_BUTTON, 0));

            // Starts at scale 0, and its scale effect is configured with (0.5, 0.65). It is
            // centred horizontally and placed at x 417, opposite the keep-playing text at x 673 on
            // the same y of 434.
            CLASS_FNT l_fntSkipToUpgradesText = new CLASS_FNT("FONTS/UI/UI_(Shark_Random_Funnyness_2)", _content, _spriteBatch);
            l_fntSkipToUpgradesText.m_fntX = 417f;
            l_fntSkipToUpgradesText.m_fntY = 434f;
            l_fntSkipToUpgradesText.m_fntZ = 2f;
            l_fntSkipToUpgradesText.m_fntScaleX = l_fntSkipToUpgradesText.m_fntScaleY = 0f;
            l_fntSkipToUpgradesText.m_fntSymbolScaleFactor = 0.7f;
            l_fntSkipToUpgradesText.m_fntCameraOn = false;
            l_fntSkipToUpgradesText.m_fntShaderGlobalOn = false;
            l_fntSkipToUpgradesText.m_fntRGBAHexa = 0xFFFF00FF;
            l_fntSkipToUpgradesText.Ark_FntSetAlignmentHoriz(FNT_ALIGNMENT.H_CENTER);
            l_fntSkipToUpgradesText.Ark_FntSetText("[ST] SKIP TO UPGRADES");
            l_fntSkipToUpgradesText.AddEffect(new CLASS_EFT_SCALE(l_fntSkipToUpgradesText));
            ((CLASS_EFT_SCALE)l_fntSkipToUpgradesText.GetEffect(EFFECT_TYPE.SCALE)).SetScale(0.5f, 0.65f);
            // Wrapped for both INGAME and MISSIONS_COMPLETE over one shared font object, the same
            // way as the banner and rays.
            m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_fntSkipToUpgradesText, GRAPH_GROUP_HUD_CONDITION.MISSION_COMPLETE, 1));
            this.m_listGphInHud[(int)WORLD_STATE.MISSIONS_COMPLETE].Add(new GraphGroupHudElement(l_fntSkipToUpgradesText, GRAPH_GROUP_HUD_CONDITION.MISSION_COMPLETE, 1));

            // Mirrors the skip text except for x, its text and its colour. Here m_fntRGBAHexa is
            // left unset.
            CLASS_FNT l_fntKeepPlayingText = new CLASS_FNT("FONTS/UI/UI_(Shark_Random_Funnyness_2)", _content, _spriteBatch);
            l_fntKeepPlayingText.m_fntX = 673f;
            l_fntKeepPlayingText.m_fntY = 434f;
            l_fntKeepPlayingText.m_fntZ = 2f;
            l_fntKeepPlayingText.m_fntScaleX = l_fntKeepPlayingText.m_fntScaleY = 0f;
            l_fntKeepPlayingText.m_fntSymbolScaleFactor = 0.7f;
            l_fntKeepPlayingText.m_fntCameraOn = false;
            l_fntKeepPlayingText.m_fntShaderGlobalOn = false;
            l_fntKeepPlayingText.Ark_FntSetAlignmentHoriz(FNT_ALIGNMENT.H_CENTER);
            l_fntKeepPlayingText.Ark_FntSetText("[BK] Keep playing");
            l_fntKeepPlayingText.AddEffect(new CLASS_EFT_SCALE(l_fntKeepPlayingText));
            ((CLASS_EFT_SCALE)l_fntKeepPlayingText.GetEffect(EFFECT_TYPE.SCALE)).SetScale(0.5f, 0.65f);
            m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_fntKeepPlayingText, GRAPH_GROUP_HUD_CONDITION.MISSION_COMPLETE, 1));
            this.m_listGphInHud[(int)WORLD_STATE.MISSIONS_COMPLETE].Add(new GraphGroupHudElement(l_fntKeepPlayingText, GRAPH_GROUP_HUD_CONDITION.MISSION_COMPLETE, 1));
            
            // Unlike the other texts, the camera and global-shader flags keep their defaults. The
            // text starts empty and has a shadow via Ark_FntSetEffectOmbre with offset (0, 3) in
            // black.
            CLASS_FNT l_fntMissionsText = new CLASS_FNT("FONTS/INGAME/Ingame_(paper_johnny_eins)", _content, _spriteBatch);
            l_fntMissionsText.m_fntX = 640f;
            l_fntMissionsText.m_fntY = 700f;
            l_fntMissionsText.m_fntZ = 6f;
            l_fntMissionsText.m_fntScaleX = l_fntMissionsText.m_fntScaleY = 0.53f;
            l_fntMissionsText.m_fntSymbolScaleFactor = 5f;
            // A negative char space of -8 pulls letters closer together than the font's default
            // spacing.
            l_fntMissionsText.Ark_FntSetCharSpace(-8f);
            l_fntMissionsText.Ark_FntSetText("");
            l_fntMissionsText.Ark_FntSetEffectOmbre(0f, 3f, Color.Black);
            l_fntMissionsText.m_fntEftOmbreOn = true;
            m_listGphInHud[(int)WORLD_STATE.INGAME].Add(new GraphGroupHudElement(l_fntMissionsText, GRAPH_GROUP_HUD_CONDITION.MISSION_TEXT, 0));
        }

        #endregion

        #region DATA MANAGEMENT

        /// <summary>
        /// Forwards the caller's char buffer and value unchanged to the high-score text. The ulong
        /// overload below does the same. Calling either before LoadContent throws, because the font
        /// is only created in LoadTexts.
        /// </summary>
        public void SetHighScore(char[] _charHighScore, int _hiScore)
        {
            m_fntBicolorHiScore.SetScore(_charHighScore, _hiScore);
        }

        public void SetHighScore(char[] _charHighScore, ulong _hiScore)
        {
            m_fntBicolorHiScore.SetScore(_charHighScore, _hiScore);
        }

        /// <summary>
        /// Forwards to the current-score text. Both the INGAME and END_SCORE lists wrap that same
        /// text, so one call updates it for both states.
        /// </summary>
        public void SetScore(char[] _charScore, int _score)
        {
            m_fntBicolorScore.SetScore(_charScore, _score);
        }

        public void SetScore(char[] _charScore, ulong _score)
        {
            m_fntBicolorScore.SetScore(_charScore, _score);
        }

        #endregion

        #region STATE MANAGEMENT

        /// <summary>
        /// Empty hook, called by ChangeState with the state being left.
        /// </summary>
        private void EndState(WORLD_STATE _oldState)
        {
            ;
        }

        /// <summary>
        /// Empty hook, called by ChangeState with the state just entered.
        /// </summary>
        private void InitState(WORLD_STATE _newState)
        {
            ;
        }

        /// <summary>
        /// Runs EndState on the old state, then stores the new one, then runs InitState on it. No
        /// equality check is made, so passing the current state still runs both hooks. Elements are
        /// not reset by the switch; shared instances keep their state.
        /// </summary>
        public void ChangeState(WORLD_STATE _newState)
        {
            EndState(this.m_state);
            this.m_state = _newState;
            InitState(this.m_state);
        }

        #endregion

        #region GAME LOOP

        /// <summary>
        /// Must not run before LoadContent or after Dispose, since UpdateSprites dereferences
        /// m_sprSpeed.
        /// </summary>
        public void Update(float _elapsed)
        {
            //SPRITE
            UpdateSprites(_elapsed);
        }

        private void UpdateSprites(float _elapsed)
        {
            // Runs on every update whatever the state is. The index is cast to short, so it must
            // fit within the sprite's frame range.
            m_sprSpeed.m_sprFrmCur = (short)SFMAGame.SpeedFactorIndex;

            // Only the current state's list is updated. Elements that appear only in other lists
            // stay frozen until their state is selected again.
            for (int i = 0; i < m_listGphInHud[(int)m_state].Count; ++i)
            {
                m_listGphInHud[(int)m_state][i].Update(_elapsed);
            }
        }

        /// <summary>
        /// Draws only the current state's list, passing _params to each wrapper in list order.
        /// </summary>
        public void Draw(float _elapsed, HudParameters _params)
        {
            for (int i = 0; i < m_listGphInHud[(int)m_state].Count; ++i)
            {
                m_listGphInHud[(int)m_state][i].Draw(_params);
            }
        }

        #endregion
    }
}
