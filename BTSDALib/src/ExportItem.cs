/*
 * Describes one export entry under a key, sourced either from a channel or from a file path, with
 * an optional custom name that is set after construction.
 */
namespace BTSDALib {
    internal class ExportItem {
        /// <summary>
        /// Only the key and channel are set here, so FilePath and CustomName stay empty strings.
        /// </summary>
        public ExportItem(string strKey, Common.Channel chl) {
            _key = strKey;
            _chl = chl;
        }

        public ExportItem(string strKey, string strFilePath) {
            _key      = strKey; 
            _filePath = strFilePath;
        }

        public Common.Channel Chl {
            get { return _chl; }
        }
        public string FilePath { 
            get { return _filePath; }
        }

        public string CustomName {
            get { return _customName; }
            set { _customName = value; }
        }
        public string Key {
            get { return _key; }
        }

        private Common.Channel _chl;
        private string _filePath   = string.Empty;
        private string _customName = string.Empty;
        private string _key        = string.Empty;
    }
}
