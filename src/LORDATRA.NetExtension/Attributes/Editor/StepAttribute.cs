/*
 * A property attribute holding a small and a large step size plus a decimal count; all three are
 * stored without checks.
 */
using System;

namespace LORDATRA.NetExtension.Attributes.Editor
{
    [AttributeUsage(AttributeTargets.Property)]
    public class StepAttribute : Attribute
    {
        public double SmallChange { get; }
        public double LargeChange { get; }

        public int Decimals { get; }

        /// <summary>
        /// Decimals is 2 when the caller omits it, so new StepAttribute(0.1, 1.0) gives 0.1, 1.0
        /// and 2.
        /// </summary>
        public StepAttribute(double smallChange, double largeChange, int decimals = 2)
        {
            SmallChange = smallChange;
            LargeChange = largeChange;
            Decimals = decimals;
        }
    }
}
