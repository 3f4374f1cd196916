/*
 * Gift-list ids; the level, online and power ids key BaseDataMgr.GetGiftListByID lookups.
 */
namespace com.game.module.Activity
{
    public class ActivityConstant
    {
        public const int LOGIN_REWARD = 1000001;
        public const int LEVEL_REWARD = 1000003;
        public const int ONLINE_REWARD = 1000004;
        public const int ZHANLI_REWARD = 1000005;
    }
}
