using GameLibrary.LowLevel;

using Microsoft.Xna.Framework;

namespace GameLibrary.LowLevel
{
    public struct STRUCT_PARTREC
    {
       

        /// ************ generateur source,donateur de particules, site ==> site
        public CLASS_GEN m_generateurSrc;
        /// ************ generateur distinataire,construit par le sourcier, donateur organique ==> organe

        public CLASS_GEN m_generateurDst;
        /// <summary>
        /// Bit mask for the recursion fields, matching the 8 bits of MSK_RECURS.
        /// </summary>
        public ushort m_recMask;

        /// ************ caracteristique du boulet du generateur, en caching rapide pour eviter de re se referer au vrai boulet
        public CLASS_SPR m_recGenBoulSpr;
        public float m_recAngle;
       
        /// ************ boulet pour recuperer son elapsed et sa position actuelle
        public CLASS_BOUL m_boulette;
        /// ********************************* temps elpased en cours pour le dessin
        public float m_recElapsed;

        ///***********    graphique effect   ***************/
        public float m_recGfxX;
        public float m_recGfxY;
        public short m_recGfxCurrFrame;
        /// <summary>
        /// Pads the two shorts above to four bytes.
        /// </summary>
        public short m_Padding;
        public CLASS_GPH m_recGenGphTarget;

        
        public float m_recGenAngStart;
        public float m_recGenSpeedMin;
        public float m_recGenSpeedMax;
        public float m_recGenSpeedInc;

        public float m_recGenScaleXMin;
        public float m_recGenScaleYMin;
        public float m_recGenScaleXMax;
        public float m_recGenScaleYMax;
        public float m_recGenScaleIn;
        public float m_recGenScaleOut;

        public float m_recGenAlphaMin;
        public float m_recGenAlphaMax;
        public float m_recGenFadeIn;
        public float m_recGenFadeOut;

        public FLG_GEN m_recGenFlg;
    }
}
