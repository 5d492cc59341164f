using System;

namespace WelbeLio.Core.Models.Agv
{
    /// <summary>
    /// 报错模型
    /// </summary>
    public class ErrorCodeModel
    {
        /// <summary>
        /// 任务号
        /// </summary>
        public string TaskID { get; set; }
        /// <summary>
        /// 错误码
        /// </summary>
        public string ErrorCode { get; set; }
        /// <summary>
        /// 错误代码对应信息
        /// </summary>
        public string ErrorInfo { get; set; }
        /// <summary>
        /// 报错时间
        /// </summary>
        public DateTime ErrorTime { get; set; }
    }
}
