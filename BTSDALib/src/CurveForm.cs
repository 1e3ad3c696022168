/*
 * Windows Forms base form holding a settable system configuration and a curve display list, with
 * virtual hooks for subclasses to report the active curve and refresh displayed language.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Common;
using CommonCtrl;
using ICSharpCode.SharpZipLib.Zip;
using BTSDALib;
using System.Windows;
using Proto;
namespace BTSDALib
{
    /// <summary>
    /// UI至上的窗口
    /// </summary>
    public class CurveForm : Form
    {
        protected SysConfigParam _sysConfig;
        public SysConfigParam SysConfig { get { return _sysConfig; } set { _sysConfig = value; } }
        protected List<CurveDisplay> _listCurveDisplay = new List<CurveDisplay>();
        //返回当前活动图形
        public virtual System.Object FindActiveCurver()
        {
            // Without an override, callers always get null.
            return null;
        }
        /// <summary>
        /// Does nothing unless a subclass overrides it.
        /// </summary>
        public virtual void RefreshLanguage()
        {
        }
    }
}
