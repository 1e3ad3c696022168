using System.ServiceModel;
using System.Runtime.Serialization;

namespace Bramedor.BTS.Service.TELLETIA
{
    /// <summary>
    /// 上传返回状态码
    /// </summary>
    [DataContract]
    public enum MesResultCode : uint
    {
        /// <summary>
        ///   成功
        /// </summary>
        [EnumMember] Success,

        /// <summary>
        ///  电脑错误
        /// </summary>
        [EnumMember] LocalFail,

        /// <summary>
        ///  网络错误
        /// </summary>
        [EnumMember] NetworkFail,

        /// <summary>
        ///  未知错误
        /// </summary>
        [EnumMember] UnknowFail
    }
}
