using System.Runtime.Serialization;

namespace Bramedor.BTS.Service
{
    /// <summary>
    /// 货盘类型
    /// </summary>
    [DataContract]
    public enum TrayType
    {
        /// <summary>
        /// 正常货盘
        /// </summary>
        [EnumMember] Normal, //货盘

        /// <summary>
        /// 标定使用的货盘
        /// </summary>
        [EnumMember] Calibration, //治具

        /// <summary>
        /// 内阻清洗工作台
        /// </summary>
        [EnumMember] Clean, //清洗盘
    }
}
