// Stand-in for the platform SDK's channel codes (the SDK is not rebuilt): one code per channel
// the project's code names. The platform sets the channel through AppStart.SetSDKType.
namespace Assets.Plugins.SDKManager
{
    public static class SDKChannelConstants
    {
        public const string SDK_NOSDK = "100000";
        public const string SDK_NOSDK_FANTI = "100001";
        public const string SDK_360 = "100002";
        public const string SDK_AISI = "100003";
        public const string SDK_BAIDU = "100004";
        public const string SDK_CHACHAANDROID = "100005";
        public const string SDK_DANGLE = "100006";
        public const string SDK_ENGLISH_MOB = "100007";
        public const string SDK_GOOGLEPLAYAD_TW = "100008";
        public const string SDK_GOOGLEPLAY_TW = "100009";
        public const string SDK_HUAWEI = "100010";
        public const string SDK_IOS_JALREVIK = "100011";
        public const string SDK_ITOOLS = "100012";
        public const string SDK_JALREVIK_TEST = "100013";
        public const string SDK_JINGLI = "100014";
        public const string SDK_KUAIYONG = "100015";
        public const string SDK_MUZHIWAN = "100016";
        public const string SDK_OFFICIAL_IOS_TW = "100017";
        public const string SDK_OFFICIAL_TW = "100018";
        public const string SDK_OPPO = "100019";
        public const string SDK_PP = "100020";
        public const string SDK_PPS = "100021";
        public const string SDK_TONGBUTUI = "100022";
        public const string SDK_UCWEB = "100023";
        public const string SDK_VIVO = "100024";
        public const string SDK_XIAOMI = "100025";
        public const string SDK_YINGYONGBAO = "100026";
    }
}
