namespace com.game.data
{
    public class SysKingwarRank
    {
        public uint unikey;
        public int rank; // first round rank, 0 for the rest
        public string name;
        public int[][] rank_awards; // goods id and count
    }
}
