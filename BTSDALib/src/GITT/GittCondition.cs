/*
 * Holds the raw text parameters of a GITT pulse condition and derives two values from them on
 * demand: a scale coefficient and a list of cycle numbers. The string properties are read and
 * written through the Ini attribute marking. The two derived properties are marked as not
 * processed, so they are recomputed from the stored strings on every read and are not persisted.
 * Nothing is cached, so changing T or any input string changes the next result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;

namespace BTSDALib.GITT
{
    /*用于解析脉冲电流控制*/
    public class GittCondition
    {
        /// <summary>
        /// Chooses which of the four formulas GittScale applies; Undefine, or any value without a
        /// branch, makes it return 0.
        /// </summary>
        public enum type : int//参数修改类型
        {
            Undefine = 0,
            VM,
            P,
            Rs,
            L
        }
        [IniConventionalAttributes()]
        public type T
        {
            get;
            set;
        }
        /// <summary>
        /// The numeric inputs are kept as text and parsed with double.Parse only inside GittScale,
        /// so invalid text is accepted here and only shows up there as a logged error and a 0
        /// result.
        /// </summary>
        [IniConventionalAttributes()]
        public string mB
        {
            get;
            set;
        }
        [IniConventionalAttributes()]
        public string MB
        {
            get;
            set;
        }
        [IniConventionalAttributes()]
        public string VM
        {
            get;
            set;
        }
        [IniConventionalAttributes()]
        public string S
        {
            get;
            set;
        }
        [IniConventionalAttributes()]
        public string P
        {
            get;
            set;
        }
        [IniConventionalAttributes()]
        public string Rs
        {
            get;
            set;
        }
        [IniConventionalAttributes()]
        public string L
        {
            get;
            set;
        }
        [IniConventionalAttributes()]
        public string CycleRange
        {
            get;
            set;
        }
        [IniNotProcessedAttributes()]
        public double GittScale //自动计算当前GITT的系数 不传入
        {
            get
            {
                try
                {
                    // For VM, mB=2, VM=3, MB=1, S=6 gives (2*3/1/6)^2 = 1, so the result is 4/π ≈
                    // 1.273.
                    if (T == type.VM)
                    {
                        return 4 / Math.PI * Math.Pow(double.Parse(mB) * double.Parse(VM) / double.Parse(MB) / double.Parse(S), 2);
                    }
                    else if (T == type.P)
                    {
                        return 4 / Math.PI * Math.Pow(double.Parse(mB) / double.Parse(P) / double.Parse(S), 2);
                    }
                    else if (T == type.Rs)
                    {
                        // Rs and L each use only their own field; Rs="3" gives 4/π*(3/3)^2 ≈
                        // 1.273, the same as L="1".
                        return 4 / Math.PI * Math.Pow(double.Parse(Rs) / 3, 2);
                    }
                    else if (T == type.L)
                    {
                        return 4 * Math.Pow(double.Parse(L), 2) / Math.PI;
                    }
                    return 0;
                }
                catch (Exception err)
                {
                    // Any parse failure, including a null or empty input for the selected type, is
                    // logged and yields 0, so a caller sees the same value as for Undefine.
                    LogFile.LogErr(err.ToString());
                    return 0;
                }
            }
        }
        [IniNotProcessedAttributes()]
        public List<uint> ListCycle
        {
            //1-8,20-23 允许为乱序 在后续使用时再排序，其他需要的时候自动去除重复项 忽略零
            get
            {
                List<uint> list = new List<uint>();
                if (string.IsNullOrWhiteSpace(CycleRange))
                {
                    return list;
                }
                // Empty pieces are dropped, so "1,,3" and a trailing comma are harmless; each
                // remaining piece is either a single number or a range.
                var arr = CycleRange.Split(new char[] { ',' },StringSplitOptions.RemoveEmptyEntries);
                foreach(var str in arr)
                {
                    var arr2 = str.Split(new char[] { '-' },StringSplitOptions.RemoveEmptyEntries);
                    if(arr2.Count() == 1)
                    {
                        uint n = 0;
                        // Unparseable text leaves n at 0, which the check below discards, so bad
                        // tokens are skipped silently.
                        uint.TryParse(arr2[0], out n);
                        if(n != 0)
                        {
                            if (!list.Contains(n))
                            {
                                list.Add(n);
                            }
                        }
                    }
                    else if(arr2.Count() >= 2)
                    {
                        uint min = 0;
                        uint max = 0;
                        // A range uses only its first two parts, so "1-2-9" means 1 to 2; a side
                        // that fails to parse counts as 0, so "x-3" yields 1, 2, 3.
                        uint.TryParse(arr2[0], out min);
                        uint.TryParse(arr2[1], out max);
                        // Reversed bounds are swapped, so "5-3" adds 3, 4, 5.
                        if(max < min)
                        {
                            var temp = min;
                            min = max;
                            max = temp;
                        }
                        for(uint i = min; i <= max; ++i)
                        {
                            // Zero is skipped and duplicates are dropped while insertion order is
                            // kept: "1-3,2,5-4" returns 1, 2, 3, 4, 5 and "4,1-2" returns 4, 1, 2.
                            if (i != 0 && !list.Contains(i))
                            {
                                list.Add(i);
                            }
                        }
                    }
                }
                return list;
            }
        }
    }
}
