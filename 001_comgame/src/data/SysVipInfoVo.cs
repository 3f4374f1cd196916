namespace com.game.data
{
    public class SysVipInfoVo
    {
        public uint unikey; // VIP level
        public int exp; // exp to reach this level
    }
}
