using System.Collections.Generic;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    /// <summary>
    /// Action handler that can animate a label, including its position, size
    /// and color. This action is very specific and is designed for splash screen images.
    /// </summary>
    public class AnimateLabelHandler : DynamicFormActionHandler
    {
        /// <summary>
        /// Gets or sets the vector test to animate.
        /// </summary>
        public string VectorText { get; set; }

        /// <summary>
        /// Gets or sets the font size of the text to animate.
        /// </summary>
        public int FontSize { get; set; }

        /// <summary>
        /// Gets or sets the color of the text to animate.
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// Gets or sets the starting X position of the text to animate.
        /// </summary>
        public int StartPositionX { get; set; }

        /// <summary>
        /// Gets or sets the starting Y position of the text to animate.
        /// </summary>
        public int StartPositionY { get; set; }

        /// <summary>
        /// Gets or sets the list of individual animations to perform.
        /// </summary>
        public List<ILabelAnimation> Animations { get; set; }

        /// <inheritdoc/>
        // Currently Synchronous
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            // When no graphics provider is available nothing is animated, and the chain still
            // continues.
            IGraphicsProvider graphicsProvider = ServiceRegistry.RequestInstance<IGraphicsProvider>();

            // The configured values are copied into a new info object on every call.
            var labelAnimationInfo = new LabelAnimationInfo(VectorText, FontSize, Color, StartPositionX, StartPositionY);

            // The animation list is passed on unchanged, even when it is null or empty.
            graphicsProvider?.Animate(labelAnimationInfo, Animations);

            // The chain always continues, whether or not a provider was found.
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }

    #region Supporting types

    /// <summary>
    /// Represents an individual label animation.
    /// </summary>
    public class LabelAnimationInfo
    {
        /// <summary>
        /// Gets or sets the vector test to animate.
        /// </summary>
        public string VectorText { get; set; }

        /// <summary>
        /// Gets or sets the font size of the text to animate.
        /// </summary>
        public int FontSize { get; set; }

        /// <summary>
        /// Gets or sets the color of the text to animate.
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// Gets or sets the starting X position of the text to animate.
        /// </summary>
        public int StartPositionX { get; set; }

        /// <summary>
        /// Gets or sets the starting Y position of the text to animate.
        /// </summary>
        public int StartPositionY { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LabelAnimationInfo"/> class.
        /// </summary>
        /// <param name="vectorText">The vector text to animate.</param>
        /// <param name="fontSize">The font size to animate.</param>
        /// <param name="color">The label color to animate.</param>
        /// <param name="startPositionX">The starting X position.</param>
        /// <param name="startPositionY">The starting Y position.</param>
        public LabelAnimationInfo(string vectorText, int fontSize, string color, int startPositionX, int startPositionY)
        {
            // The values are stored exactly as given; no range checks are made.
            VectorText = vectorText;
            FontSize = fontSize;
            Color = color;
            StartPositionX = startPositionX;
            StartPositionY = startPositionY;
        }
    }

    /// <summary>
    /// Type of moving right animation.
    /// </summary>
    public class MoveRightAnimation : ILabelAnimation
    {
        /// <summary>
        /// Gets or sets the duration of the movement.
        /// </summary>
        public double Duration { get; set; }

        /// <summary>
        /// Gets or sets the percentage of total move (along x-access only) as a percentage of
        /// the display canvas height.
        /// </summary>
        public int PercentageDistance { get; set; }

        /// <summary>
        /// Gets or sets the acceleration type of the animation.
        /// </summary>
        public AnimationAccelerationType AccelerationType { get; set; }
    }

    /// <summary>
    /// Type of moving left animation.
    /// </summary>
    public class MoveLeftAnimation : ILabelAnimation
    {
        /// <summary>
        /// Gets or sets the duration of the movement.
        /// </summary>
        public double Duration { get; set; }

        /// <summary>
        /// Gets or sets the percentage of total move (along x-access only) 
        /// as a percentage of the display canvas height.
        /// </summary>
        public int PercentageDistance { get; set; }

        /// <summary>
        /// Gets or sets the acceleration type of the animation.
        /// </summary>
        public AnimationAccelerationType AccelerationType { get; set; }
    }

    /// <summary>
    /// Type of moving up animation.
    /// </summary>
    public class MoveUpAnimation : ILabelAnimation
    {
        /// <summary>
        /// Gets or sets the duration of the movement.
        /// </summary>
        public double Duration { get; set; }

        /// <summary>
        /// Gets or sets the percentage of total move (along y-access only) 
        /// as a percentage of the display canvas height.
        /// </summary>
        public int PercentageDistance { get; set; }

        /// <summary>
        /// Gets or sets the acceleration type of the animation.
        /// </summary>
        public AnimationAccelerationType AccelerationType { get; set; }
    }

    /// <summary>
    /// Type of moving down animation.
    /// </summary>
    public class MoveDownAnimation : ILabelAnimation
    {
        /// <summary>
        /// Gets or sets the duration of the movement.
        /// </summary>
        public double Duration { get; set; }

        /// <summary>
        /// Gets or sets the percentage of total move (along y-access only) 
        /// as a percentage of the display canvas height.
        /// </summary>
        public int PercentageDistance { get; set; }

        /// <summary>
        /// Gets or sets the acceleration type of the animation.
        /// </summary>
        public AnimationAccelerationType AccelerationType { get; set; }
    }

    /// <summary>
    /// Type of rotation animation.
    /// </summary>
    public class RotateAnimation : ILabelAnimation
    {
        /// <summary>
        /// Gets or sets the duration of the rotation.
        /// </summary>
        public double Duration { get; set; }

        /// <summary>
        /// Gets or sets the degrees of rotation.
        /// </summary>
        public int Degrees { get; set; }

        /// <summary>
        /// Gets or sets the acceleration type of the animation.
        /// </summary>
        public AnimationAccelerationType AccelerationType { get; set; }
    }

    #endregion
}
