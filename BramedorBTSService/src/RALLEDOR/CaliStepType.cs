using System.Runtime.Serialization;

namespace Bramedor.BTS.Service.RALLEDOR
{
    /// <summary>
    /// 标定类型：CC（电流）、CV（电压）、DC（放电电流）、DV（放电电压）
    /// </summary>
    [DataContract]
    public enum CaliStepType
    {
        /// <summary>
        /// 恒流
        /// </summary>
        [EnumMember] CC = 1,

        /// <summary>
        /// 恒压
        /// </summary>
        [EnumMember] CV =2,
        /// <summary>
        /// 放电电压
        /// </summary>
        [EnumMember] DV =3,
        /// <summary>
        /// 放电电流
        /// </summary>
        [EnumMember] DC = 4,
    }

}
