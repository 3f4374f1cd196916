using com.game.module.test;

namespace Com.Game.Module.Role
{
    public class RoleMode : BaseMode<RoleMode>
    {
        /// <summary>The head icon of a job.</summary>
        public string GetPlayerHeadSpriteName(byte job)
        {
            return "head_" + job;
        }
    }
}
