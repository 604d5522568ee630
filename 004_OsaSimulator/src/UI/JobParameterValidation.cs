/*
 * Shows a read-only dialog for one job's parameter-validation failures. The constructor puts the
 * job id in a text box and writes one row per entry of the shared
 * SetJobElementsOperation.ErrorList, each with name, value and reason.
 */
using System;
using System.Windows.Forms;
using OSARemotableTypes;
using OsaSimulator.WS;

namespace OsaSimulator.UI
{
    /// <summary>
    /// GUI to show the parameter validation error when job creation.
    /// </summary>
    public partial class JobParameterValidation : Form
    {
        public JobParameterValidation(OSA_JOB_ID_TYPE jobId)
        {
            InitializeComponent();
            // The controls are already built when this check runs. A null job id throws before any
            // text or rows are set.
            if (null == jobId)
            {
                throw new ArgumentNullException("jobId", Resource.ResourceManager["INVARGS"]);
            }
            txtJobId.Text = jobId.uid;
            jobParameterErrorDg.Columns.Add("Name", "Name");
            jobParameterErrorDg.Columns.Add("Value", "Value");
            jobParameterErrorDg.Columns.Add("Detail", "Detail");
            jobParameterErrorDg.Columns[0].Width = 100;
            jobParameterErrorDg.Columns[1].Width = 100;
            jobParameterErrorDg.Columns[2].Width = 197;
            int count = 0;
            // One row is created for each error, so the rows and the list entries match one to
            // one. For example, 2 errors give rows 0 and 1.
            this.jobParameterErrorDg.Rows.Add(SetJobElementsOperation.ErrorList.Count);
            DataGridViewRowCollection rowCollection = jobParameterErrorDg.Rows;
            // Rows are filled from a copy of the shared error list, matched by the running count.
            System.Collections.ArrayList errorDetailList = SetJobElementsOperation.ErrorList.Clone() as System.Collections.ArrayList;
            foreach (DataGridViewRow row in rowCollection)
            {          
                SetJobElementsOperation.JobParameterErrorDetails errorDetails = 
                    (SetJobElementsOperation.JobParameterErrorDetails)errorDetailList[count];
                row.Cells[0].Value = errorDetails.propertyName;
                row.Cells[1].Value = errorDetails.propertyValue;
                row.Cells[2].Value = errorDetails.errorDetails;
                count++;
            }
        }
    }
}
