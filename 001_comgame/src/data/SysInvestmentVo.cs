namespace com.game.data
{
    public class SysInvestmentVo
    {
        public uint unikey;
        public int id; // plan row id
        public string need; // "type,level": the level the row needs
        public string goods; // "goods id,count": its reward
        public int price; // diamonds the plan costs
        public int vip_limit; // VIP level needed to buy the plan
    }
}
