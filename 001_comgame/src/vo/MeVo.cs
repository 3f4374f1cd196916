namespace com.game.vo
{
    /// <summary>The player's role, as the game server gave it at login.</summary>
    public class MeVo
    {
        public static MeVo instance = new MeVo();

        public uint Id;
        public string Name;
        public int Level;
        public uint FightPoint;
        public int vip;
        public string accountName;
        public int serverId;
        public int qqZoneId;
    }
}
