using com.game.data;
using System.Runtime.Serialization.Formatters.Binary;

namespace com.game.data
{
	/// <summary>
	/// Plain field holder whose values are all integers, with no parsing or validation.
	/// </summary>
	public class SysColorVo
	{
        public uint unikey;
		public int item;
		public int number; // 所需数量
		public int need_lvl; // 需要等级
		public int effect; // 特效ID
	}

}
