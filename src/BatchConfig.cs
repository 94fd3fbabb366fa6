/*
 * Plain data holders for a batch run: BatchConfig keeps two flags, a result selection text and a
 * list of BatchRow entries, each naming a config file, a selection file and a description.
 */
using System.Collections.Generic;

namespace LANNOLOR.Amelia.Tools.BatchManager
{
    public class BatchRow
    {
        public string ConfigFile { get; set; }
        public string SelectionFile { get; set; }
        public string Description { get; set; }
    }

    public class BatchConfig
    {
        public bool ExitMode { get; set; }
        public bool ResultSelection { get; set; }
        public string ResultSelectionText { get; set; }

        /// <summary>
        /// Starts as an empty list, so BatchRows is not null until the setter replaces it.
        /// </summary>
        private List<BatchRow> _batchRows = new List<BatchRow>();
        public List<BatchRow> BatchRows { get { return _batchRows; } set { _batchRows = value; } }
    }
}
