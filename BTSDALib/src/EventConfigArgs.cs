/*
 * Carries cycle settings in event arguments and picks which cycle mode applies to a given channel.
 * A per-channel dictionary, keyed by a composite channel string, overrides one fallback cycle
 * mode. GetCycleMode returns the fallback when the channel is null or has no entry.
 */
using Common;
using System;
using System.Collections.Generic;

namespace BTSDALib
{
    public class EventConfigArgs : EventArgs
    {
        private SysCycleMode _cycleMode = new SysCycleMode();
        private bool _isSimAsDC = true;
        private Dictionary<string, SysCycleMode> _dicCycleMode = new Dictionary<string, SysCycleMode>();
        private int _displayCycleCount;
        private bool _enableCapAccumulation;

        /// <summary>
        /// 获取或设置老的循环定义 
        /// </summary>
        public SysCycleMode OldCycleMode
        {
            get
            {
                return _cycleMode;
            }
            set
            {
                _cycleMode = value;
            }
        }

        public bool IsSimAdDC
        {
            get { return _isSimAsDC; }
            set { _isSimAsDC = value; }
        }

        public Dictionary<string, SysCycleMode> DicOldCycleMode
        {
            get { return _dicCycleMode; }
            set { _dicCycleMode = value; }
        }

        public int OldDisplayCycleCount
        {
            get { return _displayCycleCount; }
            set { _displayCycleCount = value; }
        }

        public bool EnableCapAccumulation
        {
            get { return _enableCapAccumulation; }
            set { _enableCapAccumulation = value; }
        }

        public SysCycleMode GetCycleMode(Channel chl)
        {
            // A null channel gets the fallback mode without a key lookup.
            if (chl == null)
            {
                return _cycleMode;
            }

            // Joins server IP, device type, device ID, unit ID and channel ID with underscores
            // (values A, 1, 2, 3, 4 give "A_1_2_3_4"). Dictionary entries must use this exact
            // format to match.
            string key = string.Format("{0}_{1}_{2}_{3}_{4}", chl.SvrIP, chl.DevType, chl.DevID, chl.UnitID, chl.ChlID);
            if(_dicCycleMode.ContainsKey(key))
            {
                return _dicCycleMode[key];
            }
            return _cycleMode;
        }

    }


}
