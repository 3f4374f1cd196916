/*
 * Tells the build's channel apart by comparing AppStart.SDKType with channel codes, some defined
 * here and some in SDKChannelConstants. Each check passes its codes to IsOneOf, which reports
 * whether SDKType is among them. GameConfig holds static flags for the function mode and sandbox
 * pay that other code can read or set.
 */
using com.game.start;
using Assets.Plugins.SDKManager;

namespace com.game.consts
{
    public enum FUNCTION_MODE
    {
        NORMAL,
        TW_CHECK, // the store's review build: no VIP, no month card
    }

    public enum MONEY_PAY_MODE
    {
        /// <summary>
        /// These values are the ones SysPay.pay_mode uses to list a pay row under a mode.
        /// </summary>
        Normal = 1,
        Other = 2,
    }

    public class GameConfig
    {
        public static FUNCTION_MODE FuncMode = FUNCTION_MODE.NORMAL;

        public static bool SandboxPayMode = false;
    }

    /// <summary>The channels the game itself tells apart, and the language versions they make.</summary>
    public class GameConst
    {
        /// <summary>
        /// The codes are compared as exact strings with SDKType, so a code must match the channel's
        /// string exactly.
        /// </summary>
        public const string SDK_91WAN = "200000";
        public const string SDK_GOOGLEPLAYAD_TW3 = "200001";
        public const string SDK_GOOGLEPLAYAD_TW4 = "200002";
        public const string SDK_OFFICIAL_ENGLISH = "200003";
        public const string SDK_OFFICIAL_ENGLISH2 = "200004";
        public const string SDK_OFFICIAL_ENGLISH3 = "200005";
        public const string SDK_OFFICIAL_ENGLISH4 = "200006";
        public const string SDK_OFFICIAL_ENGLISH5 = "200007";
        public const string SDK_OFFICIAL_ENGLISH_AD = "200008";
        public const string SDK_HS_ENG = "200009";
        public const string SDK_HSOBB_ENG = "200010";
        public const string SDK_TCL_ENG = "200011";
        public const string SDK_APUS_ENG = "200012";
        public const string SDK_THAI = "200013";

        private static bool IsOneOf(params string[] types)
        {
            // Array.IndexOf compares strings by value and gives -1 for no match, so an unknown
            // channel gives false in every check.
            return System.Array.IndexOf(types, AppStart.SDKType) >= 0;
        }

        /// <summary>The traditional Chinese version.</summary>
        public static bool IsFantiVer()
        {
            return IsOneOf(SDKChannelConstants.SDK_NOSDK_FANTI, SDKChannelConstants.SDK_OFFICIAL_TW, SDKChannelConstants.SDK_OFFICIAL_IOS_TW,
                SDKChannelConstants.SDK_GOOGLEPLAY_TW, SDKChannelConstants.SDK_GOOGLEPLAYAD_TW, SDK_GOOGLEPLAYAD_TW3, SDK_GOOGLEPLAYAD_TW4);
        }

        /// <summary>The English version on mobiles, priced in US dollars.</summary>
        public static bool IsEngMob()
        {
            return IsOneOf(SDKChannelConstants.SDK_ENGLISH_MOB, SDK_OFFICIAL_ENGLISH, SDK_OFFICIAL_ENGLISH2, SDK_OFFICIAL_ENGLISH3, SDK_OFFICIAL_ENGLISH4,
                SDK_OFFICIAL_ENGLISH5, SDK_OFFICIAL_ENGLISH_AD, SDK_HS_ENG, SDK_HSOBB_ENG, SDK_TCL_ENG, SDK_APUS_ENG);
        }

        public static bool IsEnglishVer()
        {
            // English is the mobile English version only, so a new English channel must be added
            // to IsEngMob.
            return IsEngMob();
        }

        public static bool IsThai()
        {
            // Only the one Thai channel code counts.
            return IsOneOf(SDK_THAI);
        }
    }
}
