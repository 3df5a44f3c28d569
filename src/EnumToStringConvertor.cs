/*
 * Turns an enum name such as NEW_ORDER into the display text "New Order", and Parse maps display
 * text back to upper case with underscores.
 */
using System;
using System.Globalization;

namespace RENBEMEX.OMS.Common
{
    public static class EnumToStringConvertor
    {
        public static string GetString(Enum enumDataType)
        {
            string enumString = enumDataType.ToString();
            enumString = enumString.Replace('_',' ');
            TextInfo tInfo = new CultureInfo("en-US", false).TextInfo;
            // Lowering first is needed because ToTitleCase leaves all-capital words unchanged.
            enumString = tInfo.ToTitleCase(tInfo.ToLower(enumString));

            return enumString;
        }

        public static string Parse(string enumString)
        {
            enumString = enumString.ToUpper();
            enumString = enumString.Replace(' ', '_');
            return enumString;
        }
    }
}
