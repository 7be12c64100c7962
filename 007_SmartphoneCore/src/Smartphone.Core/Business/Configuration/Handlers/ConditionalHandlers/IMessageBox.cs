/*
 * Contract for a message box's vector icon and optional sound; a null SoundType leaves the sound
 * unspecified.
 */
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Device.Sound;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.ConditionalHandlers
{
    public interface IMessageBox
    {
        VectorTitle VectorTitle { get; }
        SoundType? SoundType { get; }
    }
}
