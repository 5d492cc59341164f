namespace WelbeLio.Core.Models.ControlNode
{
    /// <summary>
    /// Keeps, per name, the previous step number and the plan number it was computed for.
    /// </summary>
    public class PreStepNoModel
    {
        /// <summary>
        /// 枢纽名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 上一步的编号
        /// </summary>
        public int PreStepNo { get; set; }
        /// <summary>
        /// 此次计算的计划编号
        /// </summary>
        public int PreStrategyNo { get; set; }
    }
}
