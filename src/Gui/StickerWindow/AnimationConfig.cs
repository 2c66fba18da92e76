namespace Quest.Toad.Gui.StickerWindow
{
    using System;
    using Quest.Toad.Gui.StickerWindow.Animations;

    /// <summary>
    /// Configuration settings which defines animation behavior for sticker window.
    /// </summary>
    public struct AnimationConfig
    {
        /// <summary>
        /// Empty animation config.
        /// </summary>
        public static readonly AnimationConfig Empty = new AnimationConfig();

        /// <summary>
        /// Indicates whether sticker window animation is shown.
        /// </summary>
        public DefaultBoolean ShowAnimation { get; set; }

        /// <summary>
        /// Animation point.
        /// </summary>
        public AnimationPoint Point { get; set; }

        /// <summary>
        /// Location animation which targeted to animate sticker window location.
        /// </summary>
        public AnimationLocationEffect LocationEffect { get; set; }

        /// <summary>
        /// Size animation which targeted to animate sticker window size.
        /// </summary>
        public AnimationSizeEffect SizeEffect { get; set; }

        /// <summary>
        /// Distance between to animation steps.
        /// </summary>
        public Int32 StepFactor { get; set; }

        /// <summary>
        /// Time-out period between two steps of sticker window pop-up animation.
        /// </summary>
        public Int32 StepPeriod { get; set; }

        /// <summary>
        /// Resolves combined settings using specified default animation configuration.
        /// </summary>
        public AnimationConfig Resolve(AnimationConfig defaultConfig)
        {
            // The struct is changed in place and a copy is returned. Called on a readonly field,
            // it works on a temporary copy, so use the return value. Each setting falls back to
            // defaultConfig only while it still holds its Default value.
            this.LocationEffect = this.LocationEffect == AnimationLocationEffect.Default ? defaultConfig.LocationEffect : this.LocationEffect;
            this.SizeEffect = this.SizeEffect == AnimationSizeEffect.Default ? defaultConfig.SizeEffect : this.SizeEffect;
            this.Point = this.Point == AnimationPoint.Default ? defaultConfig.Point : this.Point;
            this.ShowAnimation = this.ShowAnimation == DefaultBoolean.Default ? defaultConfig.ShowAnimation : this.ShowAnimation;
            // A StepFactor or StepPeriod of 0 means unset.
            this.StepFactor = this.StepFactor == 0 ? defaultConfig.StepFactor : this.StepFactor;
            this.StepPeriod = this.StepPeriod == 0 ? defaultConfig.StepPeriod : this.StepPeriod;
            return this;
        }
    }
}
