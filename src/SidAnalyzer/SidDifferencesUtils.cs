using System;
using System.Globalization;
using Obtanix.Sid;
using Obtanix.Sid.Descriptors;

namespace Obtanix.SidAnalyzer
{
    public static class SidDifferencesUtils
    {
        /// <summary>
        /// Returns the limit, or the data type's default one when it is null, rounded to the given
        /// decimals; null when the data type has no default limit either.
        /// </summary>
        public static RangeLimitDescriptor ValidateRangeLimit(RangeLimitDescriptor rangeLimit, ParameterRangeLimitType rangeLimitType, IDataTypeDescriptor dataTypeDescriptor, int decimals)
        {
            if (rangeLimit == null)
            {
                rangeLimit = rangeLimitType == ParameterRangeLimitType.Minimum ? dataTypeDescriptor.DefaultMinimumRangeLimit() : dataTypeDescriptor.DefaultMaximumRangeLimit();
            }
            if (rangeLimit == null)
            {
                return null;
            }
            double limit = Math.Round(rangeLimit.ConstantValue.AsDouble(), decimals);
            return new RangeLimitDescriptor(new TextValue(limit.ToString(CultureInfo.InvariantCulture)));
        }

        public static bool IsBitSet<T>(T value, int bit) where T : IConvertible
        {
            return ((value.ToInt64(CultureInfo.InvariantCulture) >> bit) & 1) == 1;
        }
    }
}
