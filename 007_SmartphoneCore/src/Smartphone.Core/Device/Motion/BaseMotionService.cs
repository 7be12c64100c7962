using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Device.Motion
{
    /// <summary>
    /// The part of a motion service that does not depend on the platform: it holds the motion last reported
    /// and copies it into the properties that a configuration has bound with <see cref="BindProperties"/>.
    /// A platform's service detects the motion, sets <see cref="CurrentMotionType"/> and <see cref="IsStationary"/>
    /// and then calls <see cref="UpdatePropertyBag"/>.
    /// </summary>
    public abstract class BaseMotionService : IMotionService
    {
        private string _typeProperty;
        private string _stationaryProperty;
        private string _speedProperty;

        public MotionType CurrentMotionType { get; protected set; } = MotionType.Unknown;

        public bool IsStationary { get; protected set; }

        /// <summary>
        /// Names the properties that receive the motion type, whether the device is stationary and the current speed.
        /// A null or empty name leaves that value unbound.
        /// </summary>
        public void BindProperties(string type, string stationary, string speed)
        {
            _typeProperty = type;
            _stationaryProperty = stationary;
            _speedProperty = speed;

            UpdatePropertyBag();
        }

        public virtual void Start()
        {
        }

        public virtual void Stop()
        {
        }

        public virtual void Pause()
        {
        }

        public virtual void Resume()
        {
        }

        /// <summary>
        /// Writes the current motion into the bound properties of the current process; the speed comes from the last GPS position.
        /// </summary>
        protected void UpdatePropertyBag()
        {
            var bag = ServiceRegistry.RequestService<IDynamicFormViewModelShared>()?.PropertyBag;
            if (bag == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(_typeProperty))
            {
                bag.UpdateBag(_typeProperty, CurrentMotionType);
            }

            if (!string.IsNullOrEmpty(_stationaryProperty))
            {
                bag.UpdateBag(_stationaryProperty, IsStationary);
            }

            if (!string.IsNullOrEmpty(_speedProperty))
            {
                var position = ServiceRegistry.RequestService<IGpsPositionService>()?.Position;
                bag.UpdateBag(_speedProperty, position?.Speed ?? 0d);
            }
        }
    }
}
