using System.Globalization;
using Microsoft.Xna.Framework.Input;

namespace RalteRel.Helper
{
    /// <summary>
    /// Key codes written for a French (AZERTY) keyboard, translated to the key at the same place on
    /// the local keyboard. The local layout is taken from the culture: French (France, Belgium)
    /// means AZERTY and keys are kept; otherwise QWERTY is assumed, so A/Q, Z/W and M move.
    /// ARKControlActions.m_regionalKeyboard = 1 (Config.ini KEYBOARD=1) swaps A/Q and Z/W in the
    /// defaults before this translation.
    /// </summary>
    public static class LocalizedKeyboardState
    {
        private static readonly bool s_localIsFrench =
            CultureInfo.CurrentCulture.Name == "fr-FR" || CultureInfo.CurrentCulture.Name == "fr-BE" || CultureInfo.CurrentCulture.Name == "fr";

        public static Keys FRFrenchToLocal(Keys _key)
        {
            if (s_localIsFrench)
                return _key;

            switch (_key)
            {
                case Keys.A: return Keys.Q;
                case Keys.Q: return Keys.A;
                case Keys.Z: return Keys.W;
                case Keys.W: return Keys.Z;
                case Keys.M: return Keys.OemSemicolon;
                default: return _key;
            }
        }
    }
}
