using Microsoft.Xna.Framework;


namespace GameLibrary.LowLevel
{
    // simplify things with a "portrait" mode
    /// <summary>
    /// CLASS_ACCELEROMETER
    /// </summary>
    public class CLASS_ACCELEROMETER : GameComponent
    {
        public const int NB_TOUCHZONES = (3);
               
        public static CLASS_ACCELEROMETER m_accelerometerClass = null;

        public static Vector3 m_accReading = new Vector3();

        private object m_accelerometerLockObject = new object();

        private static PORTRAIT_STATE m_pState = PORTRAIT_STATE.DOWN;

        public static bool AccReady
        {
            get 
            {

                // Always false, so callers never see a ready accelerometer through this property.
                return (false);
                
            }
        }
        

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="game">Game parent</param>
        CLASS_ACCELEROMETER(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
            // Each construction replaces the static instance; only the last one created is kept.
            m_accelerometerClass = this;

            m_accReading = new Vector3();
            m_pState = PORTRAIT_STATE.DOWN;

        } // end constructor CLASS_ACCELEROMETER()


        /// <summary>
        /// Constructeur sans Context_handler()
        /// </summary>
        /// <param name="game">Game parent</param>
        public static void Ark_AccelerometerInit(Microsoft.Xna.Framework.Game _game)
        {
            // Création de la class
            m_accelerometerClass = new CLASS_ACCELEROMETER(_game);
        } // end Ark_AccelerometerInit()

        /// <summary>
        /// Initialisation
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            } // end Initialize()

        /// <summary>
        /// dernier etat de la tablette (sur le dos ? vertical ?
        /// </summary>
        static public bool ScreenReturned()
        {
            // Hysteresis: the state flips to UP only below -0.3 and back to DOWN only above 0.3,
            // so readings near zero do not toggle it.
            if (m_pState == PORTRAIT_STATE.DOWN)
            {
                if (m_accReading.Y < -0.3f)
                {
                    m_pState = PORTRAIT_STATE.UP;
                }
            }
            else
                if (m_pState == PORTRAIT_STATE.UP)
                {
                    if (m_accReading.Y > 0.3f)
                    {
                        m_pState = PORTRAIT_STATE.DOWN;
                    }
                }
            return (m_pState == PORTRAIT_STATE.UP);
        }
    }// end class CLASS_ACCELEROMETER
}// end namespace GameLibrary.LowLevel
