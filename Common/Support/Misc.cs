using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace Common
{
    public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);

    public class ProgressEventArgs : EventArgs
    {
        public int CurrProgress { get; set; }

        /// <summary>
        /// The progress bar the progress is meant for, when the sender drives more than one.
        /// </summary>
        public object ProgressBar { get; set; }
    }

    /// <summary>
    /// The colours given to curves in turn.
    /// </summary>
    public static class DefaultColor
    {
        public static List<Color> Colors = new List<Color>
        {
            Color.Red, Color.Blue, Color.Green, Color.DarkOrange, Color.Purple, Color.Teal,
            Color.Brown, Color.Magenta, Color.Olive, Color.Navy, Color.DeepPink, Color.DarkCyan
        };
    }

    public static class ClearMemory
    {
        /// <summary>
        /// Frees what large exports and loads leave behind.
        /// </summary>
        public static void Clear()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }
    }

    public static class BitmapToXXX
    {
        /// <summary>
        /// The bitmap as PNG bytes.
        /// </summary>
        public static byte[] BitmapToBytes(Bitmap bitmap)
        {
            using (var ms = new MemoryStream())
            {
                bitmap.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }
    }

    /// <summary>
    /// Copies between structures and their raw bytes, as the data files and the server lay them out.
    /// </summary>
    public static class StructChange
    {
        public static byte[] StructToBytes(object obj)
        {
            int nSize = Marshal.SizeOf(obj);
            byte[] bytes = new byte[nSize];
            IntPtr ptr = Marshal.AllocHGlobal(nSize);
            try
            {
                Marshal.StructureToPtr(obj, ptr, false);
                Marshal.Copy(ptr, bytes, 0, nSize);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
            return bytes;
        }

        public static object BytesToStruct(byte[] bytes, Type type)
        {
            GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                return Marshal.PtrToStructure(handle.AddrOfPinnedObject(), type);
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// The first count structures laid one after another in bytes.
        /// </summary>
        public static List<T> BytesToStruct<T>(byte[] bytes, int count)
        {
            var list = new List<T>();
            int nSize = Marshal.SizeOf(typeof(T));
            GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                for (int i = 0; i < count && (i + 1) * nSize <= bytes.Length; i++)
                {
                    list.Add((T)Marshal.PtrToStructure(handle.AddrOfPinnedObject() + i * nSize, typeof(T)));
                }
            }
            finally
            {
                handle.Free();
            }
            return list;
        }
    }

    /// <summary>
    /// The program's icon, for every window's title bar.
    /// </summary>
    public static class ProgramImage
    {
        public static Icon Icon
        {
            get { return SystemIcons.Application; }
        }

        public static Image Image
        {
            get { return SystemIcons.Application.ToBitmap(); }
        }
    }
}
