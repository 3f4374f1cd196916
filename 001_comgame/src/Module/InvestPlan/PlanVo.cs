/*
 * Per-plan row data filled by InvestPlanView from config and claim state.
 */
namespace com.game.module.InvestPlan
{
    public class PlanVo
    {
        public ushort planId;
        public int level;
        public uint rewardId;
        public uint num;
        public bool hasGet;

        public PlanVo()
        { }
    }
}
