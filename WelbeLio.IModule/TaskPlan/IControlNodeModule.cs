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
    }
}
