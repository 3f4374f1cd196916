namespace com.game.data
{
    public class SysKingwarFinals
    {
        public uint unikey;
        public int ranking; // finals rank, 0 for the rest
        public string desc;
        public int[][] awards; // goods id and count for the role
        public int[][] server_awards; // goods id and count for the role's server
    }
}
