/*
 * Describes an expansion request: a cycle-range text, an action type that chooses between cycles
 * and steps, and a list of step IDs. ListCycle parses CycleRange again on every read, so each read
 * returns a new list and changes to the text show up at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BTSDALib
{
    public class ExpandParam
    {
        public enum ActionType
        {
            Cycle, Step
        }

        /// <summary>
        /// An empty or whitespace-only value makes ListCycle return an empty list.
        /// </summary>
        private string _cycleRange = string.Empty;
        public string CycleRange { get { return _cycleRange; } set { _cycleRange = value; } }
        /// <summary>
        /// Entries are separated by ';'. Each entry is a single number or an "a-b" range, e.g.
        /// "5-3;7;4" yields 3,4,5,7. Text that is not a number makes int.Parse throw.
        /// </summary>
        public List<int> ListCycle
        {
            get
            {
                List<int> listcycle = new List<int>();
                if(!string.IsNullOrWhiteSpace(_cycleRange))
                {
                    string[] ranges =
                    _cycleRange.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string range in ranges)
                    {
                        string[] tmprange =
                        range.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                        // Only the first two parts count, so "1-2-9" covers 1..2. A leading '-' is
                        // dropped as an empty part, so "-3" reads as 3.
                        if (tmprange.Count() > 1)
                        {
                            int begincycle = int.Parse(tmprange[0]);
                            int endcycle = int.Parse(tmprange[1]);
                            // Swapping lets a range written high-to-low cover the same cycles as
                            // low-to-high.
                            if (begincycle > endcycle)
                            {
                                int tmp = begincycle;
                                begincycle = endcycle;
                                endcycle = tmp;
                            }
                            for (int i = begincycle; i <= endcycle; i++)
                            {
                                if (!listcycle.Contains(i))
                                {
                                    listcycle.Add(i);
                                }
                            }
                        }
                        else if (tmprange.Count() == 1)
                        {
                            int tmpcycle = int.Parse(tmprange[0]);
                            if (!listcycle.Contains(tmpcycle))
                            {
                                listcycle.Add(tmpcycle);
                            }
                        }
                    }
                    // Sorting happens after de-duplication, so the result ascends with no repeats
                    // whatever the entry order.
                    listcycle = listcycle.OrderBy(table => table).ToList();
                }
                return listcycle;
            }
        }

        private ActionType _actionType;
        public ActionType ActionTypee { get { return _actionType; } set { _actionType = value; } }

        /// <summary>
        /// Starts non-null, but the setter accepts any list.
        /// </summary>
        private List<int> _listStepID = new List<int>();
        public List<int> ListStepID { get { return _listStepID; } set { _listStepID = value; } }
    }
}
