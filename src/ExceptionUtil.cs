/*
 * Builds an InvalidEnumArgumentException from any enum value; going through Int64 with an
 * unchecked cast lets uint-based enums fit the int the exception takes.
 */
using System;
using System.ComponentModel;
namespace PaintDotNet.CoreFramework
{
    internal static class ExceptionUtil
    {
        public static InvalidEnumArgumentException InvalidEnumArgumentException(string paramName, Enum value)
        {
            return new InvalidEnumArgumentException(paramName, unchecked((int)Convert.ToInt64(value)), value.GetType());
        }
    }
}
