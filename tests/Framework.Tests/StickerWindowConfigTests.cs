/*
 * Checks that a sticker window configuration leaves fields unset and fills them from defaults. The
 * Real properties read the defaults directly, and Resolve builds a new configuration that keeps
 * the set values and takes the rest, including nested caption and animation settings, from the
 * configuration passed in.
 */
using Quest.Toad.Gui.StickerWindow;
using Quest.Toad.Gui.StickerWindow.Animations;
using Xunit;

namespace Framework.Tests
{
    public class StickerWindowConfigTests
    {
        [Fact]
        public void RealValuesFallBackToTheDefaults()
        {
            StickerWindowConfig config = new StickerWindowConfig { DisableParent = DefaultBoolean.False, HAlign = HAlignment.Center };
            // DisableParent is set explicitly, so its Real value follows it. The other Real values
            // come from the defaults.
            Assert.False(config.RealDisableParent);
            Assert.True(config.RealShowBorder);
            Assert.False(config.RealShowShadow);
            Assert.Equal(VAlignment.Center, config.RealVAlign);
            Assert.Equal(DefaultBoolean.True, config.RealCaption.ShowCaption);
            Assert.False(config.UseStartPoint);
        }

        [Fact]
        public void ResolveKeepsTheSetValuesAndFillsTheRest()
        {
            StickerWindowConfig config = new StickerWindowConfig { Sizable = DefaultBoolean.False };
            // Only Point is set on the nested animation; Resolve fills its other fields, as the
            // SizeEffect check shows.
            config.AnimationOpen = new AnimationConfig { Point = AnimationPoint.MouseLocation };

            StickerWindowConfig resolved = config.Resolve(StickerWindowConfig.Default);
            Assert.Equal(DefaultBoolean.False, resolved.Sizable);
            Assert.Equal(DefaultBoolean.True, resolved.Movable);
            Assert.Equal(DefaultBoolean.False, resolved.Caption.Collapsed);
            Assert.Equal(AnimationPoint.MouseLocation, resolved.AnimationOpen.Point);
            Assert.Equal(AnimationSizeEffect.SlideFromLeftTopCorner, resolved.AnimationOpen.SizeEffect);
            // AnimationClose was never set, so the whole of it comes from the default.
            Assert.Equal(AnimationPoint.ParentBottomRightCorner, resolved.AnimationClose.Point);
        }

        [Fact]
        public void AnUnsetStepPeriodTakesTheDefault()
        {
            // Only StepFactor is set. StepPeriod and LocationEffect fall back to 10 and LineMove.
            StickerWindowConfig config = new StickerWindowConfig { AnimationOpen = new AnimationConfig { StepFactor = 3 } };
            AnimationConfig animation = config.RealAnimationOpen;
            Assert.Equal(3, animation.StepFactor);
            Assert.Equal(10, animation.StepPeriod);
            Assert.Equal(AnimationLocationEffect.LineMove, animation.LocationEffect);
        }
    }
}
