namespace GameLibrary.Effects
{
    /// <summary>
    /// Bloom post-process settings. The fields are writable because ArkPostProcess copies a
    /// preset into its own settings and then moves them a step per frame during a transition.
    /// </summary>
    public class BloomSettings
    {
        public string Name;

        /// <summary>
        /// Pixels brighter than this (0..1) take part in the bloom.
        /// </summary>
        public float BloomThreshold;

        /// <summary>
        /// Deviation of the gaussian blur applied to the bright pixels.
        /// </summary>
        public float BlurAmount;

        public float BloomIntensity;
        public float BaseIntensity;

        /// <summary>
        /// 0 is grey, 1 unchanged, above 1 more saturated.
        /// </summary>
        public float BloomSaturation;
        public float BaseSaturation;

        public BloomSettings()
            : this("Default", 0.25f, 4, 1.25f, 1, 1, 1)
        {
        }

        public BloomSettings(string _name, float _bloomThreshold, float _blurAmount, float _bloomIntensity, float _baseIntensity, float _bloomSaturation, float _baseSaturation)
        {
            Name = _name;
            BloomThreshold = _bloomThreshold;
            BlurAmount = _blurAmount;
            BloomIntensity = _bloomIntensity;
            BaseIntensity = _baseIntensity;
            BloomSaturation = _bloomSaturation;
            BaseSaturation = _baseSaturation;
        }

        /// <summary>
        /// Presets used by ArkPostProcess: 0 is the reset value, 1 the start of every preset
        /// transition, and 5, 6, 14 and 15 are transition targets.
        /// </summary>
        public static BloomSettings[] PresetSettings =
        {
            //                Name           Threshold Blur  Bloom  Base  BloomSat BaseSat
            new BloomSettings("Default",     0.25f,    4,    1.25f, 1,    1,       1),
            new BloomSettings("Neutral",     1,        1,    0,     1,    1,       1),
            new BloomSettings("Soft",        0,        3,    1,     1,    1,       1),
            new BloomSettings("Desaturated", 0.5f,     8,    2,     1,    0,       1),
            new BloomSettings("Saturated",   0.25f,    4,    2,     1,    2,       0),
            new BloomSettings("Blurry",      0,        2,    1,     0.1f, 1,       1),
            new BloomSettings("Dark",        0.5f,     4,    1,     0.5f, 0,       0.2f),
            new BloomSettings("Subtle",      0.5f,     2,    1,     1,    1,       1),
            new BloomSettings("Bright",      0.1f,     4,    1.5f,  1.2f, 1,       1),
            new BloomSettings("Glow",        0.2f,     6,    2,     1,    1.5f,    1),
            new BloomSettings("Haze",        0,        8,    0.5f,  1,    1,       1),
            new BloomSettings("Flash",       0,        2,    3,     1.5f, 1,       1),
            new BloomSettings("Grey",        0.5f,     4,    1,     1,    0,       0),
            new BloomSettings("Warm",        0.3f,     4,    1.25f, 1,    1.5f,    1.2f),
            new BloomSettings("Hurt",        0.2f,     4,    1.5f,  1,    2,       0.5f),
            new BloomSettings("Faded",       0.6f,     2,    0.5f,  0.6f, 0.5f,    0.5f)
        };
    }
}
