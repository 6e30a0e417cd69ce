using Microsoft.Xna.Framework;

namespace GameLibrary.LowLevel
{
    //Resultat d'une collision (CLASS_COL.ComputeCollision)
    public struct COL_RESPONSE_STRUCT
    {
        public bool m_collDetectedHoriz;
        public bool m_collDetectedVert;
        public bool m_isOnGround;
        public bool m_isOnPlatform;
        public bool m_isOnWall;
        public bool m_isOnBooster;
        public bool m_isOnDiag;
        public Vector2 m_collNormal;
        /// <summary>
        /// Movement of the platform the object stands on during this step.
        /// </summary>
        public Vector2 m_platMovement;
    }
}
