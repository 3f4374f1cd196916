/*
 * Holds one adventure row as public fields; lacking [Serializable], it cannot be written by
 * BinaryFormatter.
 */
using com.game.data;
using System.Runtime.Serialization.Formatters.Binary;

namespace com.game.data
{
	public class SysAdventure
	{
        public uint unikey;
		public int map_id; // 副本ID
		public int gold_reward; // 金币奖励
		public int expedition; // 远征点数
		public string extra_reward; // 额外奖励
	}

}
