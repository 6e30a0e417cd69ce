using DradaRa;
using DradaRa.PCONLY;
using GameLibrary.LowLevel;
using GameLibrary;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


//-------------------------------------------
//! GameState to deal with the splash screens etc.
//-------------------------------------------
namespace DradaRa.LOGO
{
   /// <summary>
   /// Splash-screen game state: shows the loading wheel while content loads, then the logo, then
   /// sets m_retour to hand over to the title.
   /// </summary>
   class LogoMain: CLASS_GAMECOMPONENT
   {
      CLASS_SPR              m_sprFendevia;
      CLASS_SPR              m_sprLoading;
      
      // Logo Timer
      float                  m_plugpadTimer;
      /// <summary>
      /// Seconds the logo stays up once the fade-in is over; set to 3 in Initialize and counted
      /// down only while no fade is running.
      /// </summary>
      float                  m_logoTimer;

      // Sound managment
      bool                 m_soundStarted;
      
      /// <summary>
      /// Once true, Update returns early every frame, so the state machine and fades pause until
      /// the popup closes.
      /// </summary>
      bool                 m_popupKeyboardEnabled;

      //-------------------------------------------
      //! Constructor
      //-------------------------------------------
      public LogoMain( Game _game, SpriteBatch _spriteBatch ):
      base( _game, _spriteBatch )
      {
        
      }

      //-------------------------------------------
      //! Delete allocated data
      //-------------------------------------------
      public override void Dispose()
      {
            if ( m_sprFendevia != null ) 
            { 
               m_sprFendevia.Dispose(); 
               m_sprFendevia = null;
            }

         // Created in LoadContent with no null check here, so Dispose must not run before
         // LoadContent.
         m_sprLoading.Dispose(); m_sprLoading = null;

          base.Dispose();
      }

      //-------------------------------------------
      //! Load content (if necessary)
      //-------------------------------------------
      public override void LoadContent()
      {            
         m_sprLoading               = new CLASS_SPR( "GAME/LOADING/LoadingWheel", m_content, m_spriteBatch );
         m_sprLoading.Ark_SprRecalcOneFrameAnim();
         // Anchored from the bottom-right corner so the wheel keeps its place at any screen size.
         m_sprLoading.m_sprX        = PC_GFX_PARAMS.m_physGameWidth - 200;
         m_sprLoading.m_sprY        = PC_GFX_PARAMS.m_physGameHeight - 86;
         m_sprLoading.m_sprZ        = 1.0f;
         m_sprLoading.m_sprCameraOn = false;
         m_sprLoading.m_sprShaderGlobalOn = false;

         base.LoadContent();
      }

      //-------------------------------------------
      //! Image loading
      //-------------------------------------------
      protected override void InternalLoad()
      {
         
            // Created in InternalLoad rather than LoadContent, so it may still be null while the
            // state is NONE; Display draws it only in the logo states.
            m_sprFendevia             = new CLASS_SPR( "LOGO/dual_logo", m_content, m_spriteBatch );

            m_sprFendevia.m_sprX        = PC_GFX_PARAMS.m_physGameWidth * 0.5f;
            m_sprFendevia.m_sprY        = PC_GFX_PARAMS.m_physGameHeight * 0.5f;
            m_sprFendevia.m_sprZ        = 5.0f;
            // Scales the logo by 640/960 (about 0.667), so a 960-pixel-wide image draws 640 pixels
            // wide.
            m_sprFendevia.m_sprScaleX = m_sprFendevia.m_sprScaleY = 640.0f / 960.0f;
            // Called after the scale is set, keeping the same order as the loading wheel's setup.
            m_sprFendevia.Ark_SprRecalcOneFrameAnim();

         base.InternalLoad();
      }           

      //-------------------------------------------
      //! Initialization
      //-------------------------------------------
      public override void Initialize()
      {
         // Set timers
         m_logoTimer    = 3.0f;

         base.Initialize();
      }    

