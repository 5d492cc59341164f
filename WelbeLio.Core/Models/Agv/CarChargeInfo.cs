/*
 * Record of one charging session for a car: start and end times, the battery level at each end,
 * and a duration kept as text.
 */
using System;

namespace WelbeLio.Core.Models.Agv
{
    public class CarChargeInfo
    {
        public int CarID { get; set; }      // 小车编号
        
        public DateTime StartTime { get; set; } // 充电开始时间
        public DateTime EndTime { get; set; }   // 充电结束时间

        public double StartElectricity { get; set; } // 起始电量
        public double EndElectricity { get; set; }  // 结束电量
        public string ChargeDuration { get; set; } // 充电时长
    }
}
