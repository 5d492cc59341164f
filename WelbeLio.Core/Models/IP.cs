namespace WelbeLio.Core.Models
{
    /// <summary>
    /// IP 
    /// </summary>
    public class IP
    {
        /// <summary>
        /// 编号
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// IP地址
        /// </summary>
        public string IPAdress { get; set; }
    }


}
