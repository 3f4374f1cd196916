using System;

namespace com.game.utils
{
    public class TimeUtil
    {
        /// <summary>The local time of a timestamp in seconds since 1970.</summary>
        public static DateTime GetTime(uint timestamp)
        {
            return DateTimeOffset.FromUnixTimeSeconds(timestamp).LocalDateTime;
        }

        public static string GetTimeYyyymmdd2(uint timestamp)
        {
            return GetTime(timestamp).ToString("yyyy.MM.dd");
        }

        public static string GetTimemmddHhmm(uint timestamp)
        {
            return GetTime(timestamp).ToString("MM-dd HH:mm");
        }
    }

    public class StringUtils
    {
        /// <summary>The numbers of a comma-separated list, such as "1,40" to {1, 40}.</summary>
        public static int[] GetArrayStringToInt(string text)
        {
            return Array.ConvertAll(text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), int.Parse);
        }
    }

    public class ColorUtils
    {
        /// <summary>The text in an NGUI colour, such as "[FED600]" and "King" to "[FED600]King[-]".</summary>
        public static string GetColorText(string color, string text)
        {
            return color + text + "[-]";
        }
    }
}

namespace com.game.Public.UICommon
{
    public class UIUtils
    {
        /// <summary>The sprite of a rank's medal, ranks 1 to 3.</summary>
        public static string GetRankSpriteName(byte rank)
        {
            return "rank_" + rank;
        }
    }
}
