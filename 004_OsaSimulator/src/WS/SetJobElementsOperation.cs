/*
 * Checks a client's new job settings against the settable-element description for the job type,
 * fills in defaults, and stores the completed tree on the job. Execute_Impl clears the shared
 * static error list, then either takes a fixed set of build parameters (scanned jobs in a build
 * special-mode) or runs the full pass. The full pass first flags unknown and duplicate complex
 * names, then walks the description tree, adding missing elements and properties and validating
 * each value. Every problem becomes an entry in the list, and
 * ShowValidationDialogAndCheckException is the point where a fatal entry turns into a client SOAP
 * fault. On OSA 4.0 devices the special-mode values are joined before the walk and written back
 * after it.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Web.Services.Protocols;
using log4net;
using OSARemotableTypes;
using OsaSimulator.Core;
using OsaSimulator.UI;
using OsaSimulator.Utility;

namespace OsaSimulator.WS
{
    /// <summary>
    /// Each instance serves one request: the constructor stores the job id and request tree, and
    /// Execute_Impl does all the work on them.
    /// </summary>
    public class SetJobElementsOperation : Operation
    {
        // A place to make a log entry
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Job id from the request; used to find the job, choose the description by job type and
        /// open the validation dialog.
        /// </summary>
        private OSA_JOB_ID_TYPE _JobId;
        /// <summary>
        /// Request tree; Execute_Impl edits it in place (adds complexes, rebuilds property arrays)
        /// and then stores it on the job.
        /// </summary>
        private XML_DOC_SET_TYPE _configdata;
        /// <summary>
        /// Static, so one list holds the errors for every instance; Execute_Impl clears it before
        /// each run and the checks only ever append to it.
        /// </summary>
        private static ArrayList errorList = new ArrayList();

        /// <summary>
        /// Set only when errors exist and the control panel's JobParamValidate flag is on.
        /// </summary>
        private JobParameterValidation jobparmeterdialog; 
      
        /// <summary>
        /// One recorded problem: the element name, the offending value ("-" for a missing required
        /// one, "Complex" for complex names) and a message text.
        /// </summary>
        internal struct JobParameterErrorDetails
        {
            public string propertyName;
            public string propertyValue;
            public string errorDetails;
            /// <summary>
            /// True marks the entry as fatal: ShowValidationDialogAndCheckException throws when it
            /// finds one, while false entries do not stop the operation.
            /// </summary>
            public bool throwException;
        }

        /// <summary>
        /// Returns the static list object itself, so its contents are the errors of the most recent
        /// run.
        /// </summary>
        public static ArrayList ErrorList { get { return errorList; } }
        
        public SetJobElementsOperation(SecurityHeaderSurrogate sec,
            OSA_JOB_ID_TYPE jobId, XML_DOC_SET_TYPE configdata, WSDL_BUILD_NUMBER_TYPE generic)
            : base(sec, generic)
        {
            _JobId = jobId;
            _configdata = configdata;
        }

        /// <summary>
        /// Returns null on every path that completes; all failures leave as OsaException with the
        /// client fault code.
        /// </summary>
        public override object Execute_Impl()
        {
              
            if (log.IsInfoEnabled) 
               log.Info("SetJobElementsOperation::Execute_Impl() Begin ");
            
            // With no request tree there is nothing to check, so the request fails at once with
            // ARGSNOTVALID.
            if (_configdata == null)
            {
                String message = Resource.ResourceManager.FormatMessage("ARGSNOTVALID", new Object[] { "" });
                throw new OsaException(message, System.Web.Services.Protocols.SoapException.ClientFaultCode, Resource.ResourceManager.FormatMessage("INVARGS", new Object[] { "" }));
            }

            // Find the Job which is requested
            ValidateJobId(_JobId);
            // Fetched after ValidateJobId; the description of settable properties is then read
            // from file by job type, not by job.
            Job j = Device.JobManager[_JobId];

            // Get set-able properties from the file system
            XML_DOC_DSC_TYPE settableProperties = 
                GetJobSettableElementsOperation.GetSettableElementsFromFile(_JobId.jobtype);

            // Check if <special-mode> is changed by GUI operator,if changed allow the change in job 
            errorList.Clear();
            // The error list is cleared just before this point, so the build path and the full
            // path both start with no entries.
            if (j.Status == E_JOB_STATUS_TYPE.SCANNED)
            {
                // The special-mode is read from the job's stored elements, not from the request.
                COMPLEX_SET_TYPE complex = j.Elements.complex[0];
                SuperDuperComplexNestedStructureNavigationHelper cnavigator = new SuperDuperComplexNestedStructureNavigationHelper();
                PROPERTY_SET_TYPE pr = cnavigator.LocateProperty("special-mode", complex, true);
                // Only these two values take the build path; any other special-mode value falls
                // through to the full pass below.
                if ("JOB_BUILD" == pr.Value || "JOB_BUILD_MIXED_SOURCE" == pr.Value)
                {
                    // Copies a small set of scan parameters into the stored job and returns; the
                    // request tree is not stored and no defaults are filled in.
                    ValidateJobBuildParameters(j, settableProperties);
                    return null;
                }
            }
            // Assign application set elements to internal structures after performing
            // a few consistency checks
            CheckComplexToFind(_configdata.complex[0], settableProperties.complex[0]);

            // To maintain backward compatibilty from OSA version 3.0-> 4.0 ,"equivalent-color"
            // property with OFF is map via "special-mode" property . which may contain multiple values also.
            // for eg; special-mode like A3=OFF MEMORY_BUFFER=OFF etc .
            // "special-mode property is a unordered string and contains comma separated values .
            String specialModeValues = String.Empty ;
            // specialMode values are restored from elements if not set from equivalent-color
            if (Device.OSA40Model() && !(j is PrintJob))
            {
                // Collected before CheckComplexAndAssign because that call rebuilds the property
                // array with one slot per described property, so repeated special-mode entries
                // from the request would not survive it.
                specialModeValues = GetSpecialModeValues(_configdata.complex[0]);
            }
            // Walks description and request together from the root complex; missing complexes and
            // properties are added with defaults and every value is validated.
            CheckComplexAndAssign(settableProperties.complex[0], _configdata.complex[0]);

            // Errors from both the name checks and the value checks are acted on here, before the
            // retention password is looked at.
            ShowValidationDialogAndCheckException();

            // Additionality for managing job, we need to deal with a function to check whether a
            // retention-password is effective
            if (E_MFP_JOB_TYPE.PRINT == _JobId.jobtype)
            {
                // Only print jobs have the retention-password rule.
                bool isValid = ValidateRetentionPassword();
                if (!isValid)
                {
                    String message = Resource.ResourceManager.FormatMessage("INVARGS", new Object[] { "" });
                    throw new OsaException(message, System.Web.Services.Protocols.SoapException.ClientFaultCode,
                        Resource.ResourceManager.FormatMessage("INVARGS", new Object[] { "" }));
                }
            }

          
            // To maintain backward compatibilty from OSA version 3.0-> 4.0 ,"equivalent-color"
            // property with OFF is map via "special-mode" property . which may contain multiple values also.
            // for eg; special-mode like A3=OFF MEMORY_BUFFER=OFF etc .
            // "special-mode property is a unordered string and contains comma separated values .
            // specialMode value need to be restore after check special-mode with equivalent-color
            if (Device.OSA40Model() && !(j is PrintJob))
            {
                // Writes the joined string into every special-mode property left after the walk,
                // so the stored job holds one comma-separated value.
                SetSpecialModeValues(_configdata.complex[0], specialModeValues);
            }
            // The job now holds the request tree, including every default and added element filled
            // in above.
            j.Elements = _configdata;

            if (log.IsInfoEnabled) 
              log.Info("SetJobElementsOperation::Execute_Impl() End ");

            return null;

        }
        /// <summary>
        /// Overwrites, does not append; each property named special-mode gets the same full string.
        /// </summary>
        private static void SetSpecialModeValues(COMPLEX_SET_TYPE setElements,string  specialModeValues)
        {
            for (int i = 0; i < setElements.property.Length; i++)
            {
                if (setElements.property[i].sysname.Equals("special-mode"))
                {
                    setElements.property[i].Value = specialModeValues;
                }
            }
        }

        /// <summary>
        /// Joins the values of all special-mode properties in order, comma-separated. Example:
        /// "A3=OFF" and "MEMORY_BUFFER=OFF" build ",A3=OFF,MEMORY_BUFFER=OFF", returned as
        /// "A3=OFF,MEMORY_BUFFER=OFF". With no such property it returns an empty string.
        /// </summary>
        private static string GetSpecialModeValues(COMPLEX_SET_TYPE setElements)
        {
            System.Text.StringBuilder values = new System.Text.StringBuilder();
            foreach (PROPERTY_SET_TYPE prop in setElements.property)
            {               
                if (prop.sysname.Equals("special-mode"))
                {  
                    values.Append(",");
                    values.Append(prop.Value);
                }
            }
            // Each value is written after a comma, so removing the first character drops only that
            // leading separator; a single empty value builds "," and returns "".
            if (!string.IsNullOrEmpty(values.ToString()))
            return values.ToString().Remove(0,1);
            else
            return values.ToString();
        }

        /// <summary>
        /// Takes original-source, original-size, send-size, exposure-mode, exposure-level,
        /// moire-reduction, rotation and resolution from the request into the job's stored
        /// elements. Each value is copied only when ValidatorJobParameters returns true; any fatal
        /// entry is raised by the final check.
        /// </summary>
        private void ValidateJobBuildParameters(Job j, XML_DOC_DSC_TYPE settableProperties)
        {
            // Copies the Build parameters from settableElements to configuration data
            SuperDuperComplexNestedStructureNavigationHelper navigator =
                new SuperDuperComplexNestedStructureNavigationHelper();
            COMPLEX_SET_TYPE holdComplex = j.Elements.complex[0];
            COMPLEX_SET_TYPE configComplex = _configdata.complex[0];

            // The name used to look up the description comes from the stored job's property, so
            // both trees must carry each of these properties.
            PROPERTY_SET_TYPE originalSource = navigator.LocateProperty("original-source", holdComplex, true);
            PROPERTY_SET_TYPE configOriginalSource = navigator.LocateProperty("original-source", configComplex, true);
            PROPERTY_DSC_TYPE orignalSourceProp = GetSettableProperty(settableProperties.complex[0].property, originalSource.sysname);
            // Checks the requested value against the description; a false result keeps the job's
            // current value and leaves an error entry.
            if (ValidatorJobParameters(orignalSourceProp, configOriginalSource))
            {
                originalSource.Value = configOriginalSource.Value;
            }

            PROPERTY_SET_TYPE originalSize = navigator.LocateProperty("original-size", holdComplex, true);
            PROPERTY_SET_TYPE configOriginalSize = navigator.LocateProperty("original-size", configComplex, true);
            PROPERTY_DSC_TYPE orignalSizeProp = GetSettableProperty(settableProperties.complex[0].property, originalSize.sysname);
            if (ValidatorJobParameters(orignalSizeProp, configOriginalSize))
            {
                originalSize.Value = configOriginalSize.Value;
            }

            PROPERTY_SET_TYPE sndsz = navigator.LocateProperty("send-size", holdComplex, true);
            PROPERTY_SET_TYPE cfgsndsz = navigator.LocateProperty("send-size", configComplex, true);
            PROPERTY_DSC_TYPE sndProp = GetSettableProperty(settableProperties.complex[0].property, sndsz.sysname);
            if (ValidatorJobParameters(sndProp, cfgsndsz))
            {
                sndsz.Value = cfgsndsz.Value;
            }


            PROPERTY_SET_TYPE exposureMode = navigator.LocateProperty("exposure-mode", holdComplex, true);
            PROPERTY_SET_TYPE configExposureMode = navigator.LocateProperty("exposure-mode", configComplex, true);
            PROPERTY_DSC_TYPE exposureModeProp = GetSettableProperty(settableProperties.complex[0].property, exposureMode.sysname);
            if (ValidatorJobParameters(exposureModeProp, configExposureMode))
            {
                exposureMode.Value = configExposureMode.Value;
            }

            PROPERTY_SET_TYPE exposureLevel = navigator.LocateProperty("exposure-level", holdComplex, true);
            PROPERTY_SET_TYPE configExposureLevel = navigator.LocateProperty("exposure-level", configComplex, true);
            PROPERTY_DSC_TYPE exposureLevelProp = GetSettableProperty(settableProperties.complex[0].property, exposureLevel.sysname);
            if (ValidatorJobParameters(exposureLevelProp, configExposureLevel))
            {
                exposureLevel.Value = configExposureLevel.Value;
            }

            PROPERTY_SET_TYPE moireReduction = navigator.LocateProperty("moire-reduction", holdComplex, true);
            PROPERTY_SET_TYPE configMoireReduction = navigator.LocateProperty("moire-reduction", configComplex, true);
            PROPERTY_DSC_TYPE moireReductionProp = GetSettableProperty(settableProperties.complex[0].property, moireReduction.sysname);
            if (ValidatorJobParameters(moireReductionProp, configMoireReduction))
            {
                moireReduction.Value = configMoireReduction.Value;
            }


            PROPERTY_SET_TYPE rotation = navigator.LocateProperty("rotation", holdComplex, true);
            PROPERTY_SET_TYPE configRotation = navigator.LocateProperty("rotation", configComplex, true);
            PROPERTY_DSC_TYPE rotationProp = GetSettableProperty(settableProperties.complex[0].property, rotation.sysname);
            if (ValidatorJobParameters(rotationProp, configRotation))
            {
                rotation.Value = configRotation.Value;
            }


            PROPERTY_SET_TYPE fileformat = navigator.LocateProperty("file-format", holdComplex, true);

            // For the COMPACT_PDF file formats the resolution depends on the file type,
            // so the requested resolution is not taken over for them.
            PROPERTY_SET_TYPE resolution = navigator.LocateProperty("resolution", holdComplex, true);
            PROPERTY_SET_TYPE configResolution = navigator.LocateProperty("resolution", configComplex, true);
            PROPERTY_DSC_TYPE resolutionProp = GetSettableProperty(settableProperties.complex[0].property, resolution.sysname);
            if (fileformat.Value != "COMPACT_PDF" && fileformat.Value != "COMPACT_PDF_ULTRA_FINE" && fileformat.Value != "ENCRYPT_COMPACT_PDF" && fileformat.Value != "ENCRYPT_COMPACT_PDF_ULTRA_FINE")
            {
                if (ValidatorJobParameters(resolutionProp, configResolution))
                {
                    resolution.Value = configResolution.Value;
                }
            }


            // Runs after all copies, so values that passed earlier stay in the stored elements
            // even when a later one leads to an exception here.
            ShowValidationDialogAndCheckException();
        }
        /// <summary>
        /// Does nothing when the list is empty. Otherwise it may show the dialog, then throws
        /// ARGSNOTVALID on the first fatal entry; with only non-fatal entries it returns normally.
        /// </summary>
        private void ShowValidationDialogAndCheckException()
        {
            if (errorList.Count > 0)
            {
                // The dialog is modal over the control panel, so the request waits until the
                // operator closes it.
                if (Device.ControlPanel.JobParamValidate == true)
                {
                    jobparmeterdialog = new JobParameterValidation(_JobId);
                    jobparmeterdialog.ShowDialog(Device.ControlPanel);
                }
                // The whole list is scanned, so one fatal entry is enough however many non-fatal
                // ones precede it.
                for (int i = 0; i < errorList.Count; i++)
                {
                    JobParameterErrorDetails error = (JobParameterErrorDetails)errorList[i];
                    if (error.throwException)
                    {   
                        String message = Resource.ResourceManager.FormatMessage("ARGSNOTVALID", new Object[] { string.Empty });
                        throw new OsaException(message, System.Web.Services.Protocols.SoapException.ClientFaultCode, Resource.ResourceManager.FormatMessage("INVARGS", new Object[] { string.Empty }));
                    }
                }
            }
        }

        /// <summary>
        /// Linear search by sysname; returns the first match or null.
        /// </summary>
        private static PROPERTY_DSC_TYPE GetSettableProperty(
            PROPERTY_DSC_TYPE[] settableProps, string name)
        {
            foreach (PROPERTY_DSC_TYPE p in settableProps)
            {
                if (name == p.sysname)
                    return p;
            }
            return null;
        }

        /// <summary>
        /// Records complexes in the request that the description lacks (Extra) and complex names
        /// repeated among siblings (Duplicate), all non-fatal. It recurses only into complexes that
        /// exist in the description.
        /// </summary>
        private static void CheckComplexToFind(COMPLEX_SET_TYPE setElements,
            COMPLEX_DSC_TYPE settableElements)
        {
            if (setElements == null)
                return;

            for (int i = 0; i < setElements.complex.Length; i++)
            {
                COMPLEX_SET_TYPE complex = setElements.complex[i];
                // Compared against the children of the matching description level, so the same
                // name at a different depth does not count as found.
                COMPLEX_DSC_TYPE settableComplex = FindSettableComplex(complex.sysname, settableElements);
                if (settableComplex == null)
                {
                    PopulateJobParameterError(complex.sysname, "Complex", Generic.JobParameterMsg_ExtraParameter, false);
                }

                // duplicate test
                for (int j = i; j < setElements.complex.Length; j++)
                {
                    // j starts at i, so only later siblings are compared. A name present three
                    // times adds entries for the pairs (0,1), (0,2) and (1,2): three in all.
                    if (i != j)
                    {
                        COMPLEX_SET_TYPE complexDup = setElements.complex[j];
                        if (complex.sysname.CompareTo(complexDup.sysname) == 0)
                        {
                            PopulateJobParameterError(complexDup.sysname, "Complex", Generic.JobParameterMsg_DuplicateParameter, false);
                        }
                    }
                }

                // recurse in case the given <complex> element embeds other <complex> elements
                if (complex.complex != null && settableComplex != null)
                    CheckComplexToFind(complex, settableComplex);
            }
        }

        /// <summary>
        /// Property counterpart of CheckComplexToFind: records request properties missing from the
        /// description and repeated names, both non-fatal, at one level only.
        /// </summary>
        private static void CheckPropertiesToFind(COMPLEX_SET_TYPE setComplex,
            COMPLEX_DSC_TYPE settableComplex)
        {
            for (int i = 0; i < setComplex.property.Length; i++)
            {
                PROPERTY_SET_TYPE property = setComplex.property[i];
                bool ok = FindSettableProperty(property.sysname, settableComplex);
                if (ok == false)
                {
                    PopulateJobParameterError(property.sysname, property.Value, Generic.JobParameterMsg_ExtraParameter, false);
                }

                // duplicate test
                for (int j = i; j < setComplex.property.Length; j++)
                {
                    // Unlike the complex check, the break stops after the first later copy, so a
                    // name present three times adds two duplicate entries (from positions 0 and
                    // 1).
                    if (i != j)
                    {
                        PROPERTY_SET_TYPE propertyDup = setComplex.property[j];
                        if (property.sysname.CompareTo(propertyDup.sysname) == 0)
                        {
                            // Records the first occurrence's name and value, not the later copy's.
                            PopulateJobParameterError(property.sysname, property.Value, Generic.JobParameterMsg_DuplicateParameter, false);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first description child whose sysname equals the name, or null; CompareTo is
        /// culture-aware, not ordinal.
        /// </summary>
        private static COMPLEX_DSC_TYPE FindSettableComplex(
            string setComplexName, COMPLEX_DSC_TYPE settableComplex)
        {
            COMPLEX_DSC_TYPE property = null;
            foreach (COMPLEX_DSC_TYPE c in settableComplex.complex)
            {
                if (setComplexName.CompareTo(c.sysname) == 0)
                {
                    property = c;
                    break;
                }
            }
            return property;
        }

        /// <summary>
        /// True when some property at this description level has the same sysname.
        /// </summary>
        private static bool FindSettableProperty(string setPropertyName,
            COMPLEX_DSC_TYPE settableComplex)
        {
            bool found = false;
            foreach (PROPERTY_DSC_TYPE p in settableComplex.property)
            {
                if (setPropertyName.CompareTo(p.sysname) == 0)
                {
                    found = true;
                    break;
                }
            }
            return found;
        }

        /// <summary>
        /// Checks each retention-password in the request: null or empty passes; otherwise it must
        /// be 5 to 8 characters long and convertible to Int64. Examples: "12345" passes, "1234"
        /// fails on length, "5a23412" fails on conversion.
        /// </summary>
        private bool ValidateRetentionPassword()
        {
            bool isValid = true;
            foreach (COMPLEX_SET_TYPE complexset in _configdata.complex)
            {
                foreach (PROPERTY_SET_TYPE propertyset in complexset.property)
                {
                    if (propertyset.sysname == "retention-password")
                    {
                        // The break leaves the inner loop, so only the first retention-password of
                        // each complex is checked; later complexes are still scanned.
                        if (propertyset.Value == null || propertyset.Value.Length == 0)
                        {
                            break;// Its valid only in case of NULL || NULL length.
                        }
                        else
                        {
                            //If the length of the <retention-password> is
                            //less than 5 or more than 8, the OSA responds with a return code of "UT_INVALID_ARGUMENTS"
                            if (propertyset.Value.Length < 5 || propertyset.Value.Length > 8)
                            {
                                // A length failure returns at once, without scanning further
                                // complexes.
                                return false;        // Invalid Sitation
                            }
                            //In case of string 5a23412 it breaks and generate fault
                            //OSA HTML Control Panel responds with a return code of "UT_INVALID_ARGUMENTS"
                            try
                            {
                                // Converted only to test the format; the number itself is
                                // discarded.
                                Convert.ToInt64(propertyset.Value, CultureInfo.InvariantCulture);
                            }
                            catch (ArgumentException ae)
                            {
                                if (log.IsErrorEnabled)
                                    log.Error(ae.Message, ae);
                            // A conversion failure marks the result invalid but lets the scan go
                            // on to the next complex.
                            isValid = false;
                            }
                            catch (FormatException fe)
                            {
                                if (log.IsErrorEnabled)
                                    log.Error(fe.Message, fe);
                            isValid = false;
                            }
                            catch (OverflowException oe)
                            {
                                if (log.IsErrorEnabled)
                                    log.Error(oe.Message, oe);
                            isValid = false;
                            }
                            // Stops looking for more retention-password properties in this complex
                            // once one has been checked.
                            break; //Found the cell
                        }
                    }                    
                }
            }
            return isValid;
        }

        /// <summary>
        /// Handles one description level: its properties, then each child complex and that child's
        /// properties, then recurses for each grandchild. A null description returns without
        /// changing the request.
        /// </summary>
        private void CheckComplexAndAssign(COMPLEX_DSC_TYPE settableElements,
            COMPLEX_SET_TYPE setElements)
        {
            if (settableElements == null)
            {
                return;
            }

            CheckPropertiesAndAssign(settableElements, setElements);

            if (settableElements.complex == null)
            {
                return;
            }
            foreach (COMPLEX_DSC_TYPE child in settableElements.complex)
            {
                // Reset per child, so the protocol filter applies only beneath the delivery-info
                // complex.
                bool checkTransferProtocol = false;
                String transferProtocol = "FTP";
                SuperDuperComplexNestedStructureNavigationHelper navigator =
                    new SuperDuperComplexNestedStructureNavigationHelper();
                if (child.sysname.CompareTo("delivery-info") == 0)
                {
                    checkTransferProtocol = true;

                    // transfer-protocol is read from the level that contains delivery-info, not
                    // from inside it; without a usable value the filter uses FTP.
                    PROPERTY_SET_TYPE p =
                        navigator.LocateProperty("transfer-protocol", setElements, true);
                    if (p != null && p.Value != null)
                    {
                        transferProtocol = p.Value;
                    }
                }
                // A complex element that the request leaves out is added empty, so it gets the
                // description's defaults.
                COMPLEX_SET_TYPE correspondingSetElement = LocateOrAddComplex(navigator, child.sysname, setElements);
                CheckPropertiesAndAssign(child, correspondingSetElement);

                if (child != null)
                {
                    // With the filter on, protocol FTP keeps only ftp-destination, HTTP only
                    // http-destination and SMB only smb-destination; any other protocol keeps
                    // every grandchild. Example: protocol "HTTP" and "ftp-destination" fail the
                    // second clause, so that destination is neither added nor checked.
                    foreach (COMPLEX_DSC_TYPE grandchild in child.complex)
                    {
                        // if check transfer protocol, skip the destinations that do not
                        // belong to the value specified in transfer protocol
                        if (!checkTransferProtocol ||
                            (transferProtocol.CompareTo("FTP") != 0 ||
                            grandchild.sysname.CompareTo("ftp-destination") == 0) &&
                            (transferProtocol.CompareTo("HTTP") != 0 ||
                            grandchild.sysname.CompareTo("http-destination") == 0) &&
                            (transferProtocol.CompareTo("SMB") != 0 ||
                            grandchild.sysname.CompareTo("smb-destination") == 0))
                        {
                            // recurse
                            COMPLEX_SET_TYPE correspondingSetElement2 =
                                LocateOrAddComplex(navigator, grandchild.sysname, correspondingSetElement);
                            // The recursion handles the grandchild's own properties first, then
                            // its children, with a fresh filter state.
                            CheckComplexAndAssign(grandchild, correspondingSetElement2);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Returns the request's complex element with this name under parent. When the request
        /// leaves it out, an empty one is appended to parent and returned.
        /// </summary>
        private static COMPLEX_SET_TYPE LocateOrAddComplex(SuperDuperComplexNestedStructureNavigationHelper navigator,
            String sysname, COMPLEX_SET_TYPE parent)
        {
            // Searches only the direct children of parent.
            COMPLEX_SET_TYPE complex = navigator.LocateComplex(sysname, parent);
            if (complex == null)
            {
                complex = new COMPLEX_SET_TYPE();
                complex.sysname = sysname;
                // Works when the parent has no children yet. Example: two children become three,
                // the new one at index 2; none becomes an array of one.
                COMPLEX_SET_TYPE[] children = parent.complex ?? new COMPLEX_SET_TYPE[0];
                // Array.Resize makes a new array, so the result must be assigned back to
                // parent.complex for the element to be seen.
                Array.Resize(ref children, children.Length + 1);
                children[children.Length - 1] = complex;
                parent.complex = children;
            }
            return complex;
        }

        /// <summary>
        ///     Verifies if all required properties are filled on,
        ///     checks for duplicates as well.
        ///     If no value present for given property type, use the dscType's default value.
        /// </summary>
        private static void CheckPropertiesAndAssign(COMPLEX_DSC_TYPE settableProperties,
            COMPLEX_SET_TYPE setProperties)
        {

            // A request complex without properties gets a full set of defaults from the
            // description, each validated as it is added; the required-value check below does not
            // run in this branch.
            if (setProperties.property == null)
            {
                int i = 0;
                if (settableProperties.property == null)
                    return;

                // Sized and ordered exactly like the description's properties.
                setProperties.property = new PROPERTY_SET_TYPE[settableProperties.property.Length];
                foreach (PROPERTY_DSC_TYPE dscPropType in settableProperties.property)
                {
                    PROPERTY_SET_TYPE propertySet = new PROPERTY_SET_TYPE();
                    propertySet.sysname = dscPropType.sysname;
                    propertySet.Value = dscPropType.value;
                    setProperties.property[i++] = propertySet;
                    // The result is ignored; a failure only leaves an entry in the error list.
                    ValidatorJobParameters(dscPropType, propertySet);
                }
                return;
            }

            // Extra and duplicate names are recorded before the array is replaced, because
            // afterwards only described properties remain.
            CheckPropertiesToFind(setProperties, settableProperties);

            // traverse the settable properties and look for a way to provide missing properties
            int prop_index = 0;
            {
                // The rebuilt array follows the description order and has one slot per described
                // property, so request properties the description lacks are dropped and only one
                // copy of each name is kept.
                PROPERTY_SET_TYPE[] newCopy = new PROPERTY_SET_TYPE[settableProperties.property.Length];
                foreach (PROPERTY_DSC_TYPE dscPropType in settableProperties.property)
                {
                    SuperDuperComplexNestedStructureNavigationHelper navigator =
                        new SuperDuperComplexNestedStructureNavigationHelper();
                    PROPERTY_SET_TYPE correspondingProperty =
                        navigator.LocateProperty(dscPropType.sysname, setProperties, true);
                    // A property absent from the request is created with the description's default
                    // value.
                    if (correspondingProperty == null)
                    {
                        correspondingProperty = new PROPERTY_SET_TYPE();
                        correspondingProperty.sysname = dscPropType.sysname;
                        correspondingProperty.Value = dscPropType.value;
                    }
                   
                    bool ignoreError = false;
                    bool skipParameterValidation = false ;
                    // A required property (minOccurs not "0") with no value is a fatal error,
                    // unless it is a string with a minLength constraint of "0". Example: required
                    // "name" with empty value and minLength "0" stays empty and passes, because
                    // length checks ignore empty values.
                    if (dscPropType.minOccurs != "0" &&
                        (String.IsNullOrEmpty(correspondingProperty.Value)))
                    {

                        // SetDscOperation: minLength = 0 is not handled for parameter with minOccurs = 0
                        if (dscPropType.isType.ToString() == "string")
                        {
                            // Only a minLength constraint whose value is exactly "0" clears the
                            // error.
                            foreach (ELEMENT_CONSTRAINT_TYPE c in dscPropType.appInfo)
                            {
                                if (c.name.ToString() == "minLength" && c.Value == "0")
                                {
                                    ignoreError = true;
                                }
                            }
                        }

                        // A missing required value is not also validated, so it produces one entry
                        // rather than a second type error.
                        if (ignoreError == false)
                        {
                            PopulateJobParameterError(correspondingProperty.sysname, "-", Generic.JobParameterMsg_RequiredParameter, true);
                            skipParameterValidation = true ;
                        }
                    }
                    else if (String.IsNullOrEmpty(correspondingProperty.Value))
                    {
                        // An optional property sent empty takes the description's default.
                        correspondingProperty.Value = dscPropType.value;
                    }

                    // Kept even when it is in error, so every slot of the new array is filled.
                    newCopy.SetValue(correspondingProperty, prop_index);

                    if (skipParameterValidation == false)
                    {
                        ValidatorJobParameters(dscPropType, correspondingProperty);
                    }

                    prop_index++;
                }
                // Replaces the request's array; the old array's order and extra entries are gone.
                setProperties.property = newCopy;
            }
        }

        /// <summary>
        /// Returns false for a list value that is not allowed, a failed integer range check or a
        /// failed string length check. A bool value that is not allowed adds a fatal error and
        /// leaves through the break with true. Types other than list, integer, bool and string are
        /// not checked.
        /// </summary>
        private static bool ValidatorJobParameters(PROPERTY_DSC_TYPE settableProperty, PROPERTY_SET_TYPE setProperty)
        {
                // Starts true, so the default branch and a null allowed-value list or constraint
                // list report success.
                bool returnBoolean = true;
                switch (settableProperty.isType.ToString())
                {
                    // List values must match an allowed value exactly, with case.
                    case "list":
                        if (settableProperty.allowedValueList != null)
                        {
                            foreach (String allowedValue in settableProperty.allowedValueList)
                            {
                                if (setProperty.Value == allowedValue)
                                {
                                    return true;
                                }
                            }
                            // Reached only when no allowed value matched; the entry is fatal.
                            PopulateJobParameterError(setProperty.sysname, setProperty.Value, Generic.JobParameterMsg_UndefinedValue, true);
                            returnBoolean = false;
                        }
                        break;
                    // Each minValue or maxValue constraint is checked against the value converted
                    // to Int32; constraints with other names are converted but not compared.
                    case "integer":
                        if (settableProperty.appInfo != null)
                        {
                            foreach (ELEMENT_CONSTRAINT_TYPE constraint in settableProperty.appInfo)
                            {
                                // ArgumentException is handled from here.
                                try
                                {
                                    String propertyname = constraint.name.ToString();                                    
                                    // Convert.ToInt32 turns a null string into 0, so a null value
                                    // is compared as 0, while an empty or non-numeric one throws
                                    // FormatException and is reported below.
                                    Int32 valueFromJobStructure = Convert.ToInt32(setProperty.Value, CultureInfo.InvariantCulture);
                                    Int32 expectedPropertyValue = Convert.ToInt32(constraint.Value, CultureInfo.InvariantCulture);
                                    if (propertyname.CompareTo("minValue") == 0)
                                    {
                                        if (valueFromJobStructure < expectedPropertyValue)
                                        {
                                            // Out of range for pages-per-file is recorded as
                                            // non-fatal; every other integer property gets a fatal
                                            // entry.
                                            if (setProperty.sysname.CompareTo("pages-per-file") == 0) //case 1660
                                            {
                                                PopulateJobParameterError(setProperty.sysname, setProperty.Value, Generic.JobParameterMsg_OutofRange, false);
                                                returnBoolean = false;
                                            }
                                            else
                                            {
                                                PopulateJobParameterError(setProperty.sysname, setProperty.Value, Generic.JobParameterMsg_OutofRange, true);
                                                returnBoolean = false;
                                            }
                                        }
                                    }
                                    else if (propertyname.CompareTo("maxValue") == 0)
                                    {
                                        if (valueFromJobStructure > expectedPropertyValue)
                                        {
                                            if (setProperty.sysname.CompareTo("pages-per-file") == 0) //case 1660
                                            {
                                                PopulateJobParameterError(setProperty.sysname, setProperty.Value, Generic.JobParameterMsg_OutofRange, false);
                                                returnBoolean = false;
                                            }
                                            else
                                            {
                                                PopulateJobParameterError(setProperty.sysname, setProperty.Value, Generic.JobParameterMsg_OutofRange, true);
                                                returnBoolean = false;
                                            }
                                        }
                                    }
                                }
                                
                                catch (ArgumentException ae)
                                {
                                    if (log.IsErrorEnabled)
                                        log.Error(ae.Message);
                                    // The break ends the constraint loop after the first
                                    // conversion failure, and returnBoolean is not set false here,
                                    // so the method can still return true.
                                    PopulateJobParameterError(setProperty.sysname, setProperty.Value, Generic.JobParameterMsg_NotNumeric, true);
                                    break;
                                }
                                catch (FormatException fe)
                                {
                                    if (log.IsErrorEnabled)
                                        log.Error(fe.Message);
                                    PopulateJobParameterError(setProperty.sysname, setProperty.Value, Generic.JobParameterMsg_NotNumeric, true);
                                    break;
                                }
                                catch (OverflowException oe)
                                {
                                    if (log.IsErrorEnabled)
                                        log.Error(oe.Message);
                                    // A value too large for Int32 is reported as out of range, not
                                    // as non-numeric.
                                    PopulateJobParameterError(setProperty.sysname, setProperty.Value, Generic.JobParameterMsg_OutofRange, true);
                                    break;
                                }
                            }
                        }
                        break;

                    // Accepts the allowed value in all-upper or all-lower form only. Example:
                    // allowed "true" admits "TRUE" and "true" but not "True".
                    case "bool":
                        if (settableProperty.allowedValueList != null)
                        {
                            foreach (String allowedValue in settableProperty.allowedValueList)
                            {
                                if (setProperty.Value == allowedValue.ToUpperInvariant() || setProperty.Value == allowedValue.ToLowerInvariant())
                                {
                                    return true;
                                }
                            }
                            // A mismatch records a fatal entry but leaves returnBoolean true.
                            PopulateJobParameterError(setProperty.sysname, setProperty.Value, Generic.JobParameterMsg_UndefinedValue_Bool, true);
                        }
                        break;

                    case "string":
                        if (settableProperty.appInfo != null)
                        {
                            foreach (ELEMENT_CONSTRAINT_TYPE constraint in settableProperty.appInfo)
                            {
                                //If constraint value is out of range of Int32 than Convert.ToInt32 will throw OverFlowException
                                String propertyname = constraint.name.ToString();
                                // This conversion is outside any try, so a non-numeric or
                                // oversized constraint value propagates out of the method.
                                Int32 expectedPropertyValue = Convert.ToInt32(constraint.Value, CultureInfo.InvariantCulture);
                                if (propertyname.CompareTo("minLength") == 0)
                                {
                                    // Empty or null values skip the length checks, so minLength
                                    // never rejects an empty string.
                                    if (!String.IsNullOrEmpty(setProperty.Value) && setProperty.Value.Length < expectedPropertyValue)
                                    {
                                        PopulateJobParameterError(setProperty.sysname, setProperty.Value, Generic.JobParameterMsg_StringTooShort, true);
                                        returnBoolean = false;
                                    }
                                }
                                else if (propertyname.CompareTo("maxLength") == 0)
                                {
                                    if (!String.IsNullOrEmpty(setProperty.Value) && setProperty.Value.Length > expectedPropertyValue)
                                    {
                                        PopulateJobParameterError(setProperty.sysname, setProperty.Value, Generic.JobParameterMsg_StringTooLong, true);
                                        returnBoolean = false;
                                    }
                                }
                            }
                        }
                        break;
                    // Types other than list, integer, bool and string are accepted unchecked.
                    default:
                        break;
                }
                return returnBoolean;
            
            
        }

        /// <summary>
        /// Appends one entry to the static list; the flag decides whether
        /// ShowValidationDialogAndCheckException will throw for it.
        /// </summary>
        private static void PopulateJobParameterError(string propertyName, string propertyValue, string details, bool throwException)
        {
            JobParameterErrorDetails error;
            error.errorDetails = details;
            error.propertyValue = propertyValue ;
            error.propertyName = propertyName;
            error.throwException = throwException;
            errorList.Add(error);
        }
    }
}
