namespace com.game.data
{
    public class SysGiftVo
    {
        public uint unikey;
        public int id; // gift list: ActivityConstant's LOGIN_REWARD, LEVEL_REWARD, ONLINE_REWARD or ZHANLI_REWARD
        public int type; // what the gift needs: the login day, the level, minutes online or the fight point
        public string title; // the list's name, on its rows
        public int[][] goods; // goods id and count
    }
}
