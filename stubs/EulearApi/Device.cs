// Stand-in for the device SDK's connected hearing aid (DynamicHearing.Eulear.EulearApi): no
// hardware, only the property tree handed to it.
using DynamicHearing.Eulear.EulearApi.PropertyItems;

namespace DynamicHearing.Eulear.EulearApi
{
    /// <summary>
    /// A hearing aid whose settings are the property tree given to the constructor.
    /// </summary>
    public class Device
    {
        public Device(PropertyGroup properties)
        {
            this.Properties = properties;
        }

        public PropertyGroup Properties { get; }
    }

    /// <summary>
    /// The DSP platform a hearing aid is built on.
    /// </summary>
    public enum HearingAidPlatform
    {
        FlyingPig,
        Osprey
    }
}
