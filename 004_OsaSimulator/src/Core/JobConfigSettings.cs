using OSARemotableTypes;


namespace OsaSimulator.Core
{
    /// <summary>
    /// Settings used to simulate a native job.
    /// </summary>
    public class JobConfigSettings
    {
        public E_OSA_ERROR_MAINCODE_TYPE JobErrorMainCode;
        public bool paperNotDetect; 
        public bool sizeNotSelect;
        /// <summary>
        /// Compared as strings: ERROR aborts, QUEUED sends print jobs to WAITING, and SUSPENDED
        /// suspends.
        /// </summary>
        public OSAJobStatus JobStatus; 
        /// <summary>
        /// Compared as strings: FINISHED completes the job and CANCELED cancels it; any other value
        /// gives neither result.
        /// </summary>
        public OSAJobResult JobResult;       
        public bool listPrintSelected;
        public int noOfLimit; //limit- number to print for list type

        public string colorMode = "AUTO";
        public string duplexMode = "1SIDED";
        public string resolution = "200x200";
        public string docFiling = "NOT_STORED";
        public string staple = "STAPLE_NONE";
        public string finisher = "SORT";
        public string noOfCopies = "1";
        public string noOfPages = "1";
        public string originalType = "AUTO";
        public string noOfSheets = "1";
        public string sheetCntMono = "1";
        public string sheetCntFullColor = "1"; 
        public string InvalidShtCnt="0";
        public string paperSize = "A4";
        public string paperType = "Plain";
        public string jobMode = "";
        public string originalSize = "AUTO";
        /// <summary>
        /// The delay in milliseconds before each native-job state transition; 0 makes the
        /// transitions immediate.
        /// </summary>
        public int secStateTrans = 2000;

        public int totalPagesToBeScanned = 10;
        public int delayBetweenFileTransfer = 2000;
        /// <summary>
        /// Error code reported for an errored job.
        /// </summary>
        public string JobErrorCode = "Default";
        /// <summary>
        /// JOB Error cause indicates the detailed reason
        /// for this error.
        /// </summary>
        public string JobErrorCause = "0210";


        /// <summary>
        /// Constructor of JobConfigSettings which sets all defaults.
        /// </summary>
        public JobConfigSettings()
        { }
    }//End of Class JobConfigSettings
}