      //-------------------------------------------
      //! Init state 
      //-------------------------------------------
      protected override void InitState()
      {
         switch( m_state )
         {
         case (int)LOGO_STATE.FENDEVIA:
             {
                    // A 90-unit fade-in, in whatever unit the fade module counts; the logo timer
                    // starts only after it ends.
                    CLASS_MOD_TRANSITION.Mod_FadeStartFadeInBlack( 90 );
            }
            break;

         // Entering this state starts a 20-unit fade to black; Update waits for it to finish
         // before leaving.
         case (int)LOGO_STATE.FENDEVIA_FADE: { CLASS_MOD_TRANSITION.Mod_FadeStartFadeOutBlack( 20 ); } break;
         }
      }

      //-------------------------------------------
      //! Update logic
      //-------------------------------------------
      public override void Update( GameTime _gameTime )
      {
         // Steam popup keyboard (after game is loaded)
         if( m_popupKeyboardEnabled )
         {
            // popup is on screen
            if( SFMAGame.s_singleton.m_popupTrg.IsVisible ) { return; }

            // popup done
            else 
            { 
               // The popup has closed: hide the cursor, reset the regional keyboard and save the
               // config before leaving for the title.
               CLASS_GAMEPAD.ShowCursorPC( false );
               ARKControlActions.m_regionalKeyboard = 0;
               SFMAGame.s_singleton.SaveConfigPC();
               m_popupKeyboardEnabled = false;

               //  Change Logo state to terminate Logo.
               m_retour = GAME_RETOUR.VALIDER;
               // Returns before base.Update, so the state machine does not run on the frame the
               // logo hands over.
               return;
            }
         }
         
       
         switch ( m_state )
         {
         // NONE : Logo currently loading, wait for the flag "loaded" to be set
         case (int)LOGO_STATE.NONE: { 

             // Loading animation
             m_sprLoading.m_sprRotation -= 1.0f;
             // Keeps the angle within 0 to 360 so the value stays small as the wheel turns one
             // degree per frame.
             if( m_sprLoading.m_sprRotation < 0.0f ) { m_sprLoading.m_sprRotation += 360.0f; }

             // Allow logo to end pause
             if( loaded ) { m_newState = (int)LOGO_STATE.FENDEVIA; isLoading = false; }       
             break; }

         // FENDEVIA: Display logo on screen
         case (int)LOGO_STATE.FENDEVIA:{ 

             // Allow to update logo timers when not fade on
             if( !CLASS_MOD_TRANSITION.m_fadeIsFading ) 
             { 
                // Start sound
                if( !m_soundStarted )
                {
                   // Set before playing so the boot sound starts once, on the first frame after
                   // the fade-in ends.
                   m_soundStarted = true;
                   SFMAGame.AudioBank.PlaySound( "BOOT", null );
                }

                // Update timers
                m_logoTimer -= (float)_gameTime.ElapsedGameTime.TotalSeconds;
            
                // Once the timer is over the logo fades out before handing over.
                if( m_logoTimer <= 0.0f ) { m_newState = (int)LOGO_STATE.FENDEVIA_FADE; }
             }
             break; }

         // FENDEVIA_FADE: Wait for fade over
         case (int)LOGO_STATE.FENDEVIA_FADE:{ 

             // m_retour is set only once the fade-out is over, so the title never shows a
             // half-faded logo.
             if( !CLASS_MOD_TRANSITION.m_fadeIsFading)
             {

                 m_retour = GAME_RETOUR.VALIDER;
             }
             break; }

         }

         base.Update( _gameTime );
      }

      //-------------------------------------------
      //! Display
      //-------------------------------------------
      public override void Display( float _elapsed )
      {          
         switch( m_state )
         {
         // NONE : Do not display Fendevia logo, but Loading icon
         case (int)LOGO_STATE.NONE:           
            m_sprLoading.Ark_SprDisplayToZSort( );
            break;
         // FENDEVIA: Display logo on screen         
         case (int)LOGO_STATE.FENDEVIA:
         // Kept on screen during the fade-out so it fades to black instead of vanishing.
         case (int)LOGO_STATE.FENDEVIA_FADE:
           m_sprFendevia.Ark_SprDisplayToZSort( );
            break;
         }
      }

   }
}
