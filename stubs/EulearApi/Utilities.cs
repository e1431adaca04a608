// Stand-in for the device SDK's utility extensions (DynamicHearing.Eulear.Utilities).
using DynamicHearing.Eulear.EulearApi.PropertyItems;

namespace DynamicHearing.Eulear.Utilities
{
    public static class DecimalExtensions
    {
        /// <summary>
        /// Gets the value of a numeric item.
        /// </summary>
        public static decimal GetDecimal(this PropertyItem item) => item.AsNumeric().Value;
    }
}

namespace DynamicHearing.Eulear.Utilities.Extensions
{
    public static class BoolExtensions
    {
        /// <summary>
        /// Gets the value of a boolean item, or false where there is no item.
        /// </summary>
        public static bool AsBoolOrFalseIfNull(this PropertyItem item) => item != null && item.AsBool();
    }
}
