/*
 * Contract that applies a list of label animations using the given LabelAnimationInfo.
 */
using Smartphone.Core.Business.Configuration.Handlers.UIHandlers;
using System.Collections.Generic;

namespace Smartphone.Core.Framework
{
    public interface IGraphicsProvider
    {
        void Animate(LabelAnimationInfo info, List<ILabelAnimation> animations);
    }
}
