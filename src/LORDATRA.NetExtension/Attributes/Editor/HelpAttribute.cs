/*
 * A property attribute carrying one help message string, stored as given with no null check.
 */
using System;
using JetBrains.Annotations;

namespace LORDATRA.NetExtension.Attributes.Editor
{
    [PublicAPI, AttributeUsage(AttributeTargets.Property)]
    public class HelpAttribute : Attribute
    {
        public string HelpMessage { get; }

        public HelpAttribute(string helpMessage)
        {
            HelpMessage = helpMessage;
        }
    }
}
