/*
 * Shows a static tips screen as a menu: InternalLoad builds one sprite and precomputes its
 * transform, Draw queues it for Z-sorted display each frame, and the back button plays a sound and
 * returns to the previous menu.
 */
using GameLibrary.LowLevel;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using DradaRa.GAME.WORLD;


namespace DradaRa.MENUS
{
    public class MenuProtips : Menu
    {
        CLASS_SPR m_sprProtips;

        public MenuProtips(MenuManager _manager, Game _game, SpriteBatch _spriteBatch) 
            : base(_manager, _game, _spriteBatch)
        {
        }

        public override void Dispose()
        {
            // m_sprProtips is created only in InternalLoad, so Dispose expects content to have
            // been loaded first.
            m_sprProtips.Dispose();
            m_sprProtips = null;
            base.Dispose();
        }

        public override void LoadContent()
        {
            base.LoadContent();
        }


        protected override void InternalLoad()
        {
            m_sprProtips = new CLASS_SPR("GAME/MENUS/HowToPlay/screen_protips", m_contentManager, m_spriteBatch);
            m_sprProtips.m_sprX = 640f;
            m_sprProtips.m_sprY = 360f;
            // Scales the image to two thirds, e.g. a 1920-pixel-wide image draws 1280 wide.
            m_sprProtips.m_sprScaleX = 0.6666667f;
            m_sprProtips.m_sprScaleY = 0.6666667f;
            m_sprProtips.m_sprShaderGlobalOn = false;
            m_sprProtips.m_sprCameraOn = false;
            // Z_INTERFACE is 100, so the sprite sorts at Z 103.
            m_sprProtips.m_sprZ = Z.Z_INTERFACE + 3f; 
            // PRECOMPUTE TRANSFORM FOR DRAW
            m_sprProtips.Ark_SprRecalcOneFrameAnim();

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
            // Only bit 0 of the button state is tested, so any value with the low bit set sends
            // the player back.
            if (((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_BACK] & 1) != 0)
            {
                SFMAGame.AudioBank.PlaySound("INTERBACK");
                SFMAGame.s_singleton.MenuManager.GoToPreviousMenu();
            }
        }
        


        public override void Draw(float _timeElapsed)
        {
            // Queues the sprite into the Z-sorted display list before the base menu draws.
            m_sprProtips.Ark_SprDisplayToZSort();

            base.Draw(_timeElapsed);
        }
    }
}
