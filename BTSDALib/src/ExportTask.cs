/*
 * Groups export items into one task with a file name suffix and a full file name; the list starts
 * empty, and all three values can be replaced through setters.
 */
using System.Collections.Generic;

namespace BTSDALib {
    internal class ExportTask {
        public List<ExportItem> ListTaskInfo {
            get { return _listTaskInfo; }
            set { _listTaskInfo = value; }
        }
        public string FileNameSuffix  {
	            get { return _fileNameSuffix; }
	            set { _fileNameSuffix = value; }
	        }

        public string FullFileName {
            get { return _fullFileName; }
            set { _fullFileName = value; }
        }
        private List<ExportItem> _listTaskInfo = new List<ExportItem>();
        private string _fileNameSuffix         = string.Empty;
        private string _fullFileName = string.Empty;
    }
}
