using System.Runtime.InteropServices;

namespace Common.Nda
{
    /// <summary>
    /// Fixed-size records of the .nda file and of the server's replies, read and written with
    /// StructChange (Marshal). Text fields are zero-padded byte arrays (StrChg.ByteToStr reads
    /// them, XmlVersionInfo.StrToByte fills them).
    /// </summary>
    public static class NdaDefine
    {
        public const int VerLen = 30;
        public const int AuxXwjCount = 8;
        public const int GuidLen = 16;
        public const int SnLen = 13;

        /// <summary>
        /// Version of one auxiliary lower unit.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NdaAuxXwjVer
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = VerLen)]
            public byte[] btXwjVer;
        }

        /// <summary>
        /// Software versions of the server, the client and the device's units.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NdaVersionInfo
        {
            /// <summary>Server version when the test started.</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = VerLen)]
            public byte[] btServerVer;

            /// <summary>Server version when the file was saved.</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = VerLen)]
            public byte[] btCurServerVer;

            /// <summary>Client version that saved the file.</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = VerLen)]
            public byte[] btCurSClientVer;

            /// <summary>Middle unit firmware.</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = VerLen)]
            public byte[] btZwjVer;

            /// <summary>Main lower unit firmware.</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = VerLen)]
            public byte[] btMainXwjVer;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = AuxXwjCount)]
            public NdaAuxXwjVer[] auxXwjVer;

            /// <summary>
            /// A record with every array allocated at its size and zero-filled.
            /// </summary>
            public static NdaVersionInfo Create()
            {
                var info = new NdaVersionInfo
                {
                    btServerVer = new byte[VerLen],
                    btCurServerVer = new byte[VerLen],
                    btCurSClientVer = new byte[VerLen],
                    btZwjVer = new byte[VerLen],
                    btMainXwjVer = new byte[VerLen],
                    auxXwjVer = new NdaAuxXwjVer[AuxXwjCount]
                };
                for (int i = 0; i < AuxXwjCount; i++)
                {
                    info.auxXwjVer[i].btXwjVer = new byte[VerLen];
                }
                return info;
            }
        }

        /// <summary>
        /// Identity of the middle unit.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NdaZwjSn
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = GuidLen)]
            public byte[] btGuid;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = SnLen)]
            public byte[] btSN;
        }

        /// <summary>
        /// Identity of one lower unit.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NdaXwjSn
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = GuidLen)]
            public byte[] btGuid;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = SnLen)]
            public byte[] btSN;
        }

        /// <summary>
        /// Head of one step plan in the .nda: key 1 is the plan as started, later keys the
        /// modifications.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NdaModifyStepHead
        {
            /// <summary>0 for the plan as started, 1 for a modification.</summary>
            public byte btStepType;

            public int nStepCount;

            public int nMidify_Index;

            /// <summary>Step from which the modification applies.</summary>
            public int nMidify_Step_ID;

            /// <summary>Last sequence ID recorded before the modification.</summary>
            public uint dwMax_Seq;
        }
    }
}
