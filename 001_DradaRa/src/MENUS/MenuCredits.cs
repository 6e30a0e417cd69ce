/*
 * A credits screen that draws one sprite and waits for the back button. InternalLoad builds the
 * sprite and hides the PC cursor. Each Update polls input first: back plays a sound and returns to
 * the previous menu. Draw queues the sprite for z-sorted display, and Dispose releases it.
 */
using GameLibrary.LowLevel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DradaRa.GAME;
using DradaRa.GAME.WORLD;

namespace DradaRa.MENUS
{
    public class MenuCredits : Menu
    {
        CLASS_SPR m_sprCredits;

        public MenuCredits(MenuManager _manager, Game _game, SpriteBatch _spriteBatch) : base(_manager, _game, _spriteBatch)
        {
        }

        public override void Dispose()
        {
            ((CLASS_GPH)m_sprCredits).Dispose();
            // The field is cleared after disposal, and only then is the base disposed.
            m_sprCredits = null;
            base.Dispose();
        }

        public override void LoadContent()
        {
            base.LoadContent();
        }

        protected override void InternalLoad()
        {
            CLASS_SPR spr = new CLASS_SPR("GAME/MENUS/Credits/credits", m_contentManager, m_spriteBatch);
            spr.m_sprX = 640f;
            spr.m_sprY = 360f;
            // 0.6666667 scales the sprite to two thirds on each axis.
            spr.m_sprScaleX = 0.6666667f;
            spr.m_sprScaleY = 0.6666667f;
            spr.m_sprShaderGlobalOn = false;
            // Camera and global shader are turned off, so the sprite is drawn in fixed interface
            // coordinates.
            spr.m_sprCameraOn = false;
            spr.m_sprZ = Z.Z_INTERFACE + 3f;
            spr.Ark_SprRecalcOneFrameAnim();
            m_sprCredits = spr;

            m_showCursorPC = false;

            base.InternalLoad();
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public override MENU_RETURN Update(float _timeElapsed)
        {
            GetInput();
            return base.Update(_timeElapsed);
        }

        protected override void GetInput()
        {
            // The back action fires when bit 0 of the button state is set.
            if (((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_BACK] & 1) != 0)
            {
                SFMAGame.AudioBank.PlaySound("INTERBACK", null);
                SFMAGame.s_singleton.MenuManager.GoToPreviousMenu();
            }
        }

        public override void Draw(float _timeElapsed)
        {
            m_sprCredits.Ark_SprDisplayToZSort();
            base.Draw(_timeElapsed);
        }
    }
}
