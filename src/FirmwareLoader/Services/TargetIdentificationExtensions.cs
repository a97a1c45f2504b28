namespace FirmwareLoader.Services
{
    using System;

/// <summary>
/// Serial-number prefix checks used to choose the protocol and steps for each model. Each returns
/// false for null and compares the prefix ignoring case.
/// </summary>
public static class TargetIdentificationExtensions
    {
        /// <summary>
        /// Determines whether the specified serial number is 1097.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <returns>
        ///   <c>true</c> if the specified serial number is 1097; otherwise, <c>false</c>.
        /// </returns>
        public static bool Is1097(this string serialNumber)
        {
            // Only the start of the string is checked, so anything longer that begins with these
            // digits also matches.
            return serialNumber != null && serialNumber.StartsWith("1097", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Determines whether the specified serial number is 1126.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <returns>
        ///   <c>true</c> if the specified serial number is 1126; otherwise, <c>false</c>.
        /// </returns>
        public static bool Is1126(this string serialNumber)
        {
            return serialNumber != null && serialNumber.StartsWith("1126", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Determines whether the specified serial number is 1128.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <returns>
        ///   <c>true</c> if the specified serial number is 1128; otherwise, <c>false</c>.
        /// </returns>
        public static bool Is1128(this string serialNumber)
        {
            return serialNumber != null && serialNumber.StartsWith("1128", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Determines whether the specified serial number is 1153.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <returns>
        ///   <c>true</c> if the specified serial number is 1153; otherwise, <c>false</c>.
        /// </returns>
        public static bool Is1153(this string serialNumber)
        {
            return serialNumber != null && serialNumber.StartsWith("1153", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Determines whether the specified serial number is 1166.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <returns>
        ///   <c>true</c> if the specified serial number is 1166; otherwise, <c>false</c>.
        /// </returns>
        public static bool Is1166(this string serialNumber)
        {
            return serialNumber != null && serialNumber.StartsWith("1166", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Determines whether the specified serial number is 2166.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <returns>
        ///   <c>true</c> if the specified serial number is 2166; otherwise, <c>false</c>.
        /// </returns>
        public static bool Is2166(this string serialNumber)
        {
            return serialNumber != null && serialNumber.StartsWith("2166", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Determines whether the specified serial number is 1173 or 2173.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <returns>
        ///   <c>true</c> if the specified serial number is 1173 or 2173; otherwise, <c>false</c>.
        /// </returns>
        public static bool Is1173Or2173(this string serialNumber)
        {
            // Both prefixes lead to the same steps, so one check covers them.
            return serialNumber != null && (serialNumber.StartsWith("1173", StringComparison.OrdinalIgnoreCase) || serialNumber.StartsWith("2173", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Determines whether the specified serial number is 2128, 1191 or IH21.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <returns>
        ///   <c>true</c> if the specified serial number is 2128, 1191 or IH21; otherwise, <c>false</c>.
        /// </returns>
        public static bool Is1191Or2128OrIh21(this string serialNumber)
        {
            // Unlike the other checks, this one also accepts a prefix with letters, matched
            // ignoring case.
            return serialNumber != null && 
                (serialNumber.StartsWith("2128", StringComparison.OrdinalIgnoreCase) || 
                 serialNumber.StartsWith("1191", StringComparison.OrdinalIgnoreCase) ||
                 serialNumber.StartsWith("IH21", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Determines whether the specified serial number is 2102.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <returns>
        ///   <c>true</c> if the specified serial number is 2102; otherwise, <c>false</c>.
        /// </returns>
        public static bool Is2102(this string serialNumber)
        {
            return serialNumber != null && serialNumber.StartsWith("2102", StringComparison.OrdinalIgnoreCase);
        }
    }
}
