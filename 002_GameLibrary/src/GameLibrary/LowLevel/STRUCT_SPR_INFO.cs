namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Trimmed box of one big-file frame: the frame's texture, placed relative to the centre of
    /// the untrimmed frame (the sprite pivot). An untrimmed 64x32 frame is (-32, -16, 64, 32).
    /// </summary>
    public struct STRUCT_SPRFRAME
    {
        public short m_frmGBBoxX;
        public short m_frmGBBoxY;
        public short m_frmGBBoxW;
        public short m_frmGBBoxH;

        /// <summary>
        /// Nothing to release: the frame array of a loaded sprite is shared by every CLASS_SPR
        /// built from it, so disposing one sprite must leave the boxes intact for the others.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Sprite header read from the info block of a sprite asset (CLASS_SPR_LOAD.ReadInfos) and
    /// copied field by field into every CLASS_SPR built from that asset.
    /// </summary>
    public struct STRUCT_SPR_INFO
    {
        public bool m_sprInfo;
        public FLG_GPH m_sprFlg;
        public short m_sprFrmWidth;
        public short m_sprFrmHeight;
        public short m_sprFrmNb;
        public short m_sprFrmStart;
        public short m_sprFrmStop;
        public short m_sprFrmLoop;
        public STRUCT_COL_BOX[] m_sprColBox;
        public STRUCT_COL_CIRCLE[] m_sprColCircle;
        public float m_sprAnmSpeed;
        public bool m_sprAnmOn;
        public bool m_sprAnmLoopOn;
        public bool m_sprAnmReverseOn;
        public float m_sprX;
        public float m_sprY;
        public float m_sprZ;
    }
}
