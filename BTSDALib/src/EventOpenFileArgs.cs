/*
 * Event payload that carries one file path for open-file notifications.
 */
using System;

namespace BTSDALib
{
    public class EventOpenFileArgs : EventArgs
    {        
	 /// <summary>
     /// 文件路径
     /// </summary>
        public string FilePath { get; set; }
    }
}
