using System.Runtime.Serialization.Formatters.Binary;

namespace com.game.data
{
    /// <summary>
    /// Plain record pairing an id with its goods reward text.
    /// </summary>
    public class SysChallengeGodReward
    {
        public uint unikey;
        public int id; // 天神ID
        public string goods_reward;
    }
}
