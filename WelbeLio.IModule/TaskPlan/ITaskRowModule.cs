/*
 * Declares how task rows are built for each stage of a task: the first move, pick-to-drop, legs
 * that start or end at a pass, general moves, pick, drop and the charge action. Every method
 * returns void, so results can come back only through the objects passed in or through state held
 * by the implementation.
 */
using WelbeLio.Common.BaseElement;
using WelbeLio.Core.Models;
using WelbeLio.Core.Models.Task;
using WelbeLio.Entity.AgvTask;

namespace WelbeLio.IModule.TaskPlan
{
    /// <summary>
    /// 任务行规划模块
    /// </summary>
    public interface ITaskRowModule
    {
        void TaskPlanInitial(TaskEntity taskEntity, NetClientObject netClientObject);

        void GetFirstMoveTaskRow(Point startPoint, GeneralTask generalTask, TaskEntity taskEntity, NetClientObject netClientObject);

        /// <summary>
        /// This overload takes a path that has already been planned, such as an XPath from
        /// IRoutePlanModule, instead of a start point.
        /// </summary>
        void GetFirstMoveTaskRow(XPath xPath, GeneralTask generalTask, TaskEntity taskEntity, NetClientObject netObject);

        void GetPickToDropTaskRow(Point startPoint, GeneralTask generalTask, TaskEntity taskEntity, NetClientObject netClientObject);

        void GetPickToPassTaskRowNoAction(Point startPoint, string startLineName, GeneralTask generalTask, TaskEntity taskEntity, NetClientObject netObject);

        void GetPassToDropTaskRow(Point startPoint, string startLineName, MoveTask moveTask, TaskEntity taskEntity, NetClientObject netClientObject);

        void GetMoveToPassPickTaskRowNoAction(Point startPoint, GeneralTask generalTask, TaskEntity taskEntity, NetClientObject netObject);

        void GetGeneralMoveTaskRow(XPath movePath, MoveTask moveTask, TaskEntity taskEntity, NetClientObject netClientObject);

        /// <summary>
        /// Pick and drop rows take explicit start and end points and their own task object, with no
        /// TaskEntity.
        /// </summary>
        void GetPickTaskRow(Point startPoint, Point endPoint, PickTask pickTask, NetClientObject netClientObject);

        void GetDropTaskRow(Point startPoint, Point endPoint, DropTask dropTask, NetClientObject netClientObject);

        void GetChargeActionTaskRow(NetClientObject netClientObject);
    }
}
