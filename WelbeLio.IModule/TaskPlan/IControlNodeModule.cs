using WelbeLio.Common.BaseElement;
using WelbeLio.Core.Models;
using WelbeLio.Core.Models.ControlNode;

namespace WelbeLio.IModule.TaskPlan
{
    /// <summary>
    /// 控制点模块
    /// </summary>
    public interface IControlNodeModule
    {
        /// <summary>
        /// 按控制点配置给当前点追加任务行
        /// </summary>
        void GetTaskRowBySetting(Point prePoint, Point nowPoint, Point nextPoint, ref RunAction runAction, NetClientObject carClient);

        /// <summary>
        /// 小车报告到达控制点(名称/策略/步骤号)时交还小车并执行该步配置的动作
        /// </summary>
        void TrackControlNodeInfo(NetClientObject carClient, ref PreStepNoModel preStepNoModel);
    }
}
