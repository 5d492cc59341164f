/*
 * Binds each configuration DTO to its config interface. Single-value configs extend IConfigBase,
 * and per-car configs extend IConfigsBase keyed by an int car id.
 */
using System.Collections.Generic;
using WelbeLio.Dto.Config;

namespace WelbeLio.IData.Config
{
    public interface ISysBaseConfig : IConfigBase<SysBaseConfigDto> { }

    public interface ITaskBaseConfig : IConfigBase<TaskBaseConfigDto> { }

    public interface ITaskPlanConfig : IConfigBase<TaskPlanConfigDto> { }

    public interface IChargeConfig : IConfigBase<ChargeConfigDto> { }

    public interface ITrafficConfig : IConfigBase<TrafficConfigDto> { }

    public interface ICarBaseConfig : IConfigsBase<CarBaseConfigDto, int>
    {
        List<CarBaseConfigDto> Configs { get; set; }
    }

    public interface ICarBodyConfig : IConfigsBase<CarBodyConfigDto, int>
    {
        /// <summary>
        /// Each body dimension is read separately for one car id.
        /// </summary>
        int GetCarWidth(int carId);

        int GetCarLength(int carId);

        int GetCenterToHeader(int carId);

        int GetCenterToTail(int carId);
    }
}
