/*
 * Profiles time on screen. A shared stopwatch measures the time between calls, and each call
 * stores its result in the next of up to 30 rows. Ark_DebDisplay draws the rows as coloured text
 * columns. Ark_DebInit must run first; until it does, the recording and display methods return at
 * once. A typical frame resets the row cursor and the stopwatch, records each section with
 * Ark_DebAddStopWatch, adds a sum with Ark_DebAddTotal, and then draws.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using System.Diagnostics;

namespace GameLibrary.LowLevel
{
    public static class CLASS_DEBUG
    {
        /// <summary>
        /// Column at x 360: holds whole milliseconds from the no-argument overload, and is
        /// refreshed from m_DebValue during display.
        /// </summary>
        public static CLASS_FNT[] m_DebFont = new CLASS_FNT[30];
        public static CLASS_FNT[] m_DebFontMs = new CLASS_FNT[30];
        public static CLASS_FNT[] m_DebFontTxt = new CLASS_FNT[30];
        public static CLASS_FNT[] m_DebFontNum1 = new CLASS_FNT[30];
        public static CLASS_FNT[] m_DebFontNum2 = new CLASS_FNT[30];
        /// <summary>
        /// Holds hundredths of a millisecond (0 to 99) in the string overload, but whole
        /// milliseconds in the no-argument overload.
        /// </summary>
        public static int[] m_DebValue = new int[30];

        public static int[,] m_DebValueMoy = new int[20, 30];
        /// <summary>
        /// Whole milliseconds per row, capped at 999999.
        /// </summary>
        public static int[] m_DebValueMs = new int[30];

        private static string[] m_DebText = new string[30];
        /// <summary>
        /// Marks rows written by Ark_DebAddTotal, so display keeps their sum text instead of
        /// replacing it with the stored 0.
        /// </summary>
        private static bool[] m_DebIsTotal = new bool[30];

        private static GraphicsDevice m_debGraphicsDevice;
        private static Microsoft.Xna.Framework.Content.ContentManager m_debContent;
         
        /// <summary>
        /// Reused 10-character buffers that Ark_ToolsToCharArray fills before each Ark_FntSetText
        /// call.
        /// </summary>
        private static char[] TimeString = new char[10];
        private static char[] TimeString2 = new char[10];

        static Stopwatch m_stopWatch = new Stopwatch();
        static TimeSpan m_ts;

        /// <summary>
        /// Row limit, equal to the length of the per-row arrays.
        /// </summary>
        const int m_DEB_MAX_ENTRE = 30;

        /// <summary>
        /// Stays 0 until Ark_DebInit; it gates the recording and display methods.
        /// </summary>
        static int m_DebInit = 0;

        static int m_DebCurIdxText;
        static int m_DebMoyCounter = 0;

        /// <summary>
        /// Counts display calls since the last Ark_DebReInitFreq.
        /// </summary>
        static int m_DebFreqUpdate;

        // ------------------
        public static void Ark_DebInit(CLASS_FNT _fnt)
        {
            // Builds five fonts per row, each a copy of _fnt, in screen space without the global
            // shader. The columns sit at x 100 (label), 280 (ms), 360 (value), 400 and 500
            // (numbers), and row i sits at y 20 + 30i; row 2, for example, is at y 80.
            for (int i = 0; i < m_DEB_MAX_ENTRE; i++)
            {
                m_DebFont[i] = new CLASS_FNT(_fnt);
                m_DebFont[i].m_fntX = 360;
                m_DebFont[i].m_fntY = 20 + i * 30;
                m_DebFont[i].m_fntZ = 2;
                m_DebFont[i].m_fntShaderGlobalOn = false;
                m_DebFont[i].m_fntCameraOn = false;
                m_DebFont[i].m_fntRGBAHexa = 0xFF0080FF;

                m_DebFontMs[i] = new CLASS_FNT(_fnt);
                m_DebFontMs[i].m_fntX = 280;
                m_DebFontMs[i].m_fntY = 20 + i * 30;
                m_DebFontMs[i].m_fntZ = 2;
                m_DebFontMs[i].m_fntShaderGlobalOn = false;
                m_DebFontMs[i].m_fntCameraOn = false;
                m_DebFontMs[i].m_fntRGBAHexa = 0xFF0000FF;

                m_DebFontTxt[i] = new CLASS_FNT(_fnt);
                m_DebFontTxt[i].m_fntX = 100;
                m_DebFontTxt[i].m_fntY = 20 + i * 30;
                m_DebFontTxt[i].m_fntZ = 2;
                m_DebFontTxt[i].m_fntShaderGlobalOn = false;
                m_DebFontTxt[i].m_fntCameraOn = false;
                m_DebFontTxt[i].m_fntRGBAHexa = 0xFF8080FF;

                m_DebFontNum1[i] = new CLASS_FNT(_fnt);
                m_DebFontNum1[i].m_fntX = 400;
                m_DebFontNum1[i].m_fntY = 20 + i * 30;
                m_DebFontNum1[i].m_fntZ = 2;
                m_DebFontNum1[i].m_fntShaderGlobalOn = false;
                m_DebFontNum1[i].m_fntCameraOn = false;
                m_DebFontNum1[i].m_fntRGBAHexa = 0xFF00FFFF;

                m_DebFontNum2[i] = new CLASS_FNT(_fnt);
                m_DebFontNum2[i].m_fntX = 500;
                m_DebFontNum2[i].m_fntY = 20 + i * 30;
                m_DebFontNum2[i].m_fntZ = 2;
                m_DebFontNum2[i].m_fntShaderGlobalOn = false;
                m_DebFontNum2[i].m_fntCameraOn = false;
                m_DebFontNum2[i].m_fntRGBAHexa = 0xFF00FFFF;

                m_DebValue[i] = 0;
                m_DebValueMs[i] = 0;
            }
            // The flag is set only after every font exists, because display reads all five arrays.
            m_DebInit = 1;

            m_DebFreqUpdate = 0;
            m_DebCurIdxText = 0;
        }

        // ------------------
        public static void Ark_DebReInitStopWatch()
        {
            // Starts a new measured section from zero.
            m_stopWatch.Reset();
            m_stopWatch.Start();
        }

        // ------------------
        public static void Ark_DebReInitIdxText()
        {
            // The next record overwrites row 0; display draws only rows below the cursor.
            m_DebCurIdxText = 0;
        }

        // ------------------
        public static void Ark_DebReInitFreq()
        {
            m_DebFreqUpdate = 0;
        }

        public static void Ark_DebAddStopWatch()
        {
            if (m_DebInit == 0)
                return;

            m_stopWatch.Stop();
            m_ts = m_stopWatch.Elapsed;

            if (m_DebCurIdxText < m_DEB_MAX_ENTRE)
            {
                // Minutes, seconds and milliseconds are folded into milliseconds, and hours are
                // dropped: 1 min 2 s 345 ms gives 62345.
                CLASS_TOOLS.Ark_ToolsToCharArray(m_ts.Minutes * 60000 + m_ts.Seconds * 1000 + m_ts.Milliseconds, TimeString);
                m_DebFont[m_DebCurIdxText].Ark_FntSetText(TimeString);

                m_DebValue[m_DebCurIdxText] = m_ts.Minutes * 60000 + m_ts.Seconds * 1000 + m_ts.Milliseconds;

                m_DebCurIdxText++;
            }

            // The stopwatch is stopped before the recording work and restarted after it, so that
            // work is left out of the next section.
            m_stopWatch.Reset();
            m_stopWatch.Start();
        }

        // ------------------
        public static void Ark_DebAddStopWatch(string _txt)
        {
            int Milli;
            long Cent;

            if (m_DebInit == 0)
                return;

            m_stopWatch.Stop();
            
            m_ts = m_stopWatch.Elapsed;

            // This overload fills rows 0 to 28 only; Ark_DebAddTotal can still use row 29.
            if (m_DebCurIdxText < 29)
            {
                // Ticks are 100 ns each, so Ticks/100 counts hundredths of a millisecond, and
                // taking away Milli*100 leaves the fraction. For 12.345 ms: 123450 ticks, then
                // 1234, Milli 12, and 1234 - 1200 = 34.
                Milli = m_ts.Minutes * 60000 + m_ts.Seconds * 1000 + m_ts.Milliseconds;
                Cent = m_ts.Ticks;
                Cent /= 100;
                Cent -= (Milli * 100);

                m_DebValueMs[m_DebCurIdxText] = Milli;
                m_DebValue[m_DebCurIdxText] = (int)Cent;

                // When an hour or more has passed, Milli leaves out the hours, so Cent goes over
                // 99; the clamp holds it at 99.
                if (m_DebValue[m_DebCurIdxText] > 99)
                    m_DebValue[m_DebCurIdxText] = 99;

                if (m_DebValueMs[m_DebCurIdxText] > 999999)
                    m_DebValueMs[m_DebCurIdxText] = 999999;

                m_DebText[m_DebCurIdxText] = _txt;
                m_DebIsTotal[m_DebCurIdxText] = false;

                m_DebCurIdxText++;
            }
            
            m_stopWatch.Reset();
            m_stopWatch.Start();
        }

        // ------------------
        public static void Ark_DebAddStopWatch(string _txt, int _num1, int _num2)
        {
            if (m_DebInit == 0)
                return;

            // Records the row first, so m_DebCurIdxText-1 points at it; if the row limit was
            // reached, the two numbers go to the last row written.
            Ark_DebAddStopWatch(_txt);

            CLASS_TOOLS.Ark_ToolsToCharArray(_num1, TimeString);
            // Both numbers pass through TimeString in turn. The Num fonts keep their text until it
            // is set again, and display draws them on every row.
            m_DebFontNum1[m_DebCurIdxText-1].Ark_FntSetText(TimeString);

            CLASS_TOOLS.Ark_ToolsToCharArray(_num2, TimeString);
            m_DebFontNum2[m_DebCurIdxText-1].Ark_FntSetText(TimeString);
        }

        // ------------------
        public static void Ark_DebAddTotal(string _txt, int _startCalc) 
        {
            // Adds the whole milliseconds of rows _startCalc up to the cursor; rows holding 3, 5
            // and 7 ms from _startCalc 2 give 15. The stopwatch is not touched.
            int i,tot;
            char[] passe1 = new char[20];

            if (m_DebInit == 0)
                return;

            tot = 0;

          
            if (m_DebCurIdxText < m_DEB_MAX_ENTRE)
            {
                for (i = _startCalc; i < m_DebCurIdxText; i++)
                {
                    tot += m_DebValueMs[i];
                }

                // Stores 0, so a later total that covers this row adds nothing for it.
                m_DebValueMs[m_DebCurIdxText] = 0;
                m_DebIsTotal[m_DebCurIdxText] = true;
                CLASS_TOOLS.Ark_ToolsToCharArray(tot, passe1);
                m_DebFontMs[m_DebCurIdxText].Ark_FntSetText(passe1);
                // The sum and label are set here once, not rebuilt from stored values during
                // display.
                m_DebFontTxt[m_DebCurIdxText].Ark_FntSetText(_txt);
                
                m_DebCurIdxText++;
            }
        }

        // ------------------
        public static void Ark_DebDisplay(float _elapsed) 
        {
            if (m_DebInit == 0)
                return;

            // All rows are drawn inside one Begin/End pair of the shared sprite batch.
            CLASS_GPH.m_gphSpriteBatch.Begin();

            for (int i = 0; i < m_DebCurIdxText; i++)
            {
                if (!m_DebIsTotal[i])
                {
                    // Rows that are not totals get their millisecond text rebuilt from the stored
                    // value on each draw.
                    CLASS_TOOLS.Ark_ToolsToCharArray(m_DebValueMs[i], TimeString);
                    m_DebFontMs[i].Ark_FntSetText(TimeString);
                }

                CLASS_TOOLS.Ark_ToolsToCharArray(m_DebValue[i], TimeString2);
                m_DebFont[i].Ark_FntSetText(TimeString2);

                if(m_DebText[i]!=null)
                    m_DebFontTxt[i].Ark_FntSetText(m_DebText[i]);

                m_DebFont[i].Ark_FntDisplay(_elapsed);
                m_DebFontMs[i].Ark_FntDisplay(_elapsed);
                m_DebFontTxt[i].Ark_FntDisplay(_elapsed);

                if (m_DebFontNum1[i] != null)
                    m_DebFontNum1[i].Ark_FntDisplay(_elapsed);

                if (m_DebFontNum2[i] != null)
                    m_DebFontNum2[i].Ark_FntDisplay(_elapsed);
            }
            CLASS_GPH.m_gphSpriteBatch.End();

            m_DebFreqUpdate++;
            m_DebMoyCounter++;
            // Cycles through 0 to 10: after 10, the next increment gives 11, which resets to 0.
            if (m_DebMoyCounter > 10)
                m_DebMoyCounter = 0;

        }
    }
}
