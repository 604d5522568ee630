/*
 * Simulates a device scan job: it reads scan and delivery settings from the job's nested Elements
 * tree, checks them, runs the interactive scan flow and copies a prepared sample image to an FTP,
 * HTTP or SMB destination. The property getters are the only read path; each picks a hyphenated
 * name under fixed child indexes, or a camel-case name when IseOSA is set, and most upper-case
 * what they return. ValidateDeliveryInfo and ValidateJobParameters run the checks, ExecuteJob
 * drives dialogs, cancellation and _sendScannedImage, and PrepareJobResults or
 * PrepareNativeJobResults build the result. The file counter and jobBuildEnabled carry state
 * between these calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using OsaSimulator.Events;
using OsaSimulator.UI;
using OsaSimulator.Utility;
using System.Windows.Forms;
using System.Threading;
using static OsaSimulator.Resource;
using log4net;
using System.IO;
using System.Diagnostics;
using OSARemotableTypes;
using OsaSimulator;
using System.Web.Services.Protocols;
using System.Globalization;
using System.Net;
using System.Net.NetworkInformation;
using System.Security;


namespace OsaSimulator.Core
{
    /// <summary>
    /// Simulated scan job: validates the scan settings and delivers the scanned image.
    /// </summary>
    public class ScanJob : Job
    {
        /// <summary>
        /// Every scan job starts with a page count of one; PageCount comes from Job and is not
        /// otherwise assigned in this class.
        /// </summary>
        public ScanJob()
        {
           PageCount = 1;
        }

        #region Properties

        /// <summary>
        /// Takes the identifier built by Job and stamps its job type as SCAN before returning it,
        /// so events, results and the colour-mode model lookups all see a scan job type whatever
        /// the base class set.
        /// </summary>
        public override OSA_JOB_ID_TYPE JobId
        {
            get
            {
                OSA_JOB_ID_TYPE jobid = base.JobId;
                jobid.jobtype = E_MFP_JOB_TYPE.SCAN;
                return jobid;
            }
        }

        /// <summary>
        /// Pattern shared by the setting getters below: start at Elements.complex[0], the
        /// scan-settings group, look up the hyphenated name when IseOSA is false and the camel-case
        /// name when it is true, then upper-case the value. Here a missing property gives null and
        /// the case change is skipped, so a request value of full_color comes back as FULL_COLOR
        /// and the later equality tests against upper-case constants match.
        /// </summary>
        public PROPERTY_SET_TYPE ColorMode
        {
            get
            {
                // Every getter in this region starts from this first child group; the delivery,
                // FTP, SMB and HTTP settings are reached by further fixed indexes below it.
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE colorMode = null;
                if (!IseOSA)
                {
                    colorMode = helper.LocateProperty("color-mode", scanelements, true);
                }
                else
                {
                    colorMode = helper.LocateProperty("ColorMode", scanelements, true);
                }
                if (null != colorMode)
                {
                    //convert to :Upper
                    string newColormodeValue = colorMode.Value.ToUpper(CultureInfo.InvariantCulture);
                    colorMode.Value = newColormodeValue;
                }
                return colorMode;
            }
        }

        /// <summary>
        /// Returns the resolution as found, without a case change; resolutions are digit strings
        /// such as 300 and are compared as text by the series checks. Null when the property is
        /// absent.
        /// </summary>
        public PROPERTY_SET_TYPE Resolution
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE resolution = null;
                if (!IseOSA)
                {
                    resolution = helper.LocateProperty("resolution", scanelements, true);
                }
                else
                {
                    resolution = helper.LocateProperty("Resolution", scanelements, true);
                }

                return resolution;
            }
        }

        /// <summary>
        /// For a DF scan job no lookup happens and null is returned; otherwise the value is
        /// upper-cased. The same DF gate appears on send size, exposure level and mode, duplex mode
        /// and direction, source, special mode, next-scan dialog and pages per file, so all of them
        /// are null on such a job.
        /// </summary>
        public PROPERTY_SET_TYPE OriginalSize
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE originalsize = null;
                if (!Device.IsDFScanjob)
                {
                    if (!IseOSA)
                    {
                        originalsize = helper.LocateProperty("original-size", scanelements, true);
                    }
                    else
                    {
                        originalsize = helper.LocateProperty("OriginalSize", scanelements, true);
                    }
                    //convert to Upper
                    string newOriginalsize = originalsize.Value.ToUpper(CultureInfo.InvariantCulture);
                    originalsize.Value = newOriginalsize;
                }
                return originalsize;
            }
        }

        /// <summary>
        /// Same DF gate and upper-casing as OriginalSize; ValidateJobParameters compares the result
        /// with a size list that differs from the original-size list only by lacking BUSINESS_CARD.
        /// </summary>
        public PROPERTY_SET_TYPE SendSize
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE sendsize = null;
                if (!Device.IsDFScanjob)
                {
                    if (!IseOSA)
                    {
                        sendsize = helper.LocateProperty("send-size", scanelements, true);
                    }
                    else
                    {
                        sendsize = helper.LocateProperty("SendSize", scanelements, true);
                    }
                    //convert to Upper
                    string newSendsize = sendsize.Value.ToUpper(CultureInfo.InvariantCulture);
                    sendsize.Value = newSendsize;
                }
                return sendsize;
            }
        }

        /// <summary>
        /// Exposure level is a digit string, so upper-casing leaves it as it is.
        /// ValidateJobParameters accepts only 0 to 5, and CheckValidCombination pairs the level
        /// with the exposure mode.
        /// </summary>
        public PROPERTY_SET_TYPE ExposureLevel
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE exposurelevel = null;

                if (!Device.IsDFScanjob)
                {
                    if (!IseOSA)
                    {
                        exposurelevel = helper.LocateProperty("exposure-level", scanelements, true);
                    }
                    else
                    {
                        exposurelevel = helper.LocateProperty("ExposureLevel", scanelements, true);
                    }
                    //convert to Upper
                    string newExposurelevel = exposurelevel.Value.ToUpper(CultureInfo.InvariantCulture);
                    exposurelevel.Value = newExposurelevel;
                }

                return exposurelevel;
            }
        }

        /// <summary>
        /// Upper-cased so the exact-match switch in CheckValidCombination, which lists names such
        /// as TEXT_PHOTO and MAP, can match a request sent in lower case.
        /// </summary>
        public PROPERTY_SET_TYPE ExposureMode
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE exposuremode = null;
                if (!Device.IsDFScanjob)
                {
                    if (!IseOSA)
                    {
                        exposuremode = helper.LocateProperty("exposure-mode", scanelements, true);
                    }
                    else
                    {
                        exposuremode = helper.LocateProperty("ExposureMode", scanelements, true);
                    }
                    //convert to Upper
                    string newExposuremode = exposuremode.Value.ToUpper(CultureInfo.InvariantCulture);
                    exposuremode.Value = newExposuremode;
                }

                return exposuremode;
            }
        }

        /// <summary>
        /// Has no IseOSA name: when IseOSA is true the getter returns null without a lookup.
        /// CheckArgumentsForOtherSeries reads the value only when IseOSA is false and the model is
        /// not OSA40Model, which matches this gap.
        /// </summary>
        public PROPERTY_SET_TYPE MoireReduction
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE moireReduction = null;
                if (!IseOSA)
                {
                    moireReduction = helper.LocateProperty("moire-reduction", scanelements, true);
                    //convert to Upper
                    string newMoireReduction = moireReduction.Value.ToUpper(CultureInfo.InvariantCulture);
                    moireReduction.Value = newMoireReduction;
                }
                return moireReduction;
            }
        }

        /// <summary>
        /// DF-gated and upper-cased; ValidateJobParameters accepts SIMPLEX or DUPLEX, and
        /// CheckValidCombination allows DUPLEX only with the AUTO or FEEDER source.
        /// </summary>
        public PROPERTY_SET_TYPE DuplexMode
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE duplexmode = null;
                if (!Device.IsDFScanjob)
                {
                    if (!IseOSA)
                    {
                        duplexmode = helper.LocateProperty("duplex-mode", scanelements, true);
                    }
                    else
                    {
                        duplexmode = helper.LocateProperty("DuplexMode", scanelements, true);
                    }
                    //convert to Upper
                    string newDuplexmode = duplexmode.Value.ToUpper(CultureInfo.InvariantCulture);
                    duplexmode.Value = newDuplexmode;
                }
                return duplexmode;
            }
        }

        /// <summary>
        /// DF-gated and upper-cased; the accepted binding directions are BOOK and TABLET.
        /// </summary>
        public PROPERTY_SET_TYPE DuplexDir
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE duplexdir = null;
                if (!Device.IsDFScanjob)
                {
                    if (!IseOSA)
                    {
                        duplexdir = helper.LocateProperty("duplex-dir", scanelements, true);
                    }
                    else
                    {
                        duplexdir = helper.LocateProperty("DuplexDir", scanelements, true);
                    }
                    //convert to Upper
                    string newDuplexdir = duplexdir.Value.ToUpper(CultureInfo.InvariantCulture);
                    duplexdir.Value = newDuplexdir;
                }
                return duplexdir;
            }
        }

        /// <summary>
        /// Not DF-gated, so every job type reads it; after validation the upper-cased value is one
        /// of NONE, MH, MR, MMR or JPEG and decides both the series checks and the colour-mode
        /// pairing in CheckValidCombination.
        /// </summary>
        public PROPERTY_SET_TYPE Compression
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE compression = null;
                if (!IseOSA)
                {
                    compression = helper.LocateProperty("compression", scanelements, true);
                }
                else
                {
                    compression = helper.LocateProperty("Compression", scanelements, true);
                }
                //convert to Upper
                string newCompression = compression.Value.ToUpper(CultureInfo.InvariantCulture);
                compression.Value = newCompression;
                return compression;
            }
        }

        /// <summary>
        /// Read by CheckArgumentsForOtherSeries except on the two device names excluded there; the
        /// accepted ratios are LOW, MIDDLE, HIGH and PRIORITY_BLACK, matched exactly after
        /// upper-casing.
        /// </summary>
        public PROPERTY_SET_TYPE CompressionRatio
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE compressionRatio = null;
                if (!IseOSA)
                {
                    compressionRatio = helper.LocateProperty("compression-ratio", scanelements, true);
                }
                else
                {
                    compressionRatio = helper.LocateProperty("CompressionRatio", scanelements, true);
                }
                //convert to Upper
                string newCompressionRatio = compressionRatio.Value.ToUpper(CultureInfo.InvariantCulture);
                compressionRatio.Value = newCompressionRatio;
                return compressionRatio;
            }
        }


        /// <summary>
        /// Keeps the password in the case it was sent, since no upper-casing is applied. Only the
        /// IseOSA value is cut to its first 32 characters, so a 40-character value keeps characters
        /// 0 to 31. CheckArgumentsForOtherSeries requires the property to exist but does not
        /// inspect its text.
        /// </summary>
        public PROPERTY_SET_TYPE PDFPassword
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE pdfPassword = null;
                if (!IseOSA)
                {
                    pdfPassword = helper.LocateProperty("pdf-password", scanelements, true);
                }
                else
                {
                    pdfPassword = helper.LocateProperty("PdfPassword", scanelements, true);
                    //for eOSA, the password is limited to 32 characters.
                    if (pdfPassword.Value != null && pdfPassword.Value.Length > 32)
                    {
                        String tempPasswd = pdfPassword.Value.Substring(0, 32);
                        pdfPassword.Value = tempPasswd;
                    }
                }
                return pdfPassword;
            }
        }

        /// <summary>
        /// The upper-cased rotation selects the sample file in getSourcePathofScannedFile, where
        /// ROT_90 picks the rot90_ variants; ValidateJobParameters allows only ROT_OFF and ROT_90.
        /// </summary>
        public PROPERTY_SET_TYPE Rotation
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE rotation = null;
                if (!IseOSA)
                {
                    rotation = helper.LocateProperty("rotation", scanelements, true);
                }
                else
                {
                    rotation = helper.LocateProperty("Rotation", scanelements, true);
                }
                //convert to Upper
                string newRotation = rotation.Value.ToUpper(CultureInfo.InvariantCulture);
                rotation.Value = newRotation;

                return rotation;
            }
        }

        /// <summary>
        /// DF-gated and upper-cased; AUTO, FEEDER and PLATEN are the accepted sources, and PLATEN
        /// also routes ExecuteJob into the CustomScan prompt or the job-build path.
        /// </summary>
        public PROPERTY_SET_TYPE OriginalSource
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE originalsource = null;
                if (!Device.IsDFScanjob)
                {
                    if (!IseOSA)
                    {
                        originalsource = helper.LocateProperty("original-source", scanelements, true);
                    }
                    else
                    {
                        originalsource = helper.LocateProperty("OriginalSource", scanelements, true);
                    }
                    //convert to Upper
                    string newOriginalsource = originalsource.Value.ToUpper(CultureInfo.InvariantCulture);
                    originalsource.Value = newOriginalsource;
                }
                return originalsource;
            }
        }

        /// <summary>
        /// DF-gated and upper-cased. Consumers match it differently: IsNextScanJobBuildEnabled
        /// needs JOB_BUILD or JOB_BUILD_MIXED_SOURCE exactly, while ValidateJobParameters and
        /// ExecuteJob test for substrings with Contains.
        /// </summary>
        public PROPERTY_SET_TYPE SpecialMode
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE specialmode = null;
                if (!Device.IsDFScanjob)
                {
                    if (!IseOSA)
                    {
                        specialmode = helper.LocateProperty("special-mode", scanelements, true);
                    }
                    else
                    {
                        specialmode = helper.LocateProperty("SpecialMode", scanelements, true);
                    }
                    //convert to Upper
                    string newSpecialmode = specialmode.Value.ToUpper(CultureInfo.InvariantCulture);
                    specialmode.Value = newSpecialmode;
                }
                return specialmode;
            }
        }
        /// <summary>
        /// Unlike its neighbours, the non-IseOSA name is looked up one level deeper, in the first
        /// child group of the scan settings, while the IseOSA name stays at the scan-settings
        /// level. The job-build methods compare the result with TRUE.
        /// </summary>
        public PROPERTY_SET_TYPE NextScanDialog
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE nextScanDialog = null;
                if (!Device.IsDFScanjob)
                {
                    if (!IseOSA)
                    {
                        COMPLEX_SET_TYPE specialelements = scanelements.complex[0];
                        nextScanDialog = helper.LocateProperty("next-scan-dialog", specialelements, true);
                    }
                    else
                    {
                        nextScanDialog = helper.LocateProperty("NextScanDialog", scanelements, true);
                    }
                    //convert to Upper
                    string newNextScanDialog = nextScanDialog.Value.ToUpper(CultureInfo.InvariantCulture);
                    nextScanDialog.Value = newNextScanDialog;
                }
                return nextScanDialog;
            }
        }

        /// <summary>
        /// Only consulted on OSA40Model devices. Because the value is upper-cased here, a request
        /// value true reaches callers as TRUE; ExecuteJob lower-cases it again before comparing
        /// with true.
        /// </summary>
        public PROPERTY_SET_TYPE Preview
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE preview = null;
                if (!IseOSA)
                {
                    preview = helper.LocateProperty("preview", scanelements, true);
                }
                else
                {
                    preview = helper.LocateProperty("Preview", scanelements, true);
                }
                //convert to Upper
                string newPreview = preview.Value.ToUpper(CultureInfo.InvariantCulture);
                preview.Value = newPreview;
                return preview;
            }
        }

        /// <summary>
        /// Starts from a fresh default property whose value is ftp, and both lookups fall back to
        /// it through the null-coalescing operator, so this getter never returns null and an absent
        /// protocol reads as FTP after upper-casing. The non-IseOSA name sits in the delivery
        /// group, scanelements.complex[1]. Several callers skip this getter on OSA20Model devices
        /// and assume FTP instead.
        /// </summary>
        public PROPERTY_SET_TYPE TransferProtocol
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE transferProtocol = new PROPERTY_SET_TYPE();
                transferProtocol.Value = "ftp";
                if (!IseOSA)
                {
                    COMPLEX_SET_TYPE deliveryelements = scanelements.complex[1];
                    transferProtocol = helper.LocateProperty("transfer-protocol", deliveryelements, true) ?? transferProtocol;
                }
                else
                {
                    transferProtocol = helper.LocateProperty("TransferProtocol", scanelements, true) ?? transferProtocol;
                }
                //convert to Upper
                string newTransferProtocol = transferProtocol.Value.ToUpper(CultureInfo.InvariantCulture);
                transferProtocol.Value = newTransferProtocol;
                return transferProtocol;
            }
        }

        /// <summary>
        /// The upper-cased format name feeds CorrectFileExtn, which maps names such as COMPACT_PDF
        /// to the extension pdf, and the format lists in the two series checks.
        /// </summary>
        public PROPERTY_SET_TYPE FileFormat
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE deliveryfileformat = null;
                if (!IseOSA)
                {
                    deliveryfileformat = helper.LocateProperty("file-format", scanelements, true);
                }
                else
                {
                    deliveryfileformat = helper.LocateProperty("FileFormat", scanelements, true);
                }
                //convert to Upper
                string newdeliveryfileformatValue = deliveryfileformat.Value.ToUpper(CultureInfo.InvariantCulture);
                deliveryfileformat.Value = newdeliveryfileformatValue;
                return deliveryfileformat;
            }

        }

        /// <summary>
        /// The non-IseOSA file name lives in a delivery group whose position depends on the model:
        /// on OSA20Model devices it is the first child of the scan settings unless
        /// EnableApplicationCompatibility is on, which moves it to the second child, as on every
        /// other model. The name keeps its case; the IseOSA value is capped at 240 characters.
        /// </summary>
        public PROPERTY_SET_TYPE FileName
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE deliveryFileName = null;
                if (!IseOSA)
                {
                    // Added for OSA 2.0 feature
                    COMPLEX_SET_TYPE deliveryelements = null;
                   
                    if (Device.OSA20Model())
                    {
                        deliveryelements = scanelements.complex[0];
                        if (Device.ControlPanel.EnableApplicationCompatibility)
                        {
                            deliveryelements = scanelements.complex[1];
                        }
                     }
                    else
                    {
                        deliveryelements = scanelements.complex[1];               
                    }
                    deliveryFileName = helper.LocateProperty("file-name", deliveryelements, true);
                }
                else
                {
                    deliveryFileName = helper.LocateProperty("FileName", scanelements, true);
                    //FileName is limited to 240 characters.
                    if (deliveryFileName.Value != null && deliveryFileName.Value.Length > 240)
                    {
                        String tempName = deliveryFileName.Value.Substring(0, 240);
                        deliveryFileName.Value = tempName;
                    }
                }
                return deliveryFileName;
            }
        }

        public PROPERTY_SET_TYPE PagesPerFile
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE fileSplit = null;
                if (!Device.IsDFScanjob)
                {
                    if (!IseOSA)
                    {
                        fileSplit = helper.LocateProperty("pages-per-file", scanelements, true);
                    }
                    else
                    {
                        fileSplit = helper.LocateProperty("PagesPerFile", scanelements, true);
                    }

                }
                return fileSplit;
            }
        }

        /// <summary>
        /// Walks from the scan settings to the delivery group chosen as in FileName, then into that
        /// group's first child, which holds the FTP settings, and reads delivery-access-point. The
        /// IseOSA name is flat and capped at 127 characters. No case change is made, since the host
        /// goes straight to the FTP transporter.
        /// </summary>
        public PROPERTY_SET_TYPE FtpHost
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE deliveryFtpHost = null;
                if (!IseOSA)
                {
                    // Added for OSA 2.0 feature
                    COMPLEX_SET_TYPE deliveryelements = null;
                   
                        if (Device.OSA20Model())
                        {
                            deliveryelements = scanelements.complex[0];
                            if (Device.ControlPanel.EnableApplicationCompatibility)
                            {
                                deliveryelements = scanelements.complex[1];
                            }
                        }
                        else
                        {
                            deliveryelements = scanelements.complex[1];
                        }
                  
                    // Inside the delivery group the FTP settings are the first child, the HTTP
                    // settings the second and the SMB settings the third, as the other delivery
                    // getters show.
                    COMPLEX_SET_TYPE ftpelements = deliveryelements.complex[0];
                    
                    deliveryFtpHost = helper.LocateProperty("delivery-access-point", ftpelements, true);
                }
                else
                {
                    deliveryFtpHost = helper.LocateProperty("FtpHost", scanelements, true);
                    //FtpHost is limited to 127 characters.
                    if (deliveryFtpHost.Value != null && deliveryFtpHost.Value.Length > 127)
                    {
                        String tempHost = deliveryFtpHost.Value.Substring(0, 127);
                        deliveryFtpHost.Value = tempHost;
                    }
                }

                return deliveryFtpHost;
            }
        }

        /// <summary>
        /// Uses the same FTP group as FtpHost. Both naming variants are upper-cased, outside the
        /// IseOSA branch, because GetFTPParamsAndOpenConnection matches the exact strings FTP,
        /// FTPS_IMPLICIT and FTPS_EXPLICIT.
        /// </summary>
        public PROPERTY_SET_TYPE FtpUrlType
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE deliveryFtpUrlType = null;
                if (!IseOSA)
                {
                    // Added for OSA 2.0 feature
                    COMPLEX_SET_TYPE deliveryelements = null;
                   
                        if (Device.OSA20Model())
                        {
                            deliveryelements = scanelements.complex[0];
                            if (Device.ControlPanel.EnableApplicationCompatibility)
                            {
                                deliveryelements = scanelements.complex[1];
                            }
                        }
                        else
                        {
                            deliveryelements = scanelements.complex[1];
                        }                   
                    COMPLEX_SET_TYPE ftpelements = deliveryelements.complex[0];
                    deliveryFtpUrlType = helper.LocateProperty("url-type", ftpelements, true);
                }
                else
                {
                    deliveryFtpUrlType = helper.LocateProperty("FtpUrlType", scanelements, true);
                }
                string newDeliveryFtpUrlType = deliveryFtpUrlType.Value.ToUpper(CultureInfo.InvariantCulture);
                deliveryFtpUrlType.Value = newDeliveryFtpUrlType;
                return deliveryFtpUrlType;
            }
        }

        /// <summary>
        /// Same FTP group; getDestinationFileName puts this path in front of each file name and
        /// adds a backslash when the path lacks a trailing separator. The IseOSA value is capped at
        /// 255 characters.
        /// </summary>
        public PROPERTY_SET_TYPE FtpDestPath
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE deliveryFtpDestPath = null;
                if (!IseOSA)
                {
                    // Added for OSA 2.0 feature
                    COMPLEX_SET_TYPE deliveryelements = null;
                  
                        if (Device.OSA20Model())
                        {
                            deliveryelements = scanelements.complex[0];
                            if (Device.ControlPanel.EnableApplicationCompatibility)
                            {
                                deliveryelements = scanelements.complex[1];
                            }
                        }
                        else
                        {
                            deliveryelements = scanelements.complex[1];
                        }
                  
                    COMPLEX_SET_TYPE ftpelements = deliveryelements.complex[0];
                   
                    deliveryFtpDestPath = helper.LocateProperty("dest-path", ftpelements, true);
                }
                else
                {
                    deliveryFtpDestPath = helper.LocateProperty("FtpDestPath", scanelements, true);
                    //FtpDestPath is limited to 255 characters.
                    if (deliveryFtpDestPath.Value != null && deliveryFtpDestPath.Value.Length > 255)
                    {
                        String tempDestPath = deliveryFtpDestPath.Value.Substring(0, 255);
                        deliveryFtpDestPath.Value = tempDestPath;
                    }
                }
                return deliveryFtpDestPath;
            }
        }

        /// <summary>
        /// Credentials sit below the FTP group: its first child is the security group, and that
        /// group's first child holds the credentials. The IseOSA lookup name is FtpUsername with a
        /// lower-case n, and its value is capped at 32 characters.
        /// </summary>
        public PROPERTY_SET_TYPE FtpUserName
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE deliveryFtpUserName = null;
                if (!IseOSA)
                {
                    // Added for OSA 2.0 feature
                    COMPLEX_SET_TYPE deliveryelements = null;
                   
                        if (Device.OSA20Model())
                        {
                            deliveryelements = scanelements.complex[0];
                            if (Device.ControlPanel.EnableApplicationCompatibility)
                            {
                                deliveryelements = scanelements.complex[1];
                            }
                        }
                        else
                        {
                            deliveryelements = scanelements.complex[1];
                        }
                   
                    COMPLEX_SET_TYPE ftpelements = deliveryelements.complex[0];
                    // The same two-step descent, security group then credentials group, is used
                    // for the SMB credentials further down.
                    COMPLEX_SET_TYPE securityelements = ftpelements.complex[0];
                    COMPLEX_SET_TYPE credentialselements = securityelements.complex[0];
                    deliveryFtpUserName = helper.LocateProperty("user-name", credentialselements, true);
                }
                else
                {
                    deliveryFtpUserName = helper.LocateProperty("FtpUsername", scanelements, true);
                    //FtpUsername is limited to 32 characters.
                    if (deliveryFtpUserName.Value != null && deliveryFtpUserName.Value.Length > 32)
                    {
                        String tempUsername = deliveryFtpUserName.Value.Substring(0, 32);
                        deliveryFtpUserName.Value = tempUsername;
                    }
                }
                return deliveryFtpUserName;
            }
        }

        /// <summary>
        /// Same credentials group as FtpUserName; the IseOSA password is capped at 32 characters
        /// and no case change is applied, so ftp.Open receives it as sent apart from that cut.
        /// </summary>
        public PROPERTY_SET_TYPE FtpPassword
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE deliveryFtpPassword = null;
                if (!IseOSA)
                {
                    // Added for OSA 2.0 feature
                    COMPLEX_SET_TYPE deliveryelements = null;
                   
                        if (Device.OSA20Model())
                        {
                            deliveryelements = scanelements.complex[0];
                            if (Device.ControlPanel.EnableApplicationCompatibility)
                            {
                                deliveryelements = scanelements.complex[1];
                            }
                        }
                        else
                        {
                            deliveryelements = scanelements.complex[1];
                        }
                    
                    COMPLEX_SET_TYPE ftpelements = deliveryelements.complex[0];
                    COMPLEX_SET_TYPE securityelements = ftpelements.complex[0];
                    COMPLEX_SET_TYPE credentialselements = securityelements.complex[0];
                    deliveryFtpPassword = helper.LocateProperty("password", credentialselements, true);
                }
                else
                {
                    deliveryFtpPassword = helper.LocateProperty("FtpPassword", scanelements, true);
                    //FtpPassword is limited to 32 characters.
                    if (deliveryFtpPassword.Value != null && deliveryFtpPassword.Value.Length > 32)
                    {
                        String tempPassword = deliveryFtpPassword.Value.Substring(0, 32);
                        deliveryFtpPassword.Value = tempPassword;
                    }
                }
                return deliveryFtpPassword;
            }
        }

        /// <summary>
        /// SMB settings are always taken from the third child of scanelements.complex[1], with no
        /// OSA20Model branch of the kind the FTP getters have. GetSMBDestination and
        /// PrepareSMBDestPath reshape the path later.
        /// </summary>
        public PROPERTY_SET_TYPE SmbDestPath
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE deliverySmbDestPath = null;
                if (!IseOSA)
                {
                    COMPLEX_SET_TYPE deliveryelements = scanelements.complex[1];
                    COMPLEX_SET_TYPE smbelements = deliveryelements.complex[2];
                    deliverySmbDestPath = helper.LocateProperty("dest-path", smbelements, true);
                }
                else
                {
                    deliverySmbDestPath = helper.LocateProperty("SmbDestPath", scanelements, true);
                }
                return deliverySmbDestPath;
            }
        }

        /// <summary>
        /// Reads user-name from the credentials group two levels below the SMB group; the IseOSA
        /// name SmbUsername is capped at 127 characters. PrepareSMBUserNameForIE later collapses
        /// doubled backslashes in it.
        /// </summary>
        public PROPERTY_SET_TYPE SmbUserName
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE deliverySmbUserName = null;
                if (!IseOSA)
                {
                    COMPLEX_SET_TYPE deliveryelements = scanelements.complex[1];
                    COMPLEX_SET_TYPE smbelements = deliveryelements.complex[2];
                    COMPLEX_SET_TYPE securityelements = smbelements.complex[0];
                    COMPLEX_SET_TYPE credentialselements = securityelements.complex[0];
                    deliverySmbUserName = helper.LocateProperty("user-name", credentialselements, true);
                }
                else
                {
                    deliverySmbUserName = helper.LocateProperty("SmbUsername", scanelements, true);
                    //SmbUsername is limited to 127 characters.
                    if (deliverySmbUserName.Value != null && deliverySmbUserName.Value.Length > 127)
                    {
                        String tempUsername = deliverySmbUserName.Value.Substring(0, 127);
                        deliverySmbUserName.Value = tempUsername;
                    }
                }
                return deliverySmbUserName;
            }
        }

        /// <summary>
        /// Same credentials group as SmbUserName; the IseOSA password is capped at 14 characters,
        /// so a 20-character value keeps only its first 14.
        /// </summary>
        public PROPERTY_SET_TYPE SmbPassword
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE deliverySmbPassword = null;
                if (!IseOSA)
                {
                    COMPLEX_SET_TYPE deliveryelements = scanelements.complex[1];
                    COMPLEX_SET_TYPE smbelements = deliveryelements.complex[2];
                    COMPLEX_SET_TYPE securityelements = smbelements.complex[0];
                    COMPLEX_SET_TYPE credentialselements = securityelements.complex[0];
                    deliverySmbPassword = helper.LocateProperty("password", credentialselements, true);
                }
                else
                {
                    deliverySmbPassword = helper.LocateProperty("SmbPassword", scanelements, true);
                    //SmbPassword is limited to 14 characters.
                    if (deliverySmbPassword.Value != null && deliverySmbPassword.Value.Length > 14)
                    {
                        String tempPassword = deliverySmbPassword.Value.Substring(0, 14);
                        deliverySmbPassword.Value = tempPassword;
                    }
                }
                return deliverySmbPassword;
            }
        }

        /// <summary>
        /// The HTTP group is the second child of the delivery group; sendScannedImageViaHTTP
        /// returns false when this getter yields null.
        /// </summary>
        public PROPERTY_SET_TYPE HttpUrl
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE deliveryHttpUrl = null;
                if (!IseOSA)
                {
                    COMPLEX_SET_TYPE deliveryelements = scanelements.complex[1];
                    COMPLEX_SET_TYPE httpelements = deliveryelements.complex[1];
                    deliveryHttpUrl = helper.LocateProperty("url", httpelements, true);
                }
                else
                {
                    deliveryHttpUrl = helper.LocateProperty("HttpUrl", scanelements, true);
                }
                return deliveryHttpUrl;
            }
        }

        /// <summary>
        /// Unlike the other delivery getters there is no IseOSA branch: the nested path under the
        /// delivery group is used in every case, and the method is upper-cased.
        /// </summary>
        public PROPERTY_SET_TYPE HttpMethod
        {
            get
            {
                COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                PROPERTY_SET_TYPE deliveryHttpmethod = null;

                COMPLEX_SET_TYPE deliveryelements = scanelements.complex[1];
                COMPLEX_SET_TYPE httpelements = deliveryelements.complex[1];
                deliveryHttpmethod = helper.LocateProperty("method", httpelements, true);
                //convert to Upper
                string newDeliveryHttpmethod = deliveryHttpmethod.Value.ToUpper(CultureInfo.InvariantCulture);
                deliveryHttpmethod.Value = newDeliveryHttpmethod;
                return deliveryHttpmethod;
            }
        }



        #endregion


        #region Member Variables
        /// <summary>
        /// Sequence number for split output files. getDestinationFileName formats it as three
        /// digits (_001, _002, ...) and advances it each time it builds a numbered name, so when
        /// the send loop checks for cancellation the counter is two ahead of the last file actually
        /// sent; the cleanup in _sendScannedImage relies on that offset.
        /// </summary>
        private int fileCounterForPagesPerfile = 1;
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Navigator used by every getter to find a named property inside a COMPLEX_SET_TYPE group.
        /// </summary>
        private SuperDuperComplexNestedStructureNavigationHelper helper = new SuperDuperComplexNestedStructureNavigationHelper();
        /// <summary>
        /// Job-build flag set by IsJobBuildEnabled, IsNextScanJobBuildEnabled and ExecuteJob for
        /// job-build special modes, and cleared after a successful send so the next scan starts
        /// without it.
        /// </summary>
        private bool jobBuildEnabled;

        /// <summary>
        /// This class only reads the flag: in ExecuteJob a job-build or platen scan with the
        /// next-scan dialog set to TRUE stops at status SCANNED while it is false, and goes on to
        /// sending once it is true.
        /// </summary>
        public bool ReadEndNotified
        {
            get { return _readEndNotified; }
            set { _readEndNotified = value; }
        }
        private bool _readEndNotified;

        #endregion

        #region Member Functions
        /// <summary>
        /// Returns true only when the next-scan dialog setting is TRUE; in every other case,
        /// including a DF scan job where NextScanDialog is null, it throws an OsaException with the
        /// client fault code and the server-busy messages, so it never returns false.
        /// </summary>
        public bool IsJobBuildEnabled()
        {
            PROPERTY_SET_TYPE nextScanDialog = this.NextScanDialog;
            if ((nextScanDialog != null) &&
                (nextScanDialog.Value.ToUpper(CultureInfo.InvariantCulture).CompareTo("TRUE") == 0))
            {
                jobBuildEnabled = true;
            }
            else
            {
                string strServerBusy = ResourceManager.FormatMessage("SERVBUSY", "");
                throw new OsaException(strServerBusy, SoapException.ClientFaultCode, ResourceManager.FormatMessage("SERVERBUSY", ""));
            }

            return jobBuildEnabled;
        }

        /// <summary>
        /// Sets the flag when the dialog setting is TRUE and the special mode equals JOB_BUILD or
        /// JOB_BUILD_MIXED_SOURCE exactly. With the dialog TRUE but another special mode the flag
        /// keeps its earlier value; with the dialog absent or not TRUE it is reset to false.
        /// </summary>
        public override bool IsNextScanJobBuildEnabled()
        {
            PROPERTY_SET_TYPE nextScanDialog = this.NextScanDialog;
            if ((nextScanDialog != null) &&
               (nextScanDialog.Value.ToUpper(CultureInfo.InvariantCulture).CompareTo("TRUE") == 0))
            {
                if (SpecialMode.Value == "JOB_BUILD" || SpecialMode.Value == "JOB_BUILD_MIXED_SOURCE")
                {
                    jobBuildEnabled = true;
                }
            }
            else
            {
                jobBuildEnabled = false;
            }
            return jobBuildEnabled;
        }

        //OSAException: Original is not put and Original size is not selected.
        public bool IsPaperAndSizeDetected()
        {
            // Turns the two control-panel flags into exceptions: paper-not-detected raises
            // OriginalNotDetected whether or not the size flag is also set, the size flag alone
            // raises SizeNotSelected, and only with both flags clear does the method return true,
            // so it never returns false.
            bool paperNotDetected = false;
            bool sizeNotSelected = false;
            if (Device.ControlPanel.scanJobSettingDetails.paperNotDetect)
            {
                paperNotDetected = true;
            }

            if (Device.ControlPanel.scanJobSettingDetails.sizeNotSelect)
            {
                sizeNotSelected = true;
            }

            if (((paperNotDetected) && (sizeNotSelected != false)) || (paperNotDetected))
            {
                throw new OsaException(OsaSimulator.UI.Resource.ResourceManager.FormatMessage("OriginalNotDetected", ""), SoapException.ClientFaultCode,
                       "OriginalNotDetected");
            }
            else if (!paperNotDetected)
            {
                if (sizeNotSelected)
                {
                    throw new OsaException(OsaSimulator.UI.Resource.ResourceManager.FormatMessage("SizeNotSelected", ""), SoapException.ClientFaultCode,
                 "SizeNotSelected");
                }
            }
            return true;
        }

        /// <summary>
        /// Checks only that the delivery settings needed by the chosen protocol are present. IseOSA
        /// jobs and native jobs pass without any check.
        /// </summary>
        public override bool ValidateDeliveryInfo()
        {
            if (IseOSA)
            {
                return true;
            }
            bool bResult = true;
            if (Device.ControlPanel.isJobNativeJob)
            {
                return true;
            }
            // A missing file-name property or value fails before the protocol is looked at; an
            // empty string still passes here and is replaced by a generated name when sending.
            PROPERTY_SET_TYPE fileName = this.FileName;
            if (fileName == null || fileName.Value == null)
            {
                bResult = false;
                return bResult;
            }

            // FTP is the default: on OSA20Model devices the protocol is not read at all, and
            // TransferProtocol itself falls back to FTP when no protocol is sent.
            string transferProtocol = "FTP";
            PROPERTY_SET_TYPE protocolType = null;
            if (!(Device.OSA20Model()))
            {
                protocolType = this.TransferProtocol;
            }

            if (protocolType != null)
                transferProtocol = protocolType.Value;

            // Matching is on the lower-cased value, so FTP, Ftp and ftp all take the first case;
            // any protocol other than ftp, http or smb passes with no further checks.
            switch (transferProtocol.ToLower(CultureInfo.InvariantCulture))
            {
                case "ftp":
                    {
                        PROPERTY_SET_TYPE ftpHost = this.FtpHost;
                        PROPERTY_SET_TYPE ftpDestPath = this.FtpDestPath;
                        PROPERTY_SET_TYPE urlType = this.FtpUrlType;

                        // FTP needs a non-empty host plus present destination-path and URL-type
                        // properties; an empty destination path is still accepted.
                        if ((string.IsNullOrEmpty(ftpHost.Value)) || (ftpDestPath == null) || (urlType == null))
                        {
                            bResult = false;
                        }
                        break;
                    }
                case "http":
                    {
                        PROPERTY_SET_TYPE httpUrl = this.HttpUrl;
                        PROPERTY_SET_TYPE httpMethod = this.HttpMethod;

                        if ((httpUrl == null) || (httpMethod == null))
                        {
                            bResult = false;
                        }

                        break;
                    }
                case "smb":
                    {
                        PROPERTY_SET_TYPE smbUsername = this.SmbUserName;
                        PROPERTY_SET_TYPE smbPassword = this.SmbPassword;
                        PROPERTY_SET_TYPE smbDestPath = this.SmbDestPath;

                        if ((smbUsername == null) || (smbPassword == null) || (smbDestPath == null))
                        {
                            bResult = false;
                            break;
                        }

                        // For SMB the path must start, after leading whitespace is trimmed, with
                        // two backslashes: a value like \\server\share with leading spaces passes,
                        // while server\share or a value shorter than two characters fails.
                        string smbDest = smbDestPath.Value ?? string.Empty;
                        smbDest = smbDest.TrimStart();
                        if ((smbDest.Length < 2) || (smbDest.Substring(0, 2) != "\\\\"))
                        {
                            bResult = false;
                        }

                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            return bResult;
        }

        /// <summary>
        /// Returns true when the job's settings are acceptable. IseOSA jobs take a short route: a
        /// missing file name (except on a DF scan job), FTP without a host, or SMB without a
        /// destination path removes the job from the job manager and fails.
        /// </summary>
        public override bool ValidateJobParameters()
        {
            if (IseOSA)
            {
                if (string.IsNullOrEmpty(FileName.Value) || (FileName.Value.Length == 0))
                {
                    if (!Device.IsDFScanjob)
                    {
                        RemovejobFromJobManager();
                        return false;
                    }
                }

                // TransferProtocol never returns null and is upper-cased, so an absent protocol
                // also counts as FTP here and requires a host.
                if (string.IsNullOrEmpty(FtpHost.Value) && (TransferProtocol.Value == "FTP"))
                {
                    RemovejobFromJobManager();
                    return false;
                }

                if (string.IsNullOrEmpty(SmbDestPath.Value) && (TransferProtocol.Value == "SMB"))
                {
                    RemovejobFromJobManager();
                    return false;
                }

                // Failing these two later checks returns false but, unlike the missing-field cases
                // above, leaves the job registered with the job manager.
                if (!CheckValidCombination())
                {
                    return false;
                }

                if (!CheckArgumentsForOtherSeries())
                {
                    return false;
                }
                return true;
            }
            // The non-IseOSA route: native jobs pass, a job without Elements fails, and otherwise
            // every required setting is read first so that one null test can reject the job.
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::CheckInvalidArguments() Begin");

            if (Device.ControlPanel.isJobNativeJob)
            {
                return true;
            }
            if (Elements == null)
                return false;

            PROPERTY_SET_TYPE originalSource = this.OriginalSource;

            PROPERTY_SET_TYPE originalSize = this.OriginalSize;

            PROPERTY_SET_TYPE sendSize = this.SendSize;

            PROPERTY_SET_TYPE resolution = this.Resolution;

            PROPERTY_SET_TYPE exposureLevel = this.ExposureLevel;

            PROPERTY_SET_TYPE duplexMode = this.DuplexMode;

            PROPERTY_SET_TYPE duplexDir = this.DuplexDir;

            PROPERTY_SET_TYPE compression = this.Compression;

            PROPERTY_SET_TYPE rotation = this.Rotation;

            PROPERTY_SET_TYPE fileFormat = this.FileFormat;

            // Special mode is not read on OSA20Model devices; a null specialMode skips its value
            // check below.
            PROPERTY_SET_TYPE specialMode = null;
            if (!(Device.OSA20Model()))
            {
                specialMode = this.SpecialMode;
            }

            // Special mode is the only setting read above that may be missing; any other absent
            // setting fails the job.
            if ((originalSource == null) ||
                (originalSize == null) ||
                (sendSize == null) ||
                (resolution == null) ||
                (exposureLevel == null) ||
                (duplexMode == null) ||
                (duplexDir == null) ||
                (compression == null) ||
                (rotation == null) ||
                (fileFormat == null))
            {
                return false;
            }

            // bInvalidValue is true while the job is acceptable. The checks below form one else-if
            // chain, so the first failing setting sets it false and skips the rest; the series and
            // combination checks run only when every value check has passed.
            bool bInvalidValue = true;
            // Check the original source
            if ((originalSource.Value != "AUTO") &&
                (originalSource.Value != "FEEDER") &&
                (originalSource.Value != "PLATEN"))
            {
                bInvalidValue = false;
            }
            // SpecialMode

            else if ((specialMode != null) &&
                !specialMode.Value.Contains("NONE") &&
                !specialMode.Value.Contains("JOB_BUILD") &&
                !specialMode.Value.Contains("JOB_BUILD_MIXED_SOURCE") &&
                !specialMode.Value.Contains("BLANK_PAGE_SKIP") &&
                !specialMode.Value.Contains("BLANK_AND_BACK_SHADOW_SKIP"))
            {
                // Reached when the special mode contains none of the listed names. The test uses
                // Contains, so a value only has to include one of them as a substring, and
                // JOB_BUILD alone already covers JOB_BUILD_MIXED_SOURCE.
                bInvalidValue = false;
            }

            // Check the "original-size"
            else if ((originalSize.Value != "AUTO") &&
                    (originalSize.Value != "INVOICE") && (originalSize.Value != "INVOICE_R") &&
                    (originalSize.Value != "LETTER") && (originalSize.Value != "LETTER_R") && (originalSize.Value != "FOOLSCAP") &&
                    (originalSize.Value != "LEGAL") && (originalSize.Value != "LEDGER") && (originalSize.Value != "A5") &&
                    (originalSize.Value != "A5_R") && (originalSize.Value != "B5") && (originalSize.Value != "B5_R") &&
                    (originalSize.Value != "A4") && (originalSize.Value != "A4_R") && (originalSize.Value != "B4") &&
                    (originalSize.Value != "A3") && (originalSize.Value != "A3W") &&
                    (originalSize.Value != "LONG") && (originalSize.Value != "EXECUTIVE") && (originalSize.Value != "EXECUTIVE_R") && (originalSize.Value != "BUSINESS_CARD") && (originalSize.Value != "8_1/2X13_2/5") && (originalSize.Value != "8_1/2X13_1/2") && (originalSize.Value != "UNKNOWN") &&
                    (originalSize.Value != "8K") && (originalSize.Value != "16K") && (originalSize.Value != "16K_R"))
            {
                // Original sizes are matched exactly against this list after the getter
                // upper-cases them; for example a4_r becomes A4_R and passes, while A4R fails.
                bInvalidValue = false;
            }
            // Check the "send-size"
            else if ((sendSize.Value != "AUTO") &&
                    (sendSize.Value != "INVOICE") && (sendSize.Value != "INVOICE_R") &&
                    (sendSize.Value != "LETTER") && (sendSize.Value != "LETTER_R") && (sendSize.Value != "FOOLSCAP") &&
                    (sendSize.Value != "LEGAL") && (sendSize.Value != "LEDGER") && (sendSize.Value != "A5") &&
                    (sendSize.Value != "A5_R") && (sendSize.Value != "B5") && (sendSize.Value != "B5_R") &&
                    (sendSize.Value != "A4") && (sendSize.Value != "A4_R") && (sendSize.Value != "B4") && (sendSize.Value != "A3") &&
                    (sendSize.Value != "A3W") &&
                    (sendSize.Value != "LONG") && (sendSize.Value != "EXECUTIVE") && (sendSize.Value != "EXECUTIVE_R") && (sendSize.Value != "8_1/2X13_2/5") && (sendSize.Value != "8_1/2X13_1/2") && (sendSize.Value != "UNKNOWN") &&
                    (sendSize.Value != "8K") && (sendSize.Value != "16K") && (sendSize.Value != "16K_R"))
            {
                // The send-size list mirrors the original-size list except that BUSINESS_CARD is
                // absent, so that size is accepted as an original but not as a send size.
                bInvalidValue = false;
            }
            // Check the "exposure-level"
            else if ((exposureLevel.Value != "0") && (exposureLevel.Value != "1") && (exposureLevel.Value != "2") &&
                    (exposureLevel.Value != "3") && (exposureLevel.Value != "4") && (exposureLevel.Value != "5"))
            {
                // Exposure level must be one of the single digits 0 to 5 as text; 6, 05 or a value
                // with spaces fails.
                bInvalidValue = false;
            }
            // Check the 'duplex-mode' attribute
            else if ((duplexMode.Value != "SIMPLEX") && (duplexMode.Value != "DUPLEX"))
            {
                bInvalidValue = false;
            }
            // Check the 'duplex-dir' attribute
            else if ((duplexDir.Value != "BOOK") && (duplexDir.Value != "TABLET"))
            {
                bInvalidValue = false;
            }
            // Check the 'rotation' attribute
            else if ((rotation.Value != "ROT_OFF") && (rotation.Value != "ROT_90"))
            {
                bInvalidValue = false;
            }
            else
            {
                // One device name routes to CheckArgumentsForARSeries and every other name to
                // CheckArgumentsForOtherSeries; in both cases CheckValidCombination runs only
                // after the series check passes.
                if (Device.SimulatorConfig.DeviceName == "AR2 Series")
                {
                    if (!CheckArgumentsForARSeries())
                    {
                        bInvalidValue = false;
                    }
                    else
                    {
                        if (!CheckValidCombination())
                        {
                            bInvalidValue = false;
                        }
                    }
                }
                else
                {
                    if (!CheckArgumentsForOtherSeries())
                    {
                        bInvalidValue = false;
                    }
                    else
                    {
                        if (!CheckValidCombination())
                        {
                            bInvalidValue = false;
                        }
                    }
                }
            }
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::CheckInvalidArguments() END");
            return bInvalidValue;
        }

        /// <summary>
        /// Series check for the device name tested in ValidateJobParameters: resolution 200, 300,
        /// 400 or 600, compression NONE, MH, MR or MMR with no JPEG, and file format PDF, TIFF,
        /// ENCRYPT_PDF or XPS, each matched exactly and checked in that order until one fails.
        /// </summary>
        public bool CheckArgumentsForARSeries()
        {
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::CheckArgumentsForARSeries() Begin");

            PROPERTY_SET_TYPE resolution = this.Resolution;
            PROPERTY_SET_TYPE compression = this.Compression;
            PROPERTY_SET_TYPE fileFormat = this.FileFormat;
            bool bInvalidValue = true;
            if ((resolution.Value != "200") &&
                (resolution.Value != "300") &&
                (resolution.Value != "400") &&
                (resolution.Value != "600"))
            {
                bInvalidValue = false;
            }

            else if ((compression.Value != "NONE") &&
                    (compression.Value != "MH") &&
                    (compression.Value != "MR") &&
                    (compression.Value != "MMR"))
            {
                bInvalidValue = false;
            }
            else if ((fileFormat.Value != "PDF") && (fileFormat.Value != "TIFF") && (fileFormat.Value != "ENCRYPT_PDF") && (fileFormat.Value != "XPS"))
            {
                bInvalidValue = false;
            }

            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::CheckArgumentsForARSeries() END");


            return bInvalidValue;
        }
        /// <summary>
        /// Series check for every other device name. Colour mode, moire reduction and compression
        /// ratio are read only under the same device and model conditions that later decide whether
        /// they are validated, so each read stays paired with its check.
        /// </summary>
        public bool CheckArgumentsForOtherSeries()
        {
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::CheckArgumentsForOtherSeries() Begin");

            PROPERTY_SET_TYPE resolution = this.Resolution;
            PROPERTY_SET_TYPE compression = this.Compression;
            PROPERTY_SET_TYPE fileFormat = this.FileFormat;
            PROPERTY_SET_TYPE colorMode = null;
            // Colour mode is loaded when application compatibility is off or the virtual model for
            // this job type carries a colour-mode property, and the device is not one of the two
            // excluded names; the validation further down repeats the same test.
            if (((Device.ControlPanel.EnableApplicationCompatibility == false) || Utils.CheckColorModePropertyInVirtualModel((E_MFP_JOB_TYPE)JobId.jobtype)) && (Device.SimulatorConfig.DeviceName != "Half-VGA MX-M 32 Series") && (Device.SimulatorConfig.DeviceName != "Half-VGA MX-M 35 Series"))
            {
                colorMode = this.ColorMode;
            }
            PROPERTY_SET_TYPE exposureMode = this.ExposureMode;
            PROPERTY_SET_TYPE moireReduction = null;
            if (!(Device.OSA40Model()))
            {
                moireReduction = this.MoireReduction;
            }
            PROPERTY_SET_TYPE compressionRatio = null;
            if ((Device.SimulatorConfig.DeviceName != "Half-VGA MX-M 32 Series")
                && (Device.SimulatorConfig.DeviceName != "Half-VGA MX-M 35 Series"))
            {
                compressionRatio = this.CompressionRatio;
            }
            PROPERTY_SET_TYPE pdfPassword = this.PDFPassword;

            bool bInvalidValue = true;

            // Order of checks: password property present, resolution among 100, 150, 200, 300, 400
            // and 600, preview flag on OSA40Model, then compression, file format, colour mode,
            // exposure mode, moire reduction and compression ratio, each only while the earlier
            // ones passed.
            if (pdfPassword == null)
            {
                bInvalidValue = false;
            }
            else if ((resolution.Value != "100") &&
                (resolution.Value != "150") &&
                (resolution.Value != "200") &&
                (resolution.Value != "300") &&
                (resolution.Value != "400") &&
                (resolution.Value != "600"))
            {
                bInvalidValue = false;
            }
            else
            {
                //Condition to check Preview values
                if (Device.OSA40Model())
                {
                    PROPERTY_SET_TYPE preview = this.Preview;
                    // Preview must be a plain true or false in all-lower or all-upper case; a
                    // mixed form such as True fails.
                    if ((preview.Value != "true") && (preview.Value != "false") && (preview.Value != "TRUE") && (preview.Value != "FALSE"))
                    {
                        bInvalidValue = false;
                    }
                }

                // From here compression, file format, colour mode and exposure mode are compared
                // ignoring case with the invariant culture, so mmr and MMR both match, while moire
                // reduction and compression ratio need exact text.
                if (bInvalidValue)
                {
                    // Compression
                    bool bNoneMatch = String.Compare(compression.Value, "NONE", true, CultureInfo.InvariantCulture) == 0;
                    bool bMHMatch = String.Compare(compression.Value, "MH", true, CultureInfo.InvariantCulture) == 0;
                    bool bMRMatch = String.Compare(compression.Value, "MR", true, CultureInfo.InvariantCulture) == 0;
                    bool bMMRMatch = String.Compare(compression.Value, "MMR", true, CultureInfo.InvariantCulture) == 0;
                    bool bJPEGMatch = String.Compare(compression.Value, "JPEG", true, CultureInfo.InvariantCulture) == 0;

                    if (!bNoneMatch && !bMHMatch && !bMRMatch && !bMMRMatch && !bJPEGMatch)
                    {
                        bInvalidValue = false;
                    }
                    else
                    {
                        //  file format values
                        bool bPDFMatch = String.Compare(fileFormat.Value, "PDF", true, CultureInfo.InvariantCulture) == 0;
                        bool bENCRYPT_PDFMatch = String.Compare(fileFormat.Value, "ENCRYPT_PDF", true, CultureInfo.InvariantCulture) == 0;
                        bool bTIFFMatch = String.Compare(fileFormat.Value, "TIFF", true, CultureInfo.InvariantCulture) == 0;
                        bool bJPEGFMatch = String.Compare(fileFormat.Value, "JPEG", true, CultureInfo.InvariantCulture) == 0;
                        bool bXPSMatch = String.Compare(fileFormat.Value, "XPS", true, CultureInfo.InvariantCulture) == 0;
                        bool bCompactPDFMatch = String.Compare(fileFormat.Value, "COMPACT_PDF", true, CultureInfo.InvariantCulture) == 0;
                        bool bCompactPDFUltraFineMatch = String.Compare(fileFormat.Value, "COMPACT_PDF_ULTRA_FINE", true, CultureInfo.InvariantCulture) == 0;
                        bool bEncryptCompactPDFMatch = String.Compare(fileFormat.Value, "ENCRYPT_COMPACT_PDF", true, CultureInfo.InvariantCulture) == 0;
                        bool bEncryptCompactPDFUltraFineMatch = String.Compare(fileFormat.Value, "ENCRYPT_COMPACT_PDF_ULTRA_FINE", true, CultureInfo.InvariantCulture) == 0;
                        bool bPDFAMatch = String.Compare(fileFormat.Value, "PDFA", true, CultureInfo.InvariantCulture) == 0;
                        bool bCompactPDFAMatch = String.Compare(fileFormat.Value, "COMPACT_PDFA", true, CultureInfo.InvariantCulture) == 0;
                        bool bCompactPDFAUltraFineMatch = String.Compare(fileFormat.Value, "COMPACT_PDFA_ULTRA_FINE", true, CultureInfo.InvariantCulture) == 0;

                        bool bPriorityBlackPDFMatch = String.Compare(fileFormat.Value, "PRIORITY_BLACK_PDF", true, CultureInfo.InvariantCulture) == 0;
                        bool bPriorityBlackPDFAMatch = String.Compare(fileFormat.Value, "PRIORITY_BLACK_PDFA", true, CultureInfo.InvariantCulture) == 0;
                        bool bEncryptPriorityBlackPDFMatch = String.Compare(fileFormat.Value, "ENCRYPT_PRIORITY_BLACK_PDF", true, CultureInfo.InvariantCulture) == 0;
                        // Fifteen file formats are accepted: the PDF family plus TIFF, JPEG and
                        // XPS. JPEG here is a file format, checked separately from JPEG
                        // compression.
                        if (!bPDFMatch && !bENCRYPT_PDFMatch && !bTIFFMatch && !bJPEGFMatch && !bXPSMatch && !bCompactPDFMatch && !bCompactPDFUltraFineMatch && !bEncryptCompactPDFMatch && !bEncryptCompactPDFUltraFineMatch
                            && !bPDFAMatch && !bCompactPDFAMatch && !bCompactPDFAUltraFineMatch && !bPriorityBlackPDFMatch && !bPriorityBlackPDFAMatch && !bEncryptPriorityBlackPDFMatch)
                        {
                            bInvalidValue = false;
                        }
                        else
                        {
                            bool bColorModePropertyinVirtualModel = Utils.CheckColorModePropertyInVirtualModel((E_MFP_JOB_TYPE)JobId.jobtype);

                            if ((Device.ControlPanel.EnableApplicationCompatibility == false) || bColorModePropertyinVirtualModel)
                            {
                                if ((Device.SimulatorConfig.DeviceName != "Half-VGA MX-M 32 Series") && (Device.SimulatorConfig.DeviceName != "Half-VGA MX-M 35 Series"))
                                {
                                    bool bAutoMatch = String.Compare(colorMode.Value, "AUTO", true, CultureInfo.InvariantCulture) == 0;
                                    bool bMonochromeMatch = String.Compare(colorMode.Value, "MONOCHROME", true, CultureInfo.InvariantCulture) == 0;
                                    bool bGrayScaleMatch = String.Compare(colorMode.Value, "GRAYSCALE", true, CultureInfo.InvariantCulture) == 0;
                                    bool bFullColorMatch = String.Compare(colorMode.Value, "FULL_COLOR", true, CultureInfo.InvariantCulture) == 0;
                                    // For IseOSA jobs the spelling FULLCOLOR replaces FULL_COLOR,
                                    // so an IseOSA request with FULL_COLOR fails and a non-IseOSA
                                    // request with FULLCOLOR fails.
                                    if (IseOSA)
                                    {
                                        bFullColorMatch = String.Compare(colorMode.Value, "FULLCOLOR", true, CultureInfo.InvariantCulture) == 0;
                                    }
                                    if (!bAutoMatch && !bMonochromeMatch && !bGrayScaleMatch && !bFullColorMatch)
                                    {
                                        bInvalidValue = false;
                                    }
                                }
                            }
                            // Exposure mode is skipped for DF scan jobs, where the getter gives
                            // null; otherwise it must be one of the six listed modes.
                            if (bInvalidValue && !Device.IsDFScanjob)
                            {

                                bool bTextPrintPhotoMatch = String.Compare(exposureMode.Value, "TEXT_PRINT_PHOTO", true, CultureInfo.InvariantCulture) == 0;
                                bool bTextMatch = String.Compare(exposureMode.Value, "TEXT", true, CultureInfo.InvariantCulture) == 0;
                                bool bPrintPhotoMatch = String.Compare(exposureMode.Value, "PRINT_PHOTO", true, CultureInfo.InvariantCulture) == 0;
                                bool bTextPhotoMatch = String.Compare(exposureMode.Value, "TEXT_PHOTO", true, CultureInfo.InvariantCulture) == 0;
                                bool bPhotoMode = String.Compare(exposureMode.Value, "PHOTO", true, CultureInfo.InvariantCulture) == 0;
                                bool bMapMode = String.Compare(exposureMode.Value, "MAP", true, CultureInfo.InvariantCulture) == 0;
                                if (!bTextPrintPhotoMatch && !bTextMatch && !bPrintPhotoMatch && !bTextPhotoMatch && !bPhotoMode && !bMapMode)
                                {
                                    bInvalidValue = false;
                                }
                            }
                            // Moire reduction is compared case-sensitively against four exact
                            // spellings: true, false, TRUE and FALSE. It is skipped for IseOSA,
                            // where the getter gives null, and on OSA40Model devices, where it was
                            // not read.
                            if (bInvalidValue && !IseOSA && (! Device.OSA40Model()))
                            {
                                bool bTrueMatch = String.Compare(moireReduction.Value, "true", false, CultureInfo.InvariantCulture) == 0;
                                bool bFalseMatch = String.Compare(moireReduction.Value, "false", false, CultureInfo.InvariantCulture) == 0;
                                bool bTRUEMatch = String.Compare(moireReduction.Value, "TRUE", false, CultureInfo.InvariantCulture) == 0;
                                bool bFALSEMatch = String.Compare(moireReduction.Value, "FALSE", false, CultureInfo.InvariantCulture) == 0;
                                if (!bTrueMatch && !bFalseMatch && !bTRUEMatch && !bFALSEMatch)
                                {
                                    bInvalidValue = false;
                                }
                            }
                            // Compression ratio is checked only for devices other than the two
                            // excluded names, matching the condition under which it was read.
                            if (bInvalidValue && (Device.SimulatorConfig.DeviceName != "Half-VGA MX-M 32 Series")
                                && (Device.SimulatorConfig.DeviceName != "Half-VGA MX-M 35 Series"))
                            {
                                // Compression-ratio check
                                if (compressionRatio.Value != "LOW" &&
                                    compressionRatio.Value != "MIDDLE" &&
                                    compressionRatio.Value != "HIGH" &&
                                    compressionRatio.Value != "PRIORITY_BLACK")
                                {
                                    bInvalidValue = false;
                                }
                            }
                        }
                    }
                }
            }
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::CheckArgumentsForOtherSeries() End");
            return bInvalidValue;
        }

        /// <summary>
        /// Checks settings that are valid alone but not together, returning at the first failing
        /// group: source with duplex mode, exposure level with exposure mode, and on models that
        /// support compression, colour mode with compression and the LONG original size. DF scan
        /// jobs skip the first two groups.
        /// </summary>
        public bool CheckValidCombination()
        {
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::CheckValidCombination() Begin");

            bool validCombination = true;

            PROPERTY_SET_TYPE originalSource = this.OriginalSource;

            PROPERTY_SET_TYPE duplexMode = this.DuplexMode;

            if (!Device.IsDFScanjob)
            {
                // AUTO and FEEDER accept SIMPLEX or DUPLEX, PLATEN accepts only SIMPLEX, and any
                // other source passes this group untouched.
                switch (originalSource.Value)
                {
                    case "AUTO":
                    case "FEEDER":
                        switch (duplexMode.Value)
                        {
                            case "SIMPLEX":
                            case "DUPLEX":
                                break;
                            default:
                                validCombination = false;
                                break;
                        }
                        break;

                    case "PLATEN":
                        if (duplexMode.Value != "SIMPLEX")
                        {
                            validCombination = false;
                        }
                        break;
                    default:
                        break;
                }
            }

            if (!validCombination)
            {
                return validCombination;
            }

            // Check for valid combinations between exposure mode and exposure level
            PROPERTY_SET_TYPE exposureMode = this.ExposureMode;

            PROPERTY_SET_TYPE exposureLevel = this.ExposureLevel;

            if (!Device.IsDFScanjob)
            {
                // Level 0 allows TEXT_PRINT_PHOTO, TEXT and TEXT_PHOTO only; levels 1 to 5 also
                // allow PRINT_PHOTO, PHOTO and MAP. For example level 0 with PHOTO fails, level 3
                // with PHOTO passes, and any other level string skips this group.
                switch (exposureLevel.Value)
                {
                    case "0":
                        switch (exposureMode.Value)
                        {
                            case "TEXT_PRINT_PHOTO":
                            case "TEXT":
                            case "TEXT_PHOTO":
                                break;
                            default:
                                validCombination = false;
                                break;
                        }
                        break;
                    case "1":
                    case "2":
                    case "3":
                    case "4":
                    case "5":
                        switch (exposureMode.Value)
                        {
                            case "TEXT_PRINT_PHOTO":
                            case "TEXT":
                            case "PRINT_PHOTO":
                            case "TEXT_PHOTO":
                            case "PHOTO":
                            case "MAP":
                                break;
                            default:
                                validCombination = false;
                                break;
                        }
                        break;
                    default:
                        break;
                }
            }

            if (!validCombination)
            {
                return validCombination;
            }

            // With C# precedence this reads as (OSA20Model and not the CheckArgumentsForARSeries
            // device name) or OSA30Model or OSA32Model or OSAModelSupportsCompression; devices
            // matching none of these skip the colour and size rules entirely.
            if (Device.OSA20Model() &&(Device.SimulatorConfig.DeviceName != "AR2 Series")
                || (Device.OSA30Model())
                || (Device.OSA32Model())
                || (Device.OSAModelSupportsCompression()))
            {
                PROPERTY_SET_TYPE compression = this.Compression;

                PROPERTY_SET_TYPE colorMode = null;
                if (((Device.ControlPanel.EnableApplicationCompatibility == false) || Utils.CheckColorModePropertyInVirtualModel((E_MFP_JOB_TYPE)JobId.jobtype)) && (Device.SimulatorConfig.DeviceName != "Half-VGA MX-M 32 Series") && (Device.SimulatorConfig.DeviceName != "Half-VGA MX-M 35 Series"))
                {
                    colorMode = this.ColorMode;
                }
                bool bColorModePropertyinVirtualModel = Utils.CheckColorModePropertyInVirtualModel((E_MFP_JOB_TYPE)JobId.jobtype);

                if ((Device.ControlPanel.EnableApplicationCompatibility == false) || bColorModePropertyinVirtualModel)
                {
                    if ((Device.SimulatorConfig.DeviceName != "Half-VGA MX-M 32 Series")
                        && (Device.SimulatorConfig.DeviceName != "Half-VGA MX-M 35 Series")
                        && (Device.SimulatorConfig.DeviceName != "MX-B 35 Printer Series"))
                    {
                        // Colour output needs JPEG compression and monochrome needs a non-JPEG
                        // one: AUTO, FULL_COLOR, FULLCOLOR or GRAYSCALE with MMR, or MONOCHROME
                        // with JPEG, returns false at once, skipping the end log. The rule is
                        // skipped on the three excluded device names and when compatibility mode
                        // hides colour mode.
                        switch (colorMode.Value)
                        {
                            case "AUTO":
                            case "FULL_COLOR":
                            case "FULLCOLOR":
                            case "GRAYSCALE":
                                {
                                    if (compression.Value != "JPEG")
                                    {
                                        return false;
                                    }
                                    break;
                                }
                            case "MONOCHROME":
                                {
                                    if (compression.Value == "JPEG")
                                    {
                                        return false;
                                    }
                                    break;
                                }
                            default:
                                break;
                        }
                    }
                }

                PROPERTY_SET_TYPE OriginalSize = this.OriginalSize;

                if (!Device.IsDFScanjob)
                {
                    // LONG originals are accepted only from AUTO or FEEDER with monochrome output
                    // and MH, MR, MMR or NONE compression; validCombination starts false and only
                    // that case sets it true. Under compatibility mode the colour counts as
                    // MONOCHROME whatever was sent. A PLATEN source leaves it false, so LONG with
                    // PLATEN fails.
                    if (OriginalSize.Value == "LONG")
                    {
                        validCombination = false;

                        string CMode = string.Empty;
                        if (colorMode != null)
                        {
                            CMode = colorMode.Value;
                        }

                        if (Device.ControlPanel.EnableApplicationCompatibility)
                        {
                            CMode = "MONOCHROME";
                        }

                        if ((originalSource.Value == "AUTO") || (originalSource.Value == "FEEDER"))
                        {
                            if ((CMode == "MONOCHROME") &&
                                ((compression.Value == "MH") || (compression.Value == "MR") ||
                                    (compression.Value == "MMR") || (compression.Value == "NONE")))
                            {
                                validCombination = true;
                            }
                        }
                        else if (originalSource.Value == "PLATEN")
                        {
                            if ((CMode == "MONOCHROME") &&
                                ((compression.Value == "MH") || (compression.Value == "MR") || (compression.Value == "MMR")))
                            {
                                validCombination = false;
                            }
                        }
                    }
                }
                else if (String.Equals("AR2 Series", Device.SimulatorConfig.DeviceName))
                {
                    // For a DF scan job on the CheckArgumentsForARSeries device name, resolution
                    // 200 together with exposure mode TEXT_PHOTO is rejected.
                    var resol = this.Resolution;
                    if (String.Equals("200", resol.Value) &&
                        String.Equals("TEXT_PHOTO",exposureMode.Value))
                    {
                        validCombination = false;
                    }
                }
                if (log.IsInfoEnabled)
                    log.Info("JobExecutionEngine::CheckValidCombination() End");
            }
            return validCombination;
        }

        /// <summary>
        /// Builds the result record returned for a finished, cancelled or failed job. Native jobs
        /// are handed to PrepareNativeJobResults; otherwise the mode comes from the transfer
        /// protocol, the properties list holds five fixed values, paper resources are filled only
        /// when the job was not cancelled, and one FTP-style delivery entry carries host, path and
        /// file name.
        /// </summary>
        protected override JOB_RESULTS_ABSTRACT_TYPE PrepareJobResults()
        {
            if (log.IsInfoEnabled)
                log.Info("ScanJob::PrepareJobResults() begin");

            JobConfigSettings jobConfigSettings = null;

            if (Device.ControlPanel.isJobNativeJob == true)
            {
                return PrepareNativeJobResults();
            }

            jobConfigSettings = new JobConfigSettings();

            if (Status == E_JOB_STATUS_TYPE.CANCELED)
            {
                // A cancelled job reports zero copies in the job settings.
                jobConfigSettings.noOfCopies = "0";
            }

            PROPERTY_SET_TYPE transferProtocol = null;
            // On OSA20Model devices the protocol is not read, so the mode falls to
            // JOB_MODE_FTP_SEND; otherwise FTP, HTTP and SMB map to their own modes and any other
            // value also gives the FTP mode.
            if (!(Device.OSA20Model()))
            {
                transferProtocol = this.TransferProtocol;
            }
            if (transferProtocol == null)
            {
                if (log.IsInfoEnabled)
                    log.Info(" JOB MODE is FTP SEND");
                jobConfigSettings.jobMode = "JOB_MODE_FTP_SEND";
            }
            else
            {
                if (log.IsInfoEnabled)
                    log.Info("JOB MODE is " + transferProtocol.Value);
                switch (transferProtocol.Value)
                {
                    case "FTP":
                        jobConfigSettings.jobMode = "JOB_MODE_FTP_SEND";
                        break;
                    case "HTTP":
                        jobConfigSettings.jobMode = "JOB_MODE_SCAN_TO_HTTP";
                        break;
                    case "SMB":
                        jobConfigSettings.jobMode = "JOB_MODE_SCAN_TO_SMB";
                        break;
                    default:
                        jobConfigSettings.jobMode = "JOB_MODE_FTP_SEND";
                        break;
                }
            }
            if (Elements != null)
            {
                if (!Device.IsDFScanjob)
                {
                    PROPERTY_SET_TYPE duplexMode = this.DuplexMode;
                    jobConfigSettings.duplexMode = duplexMode.Value;
                }
            }

            JOB_RESULTS_SCAN_TYPE JobConfiguration = new JOB_RESULTS_SCAN_TYPE();

            JobConfiguration.deviceinfo = Device.GetDeviceInfo();

            JobConfiguration.jobmode = new JOB_MODE_TYPE();
            JobConfiguration.jobmode.sysname = jobConfigSettings.jobMode;
            JobConfiguration.jobmode.Value = null;

            JobConfiguration.jobstatus = new JOB_STATUS_TYPE();
            JobConfiguration.jobstatus.status = Status;
            JobConfiguration.jobstatus.details = StatusDetails;

            JobConfiguration.mfpjobid = new MFP_JOB_ID_TYPE();
            JobConfiguration.mfpjobid.Item = JobId;

            // The properties section holds fixed values for duplex mode, duplex direction,
            // exposure mode, exposure level and rotation, not the values from the request.
            JobConfiguration.properties = new PROPERTY_SET_TYPE[5];

            JobConfiguration.properties[0] = new PROPERTY_SET_TYPE();
            JobConfiguration.properties[0].sysname = "duplex-mode";
            JobConfiguration.properties[0].Value = "SS";

            JobConfiguration.properties[1] = new PROPERTY_SET_TYPE();
            JobConfiguration.properties[1].sysname = "duplex-dir";
            JobConfiguration.properties[1].Value = "BOOK";

            JobConfiguration.properties[2] = new PROPERTY_SET_TYPE();
            JobConfiguration.properties[2].sysname = "exposure-mode";
            JobConfiguration.properties[2].Value = "SCAN_STANDARD";

            JobConfiguration.properties[3] = new PROPERTY_SET_TYPE();
            JobConfiguration.properties[3].sysname = "exposure-level";
            JobConfiguration.properties[3].Value = "0";

            JobConfiguration.properties[4] = new PROPERTY_SET_TYPE();
            JobConfiguration.properties[4].sysname = "rotation";
            JobConfiguration.properties[4].Value = "ROT_OFF";

            JobConfiguration.resources = new RESOURCE_LIST_SCAN_TYPE();
            if (Status != E_JOB_STATUS_TYPE.CANCELED)
            {
                // The CheckArgumentsForARSeries device name gets a single paper entry with one
                // completed page and a fixed MONOCHROME colour.
                if (Device.SimulatorConfig.DeviceName == "AR2 Series")
                {

                    JobConfiguration.resources.paperout = new RESOURCE_PAPER_TYPE[1];
                    JobConfiguration.resources.paperout[0] = new RESOURCE_PAPER_TYPE();
                    JobConfiguration.resources.paperout[0].sheetcount = jobConfigSettings.noOfCopies;

                    JobConfiguration.resources.paperout[0].pagecount = new JOB_COUNT_TYPE[1];
                    JobConfiguration.resources.paperout[0].pagecount[0] = new JOB_COUNT_TYPE();
                    JobConfiguration.resources.paperout[0].pagecount[0].at = E_JOB_MARK_TYPE.completed;
                    JobConfiguration.resources.paperout[0].pagecount[0].Value = "1";

                    JobConfiguration.resources.paperout[0].copiescount = new JOB_COUNT_TYPE[1];
                    JobConfiguration.resources.paperout[0].copiescount[0] = new JOB_COUNT_TYPE();
                    JobConfiguration.resources.paperout[0].copiescount[0].at = E_JOB_MARK_TYPE.completed;
                    JobConfiguration.resources.paperout[0].copiescount[0].Value = jobConfigSettings.noOfCopies;

                    JobConfiguration.resources.paperout[0].property = new PROPERTY_SET_TYPE[1];
                    JobConfiguration.resources.paperout[0].property[0] = new PROPERTY_SET_TYPE();
                    JobConfiguration.resources.paperout[0].property[0].sysname = "color-mode";
                    JobConfiguration.resources.paperout[0].property[0].Value = "MONOCHROME";
                }
                else
                {
                    // Two colours are tracked: jobColormode for the first paper entry and
                    // resSheetColormode for the third. Both start as MONOCHROME and keep it if no
                    // colour mode is found.
                    string jobColormode = "MONOCHROME";
                    string resSheetColormode = "MONOCHROME";
                    PROPERTY_SET_TYPE colorMode = null;

                    if (Device.ControlPanel.isJobNativeJob == true)
                    {
                        colorMode = new PROPERTY_SET_TYPE();
                        colorMode.sysname = "color-mode";
                        colorMode.Value = jobConfigSettings.colorMode;

                        if (colorMode != null)
                        {
                            if (colorMode.Value == "FULL-COLOR" || colorMode.Value == "FULL_COLOR" || colorMode.Value == "FULLCOLOR")
                            {
                                jobColormode = "FULL-COLOR";
                                resSheetColormode = "FULL-COLOR";
                            }
                            else if (colorMode.Value == "AUTO")
                            {
                                if (Device.UserConfig.DefaultColorMode == "FULL-COLOR" ||
                                    Device.UserConfig.DefaultColorMode == "FULL_COLOR" ||  
                                    Device.UserConfig.DefaultColorMode == "Full-Color" ||
                                    Device.UserConfig.DefaultColorMode == "FULLCOLOR")
                                {                                    
                                    if (Device.ControlPanel.scanJobSettingDetails.colorMode != "MONOCHROME")                                 
                                    {
                                        jobColormode = "FULL-COLOR";
                                        resSheetColormode = "FULL-COLOR";                                        
                                    }
                                    else
                                    {
                                        resSheetColormode = "GRAYSCALE";
                                    }
                                }                                
                                else                                
                                {
                                    resSheetColormode = "GRAYSCALE";
                                }
                            }
                            else
                            {
                                resSheetColormode = colorMode.Value;
                            }
                        }
                    }

                   // Colour derivation: any full-colour spelling sets both to FULL-COLOR; AUTO
                   // gives FULL-COLOR only when the user default is a full-colour spelling and the
                   // panel's scan colour is not MONOCHROME, otherwise the job stays MONOCHROME and
                   // the sheet shows GRAYSCALE; any other value, such as GRAYSCALE, keeps the job
                   // MONOCHROME and copies the value to the sheet.
                   if (Elements!= null)
                    {
                        COMPLEX_SET_TYPE scanelements = Elements.complex[0];
                        colorMode = this.ColorMode;
                        if (null != colorMode)
                        {
                            if (colorMode.Value == "FULL-COLOR" || colorMode.Value == "FULL_COLOR" || colorMode.Value == "FULLCOLOR")
                            {
                                jobColormode = "FULL-COLOR";
                                resSheetColormode = "FULL-COLOR";
                            }
                            else if (colorMode.Value == "AUTO")
                            {
                                if (Device.UserConfig.DefaultColorMode == "FULL-COLOR" ||
                                    Device.UserConfig.DefaultColorMode == "FULL_COLOR" ||
                                    Device.UserConfig.DefaultColorMode == "Full-Color" ||
                                    Device.UserConfig.DefaultColorMode == "FULLCOLOR")
                                {
                                    if (Device.ControlPanel.scanJobSettingDetails.colorMode != "MONOCHROME")
                                    {
                                        jobColormode = "FULL-COLOR";
                                        resSheetColormode = "FULL-COLOR";
                                    }
                                    else
                                    {
                                        resSheetColormode = "GRAYSCALE";
                                    }
                                }
                                else
                                {
                                    resSheetColormode = "GRAYSCALE";
                                }
                            }
                            else
                            {
                                resSheetColormode = colorMode.Value;
                            }
                        }
                    }

                    // Three paper entries: the first holds sheet count and job colour, the second
                    // completed and reserved copy and page counts with the reserved and page
                    // values fixed at 1, and the third sheet count, sheet colour and paper size.
                    JobConfiguration.resources.paperout = new RESOURCE_PAPER_TYPE[3];
                    JobConfiguration.resources.paperout[0] = new RESOURCE_PAPER_TYPE();
                    JobConfiguration.resources.paperout[0].sheetcount = jobConfigSettings.noOfCopies;
                    JobConfiguration.resources.paperout[0].property = new PROPERTY_SET_TYPE[1];
                    JobConfiguration.resources.paperout[0].property[0] = new PROPERTY_SET_TYPE();
                    JobConfiguration.resources.paperout[0].property[0].sysname = "color-mode";
                    JobConfiguration.resources.paperout[0].property[0].Value = jobColormode;

                    JobConfiguration.resources.paperout[1] = new RESOURCE_PAPER_TYPE();
                    JobConfiguration.resources.paperout[1].copiescount = new JOB_COUNT_TYPE[2];
                    JobConfiguration.resources.paperout[1].copiescount[0] = new JOB_COUNT_TYPE();
                    JobConfiguration.resources.paperout[1].copiescount[0].at = E_JOB_MARK_TYPE.completed;
                    JobConfiguration.resources.paperout[1].copiescount[0].Value = jobConfigSettings.noOfCopies;
                    JobConfiguration.resources.paperout[1].copiescount[1] = new JOB_COUNT_TYPE();
                    JobConfiguration.resources.paperout[1].copiescount[1].at = E_JOB_MARK_TYPE.reserved;
                    JobConfiguration.resources.paperout[1].copiescount[1].Value = "1";

                    JobConfiguration.resources.paperout[1].pagecount = new JOB_COUNT_TYPE[2];
                    JobConfiguration.resources.paperout[1].pagecount[0] = new JOB_COUNT_TYPE();
                    JobConfiguration.resources.paperout[1].pagecount[0].at = E_JOB_MARK_TYPE.completed;
                    JobConfiguration.resources.paperout[1].pagecount[0].Value = "1";
                    JobConfiguration.resources.paperout[1].pagecount[1] = new JOB_COUNT_TYPE();
                    JobConfiguration.resources.paperout[1].pagecount[1].at = E_JOB_MARK_TYPE.reserved;
                    JobConfiguration.resources.paperout[1].pagecount[1].Value = "1";

                    JobConfiguration.resources.paperout[2] = new RESOURCE_PAPER_TYPE();
                    JobConfiguration.resources.paperout[2].sheetcount = jobConfigSettings.noOfCopies;
                    JobConfiguration.resources.paperout[2].property = new PROPERTY_SET_TYPE[2];
                    JobConfiguration.resources.paperout[2].property[0] = new PROPERTY_SET_TYPE();
                    JobConfiguration.resources.paperout[2].property[0].sysname = "color-mode";
                    JobConfiguration.resources.paperout[2].property[0].Value = resSheetColormode;
                    JobConfiguration.resources.paperout[2].property[1] = new PROPERTY_SET_TYPE();
                    JobConfiguration.resources.paperout[2].property[1].sysname = "papersize";
                    JobConfiguration.resources.paperout[2].property[1].Value = jobConfigSettings.paperSize;
                }
            }

            // The delivery entry is always typed as an FTP access point, even for HTTP and SMB
            // jobs, and is filled only when Elements exists; its account id stays null and
            // encoding and encryption are both reported as NONE.
            JobConfiguration.resources.deliveryinfo = new RESOURCE_ACCESSPOINT_TYPE[1];
            JobConfiguration.resources.deliveryinfo[0] = new RESOURCE_ACCESSPOINT_TYPE();
            JobConfiguration.resources.deliveryinfo[0].accesspoint = new ACCESS_POINT_FTP_TYPE[1];

            if (Elements != null)
            {

                PROPERTY_SET_TYPE destAddress = this.FtpHost;
                PROPERTY_SET_TYPE fileName = this.FileName;
                PROPERTY_SET_TYPE destPath = this.FtpDestPath;


                ACCESS_POINT_FTP_TYPE temp = new ACCESS_POINT_FTP_TYPE();
                temp.destaddress = destAddress.Value;
                temp.destpath = destPath.Value;
                temp.Security = new CREDENTIALS_TYPE();
                temp.Security.accountid = null;
                JobConfiguration.resources.deliveryinfo[0].accesspoint[0] = temp;

                JobConfiguration.resources.deliveryinfo[0].fileinfo = new PROPERTY_SET_TYPE[3];
                JobConfiguration.resources.deliveryinfo[0].fileinfo[0] = new PROPERTY_SET_TYPE();
                JobConfiguration.resources.deliveryinfo[0].fileinfo[0].sysname = "file-name";
                JobConfiguration.resources.deliveryinfo[0].fileinfo[0].Value = fileName.Value;
                JobConfiguration.resources.deliveryinfo[0].fileinfo[1] = new PROPERTY_SET_TYPE();
                JobConfiguration.resources.deliveryinfo[0].fileinfo[1].sysname = "encoding";
                JobConfiguration.resources.deliveryinfo[0].fileinfo[1].Value = "NONE";
                JobConfiguration.resources.deliveryinfo[0].fileinfo[2] = new PROPERTY_SET_TYPE();
                JobConfiguration.resources.deliveryinfo[0].fileinfo[2].sysname = "encryption";
                JobConfiguration.resources.deliveryinfo[0].fileinfo[2].Value = "NONE";
            }

            // Start and stop times come from the Job base class; the account id comes from the
            // current UI session.
            JobConfiguration.timestamp = new TDSTAMP_TYPE[2];
            JobConfiguration.timestamp[0] = new TDSTAMP_TYPE();
            JobConfiguration.timestamp[0].mark = E_TDSTAMP_MARK_TYPE.JOB_START;
            JobConfiguration.timestamp[0].Value = StartedAt;
            JobConfiguration.timestamp[1] = new TDSTAMP_TYPE();
            JobConfiguration.timestamp[1].mark = E_TDSTAMP_MARK_TYPE.JOB_END;
            JobConfiguration.timestamp[1].Value = StoppedAt;

            JobConfiguration.userinfo = new CREDENTIALS_BASE_TYPE();
            JobConfiguration.userinfo.accountid = Device.UiSession.AccountId;

            if (log.IsInfoEnabled)
                log.Info("ScanJob::PrepareJobResults() End");

            return JobConfiguration;
        }


        /// <summary>
        /// Builds the result for a job run from the simulated control panel. Every value comes from
        /// the panel's job-log collections, and the method clears those collections and the
        /// selected mode at the end, so it runs once per native job, after the logs are filled.
        /// </summary>
        protected override JOB_RESULTS_ABSTRACT_TYPE PrepareNativeJobResults()
        {

            if (log.IsInfoEnabled)
                log.Info("ScanJob::PrepareNativeJobResults() begin");


            OSARemotableTypes.JOB_RESULTS_SCAN_TYPE JobConfiguration = new OSARemotableTypes.JOB_RESULTS_SCAN_TYPE();

            JobConfiguration.deviceinfo = Device.GetDeviceInfo();

            JobConfiguration.jobmode = new OSARemotableTypes.JOB_MODE_TYPE();
            // The mode name is whatever the panel selected; it is reset to null at the end of this
            // method.
            JobConfiguration.jobmode.sysname = Device.ControlPanel.NativeJobModeSelected;
            JobConfiguration.jobmode.Value = null;

            JobConfiguration.jobstatus = new OSARemotableTypes.JOB_STATUS_TYPE();
            JobConfiguration.jobstatus.status = Status;
            JobConfiguration.jobstatus.details = StatusDetails;

            JobConfiguration.mfpjobid = new OSARemotableTypes.MFP_JOB_ID_TYPE();
            JobConfiguration.mfpjobid.Item = JobId;

            // The Account Id log item is reported as the user's account, not as a property, so it
            // gets no slot: with five log items one of which is Account Id, the array has four
            // slots and count runs from 0 to 3.
            int excludeCount = 0;
            if (Device.ControlPanel.PropertyJobLogItems.Get("Account Id") != null)
                excludeCount++;//New requrements send only job-log values that are set.

            int count = 0;

            JobConfiguration.properties = new OSARemotableTypes.PROPERTY_SET_TYPE[Device.ControlPanel.PropertyJobLogItems.Count - excludeCount];

            foreach (String subKey in Device.ControlPanel.PropertyJobLogItems.Keys)
            {
                // Account Id is not to be part of properties in scan job result. 
                if (subKey == "Account Id") continue;

                JobConfiguration.properties[count] = new OSARemotableTypes.PROPERTY_SET_TYPE();
                // Log keys are turned into result property names by Job.ConvertToJobResultFormat;
                // count advances only after a slot has been filled.
                JobConfiguration.properties[count].sysname = Job.ConvertToJobResultFormat(subKey);
                JobConfiguration.properties[count++].Value = Device.ControlPanel.PropertyJobLogItems.Get(subKey);
            }

              JobConfiguration.resources = new OSARemotableTypes.RESOURCE_LIST_SCAN_TYPE();

            if (Status != OSARemotableTypes.E_JOB_STATUS_TYPE.CANCELED)
            {
                if (Device.SimulatorConfig.DeviceName == "AR2 Series")
                {
                    JobConfiguration.resources.paperout = new OSARemotableTypes.RESOURCE_PAPER_TYPE[1];
                    JobConfiguration.resources.paperout[0] = new OSARemotableTypes.RESOURCE_PAPER_TYPE();
                    // The sheet count is read from the resource log and cast to string; page and
                    // copy counts are fixed at 1 for this device name.
                    JobConfiguration.resources.paperout[0].sheetcount = (string)Device.ControlPanel.ResourceJobLogItems.Get("Sheet Count");
                    
                    JobConfiguration.resources.paperout[0].pagecount = new OSARemotableTypes.JOB_COUNT_TYPE[1];
                    JobConfiguration.resources.paperout[0].pagecount[0] = new OSARemotableTypes.JOB_COUNT_TYPE();
                    JobConfiguration.resources.paperout[0].pagecount[0].at = E_JOB_MARK_TYPE.completed;
                    JobConfiguration.resources.paperout[0].pagecount[0].Value = "1";
                    
                    JobConfiguration.resources.paperout[0].copiescount = new OSARemotableTypes.JOB_COUNT_TYPE[1];
                    JobConfiguration.resources.paperout[0].copiescount[0] = new OSARemotableTypes.JOB_COUNT_TYPE();
                    JobConfiguration.resources.paperout[0].copiescount[0].at = E_JOB_MARK_TYPE.completed;
                    JobConfiguration.resources.paperout[0].copiescount[0].Value = "1";
                    
                    JobConfiguration.resources.paperout[0].property = new OSARemotableTypes.PROPERTY_SET_TYPE[1];
                    JobConfiguration.resources.paperout[0].property[0] = new OSARemotableTypes.PROPERTY_SET_TYPE();
                    JobConfiguration.resources.paperout[0].property[0].sysname = "color-mode";
                    JobConfiguration.resources.paperout[0].property[0].Value = "MONOCHROME";
                }
                else
                {
                    JobConfiguration.resources.paperout = new OSARemotableTypes.RESOURCE_PAPER_TYPE[3];
                    JobConfiguration.resources.paperout[0] = new OSARemotableTypes.RESOURCE_PAPER_TYPE();
                    JobConfiguration.resources.paperout[0].property = new OSARemotableTypes.PROPERTY_SET_TYPE[1];
                    JobConfiguration.resources.paperout[0].property[0] = new OSARemotableTypes.PROPERTY_SET_TYPE();
                    // Colour starts from the logged Color Mode and falls back to MONOCHROME when
                    // compatibility mode hides colour mode for this job type, for the two excluded
                    // device names, or when nothing was logged.
                    string jobColormode = Device.ControlPanel.PropertyJobLogItems.Get("Color Mode");

                    bool bColorModePropertyinVirtualModel = Utils.CheckColorModePropertyInVirtualModel((E_MFP_JOB_TYPE)JobId.jobtype);

                    //Handle the Virtual Flavor here
                    if ((Device.ControlPanel.EnableApplicationCompatibility == true) && bColorModePropertyinVirtualModel == false)
                    {
                        jobColormode = "MONOCHROME";
                    }

                    if ((Device.SimulatorConfig.DeviceName == "Half-VGA MX-M 32 Series")
                        || (Device.SimulatorConfig.DeviceName == "Half-VGA MX-M 35 Series"))
                    {
                        jobColormode = "MONOCHROME";
                    }
                    else if (string.IsNullOrEmpty(jobColormode))
                    {
                        jobColormode = "MONOCHROME";
                    }

                    if (!String.IsNullOrEmpty(jobColormode))
                    {
                        // Reported colours are reduced to two: AUTO and FULL_COLOR become
                        // FULL-COLOR and GRAYSCALE becomes MONOCHROME, while other logged text is
                        // reported unchanged. Because of the fallback above the string is never
                        // empty here.
                        if ("AUTO" == jobColormode || "FULL_COLOR" == jobColormode)
                        {
                            jobColormode = "FULL-COLOR";
                        }
                        else if ("GRAYSCALE" == jobColormode)
                        {
                            jobColormode = "MONOCHROME";
                        }
                        JobConfiguration.resources.paperout[0].property[0].sysname = "color-mode";
                        JobConfiguration.resources.paperout[0].property[0].Value = jobColormode;
                    }
                    JobConfiguration.resources.paperout[1] = new OSARemotableTypes.RESOURCE_PAPER_TYPE();
                    JobConfiguration.resources.paperout[2] = new OSARemotableTypes.RESOURCE_PAPER_TYPE();

                    string invalidSheetCount = Device.ControlPanel.ResourceJobLogItems.Get("Invalid Sheet Count");
                    string sheetCount = Device.ControlPanel.ResourceJobLogItems.Get("Sheet Count");
                    string copiesCount = Device.ControlPanel.ResourceJobLogItems.Get("Copies Count");
                    string pageCount = Device.ControlPanel.ResourceJobLogItems.Get("Page Count");
                    
                    // The log entry only switches the sheet counts on; the value written is the
                    // panel's SheetCount formatted with the invariant culture, not the logged
                    // text.
                    if (sheetCount != null)
                    {
                        JobConfiguration.resources.paperout[2].sheetcount = Device.ControlPanel.SheetCount.ToString(CultureInfo.InvariantCulture);
                        JobConfiguration.resources.paperout[0].sheetcount = Device.ControlPanel.SheetCount.ToString(CultureInfo.InvariantCulture);
                    }
                    // Copies and pages are each reported twice, as reserved and as completed, with
                    // the same logged value; the third entry repeats the completed page count.
                    if (copiesCount != null)
                    {
                        JobConfiguration.resources.paperout[1].copiescount = new OSARemotableTypes.JOB_COUNT_TYPE[2];
                        JobConfiguration.resources.paperout[1].copiescount[0] = new OSARemotableTypes.JOB_COUNT_TYPE();
                        JobConfiguration.resources.paperout[1].copiescount[0].at = E_JOB_MARK_TYPE.reserved;
                        JobConfiguration.resources.paperout[1].copiescount[0].Value = copiesCount;
                        JobConfiguration.resources.paperout[1].copiescount[1] = new OSARemotableTypes.JOB_COUNT_TYPE();
                        JobConfiguration.resources.paperout[1].copiescount[1].at = E_JOB_MARK_TYPE.completed;
                        JobConfiguration.resources.paperout[1].copiescount[1].Value = copiesCount;
                    }
                    if (pageCount != null)
                    {
                        JobConfiguration.resources.paperout[1].pagecount = new OSARemotableTypes.JOB_COUNT_TYPE[2];
                        JobConfiguration.resources.paperout[1].pagecount[0] = new OSARemotableTypes.JOB_COUNT_TYPE();
                        JobConfiguration.resources.paperout[1].pagecount[0].at = E_JOB_MARK_TYPE.reserved;
                        JobConfiguration.resources.paperout[1].pagecount[0].Value = pageCount;
                        JobConfiguration.resources.paperout[1].pagecount[1] = new OSARemotableTypes.JOB_COUNT_TYPE();
                        JobConfiguration.resources.paperout[1].pagecount[1].at = E_JOB_MARK_TYPE.completed;
                        JobConfiguration.resources.paperout[1].pagecount[1].Value = pageCount;

                        JobConfiguration.resources.paperout[2].pagecount = new OSARemotableTypes.JOB_COUNT_TYPE[1];
                        JobConfiguration.resources.paperout[2].pagecount[0] = new OSARemotableTypes.JOB_COUNT_TYPE();
                        JobConfiguration.resources.paperout[2].pagecount[0].at = E_JOB_MARK_TYPE.completed;
                        JobConfiguration.resources.paperout[2].pagecount[0].Value = pageCount;
                    }
                    if (invalidSheetCount != null)
                    {
                        JobConfiguration.resources.paperout[1].invalidsheetcount = invalidSheetCount;
                        JobConfiguration.resources.paperout[2].invalidsheetcount = invalidSheetCount;
                    }

                    JobConfiguration.resources.paperout[2].property = new OSARemotableTypes.PROPERTY_SET_TYPE[3];
                    JobConfiguration.resources.paperout[2].property[0] = new OSARemotableTypes.PROPERTY_SET_TYPE();
                    JobConfiguration.resources.paperout[2].property[0].sysname = "color-mode";
                    JobConfiguration.resources.paperout[2].property[0].Value = jobColormode;
                    JobConfiguration.resources.paperout[2].property[1] = new OSARemotableTypes.PROPERTY_SET_TYPE();
                    JobConfiguration.resources.paperout[2].property[1].sysname = "papersize";
                    JobConfiguration.resources.paperout[2].property[1].Value = Device.ControlPanel.ResourceJobLogItems.Get("Paper Size");
                    JobConfiguration.resources.paperout[2].property[2] = new OSARemotableTypes.PROPERTY_SET_TYPE();
                    JobConfiguration.resources.paperout[2].property[2].sysname = "papertype";
                    JobConfiguration.resources.paperout[2].property[2].Value = Device.ControlPanel.ResourceJobLogItems.Get("Paper Type");
                }
            }
            
            JobConfiguration.timestamp = new OSARemotableTypes.TDSTAMP_TYPE[2];
            JobConfiguration.timestamp[0] = new OSARemotableTypes.TDSTAMP_TYPE();
            JobConfiguration.timestamp[0].mark = OSARemotableTypes.E_TDSTAMP_MARK_TYPE.JOB_START;
            JobConfiguration.timestamp[0].Value = StartedAt;
            JobConfiguration.timestamp[1] = new OSARemotableTypes.TDSTAMP_TYPE();
            JobConfiguration.timestamp[1].mark = OSARemotableTypes.E_TDSTAMP_MARK_TYPE.JOB_END;
            JobConfiguration.timestamp[1].Value = StoppedAt;

            JobConfiguration.userinfo = new OSARemotableTypes.CREDENTIALS_BASE_TYPE();
            String accountId = Device.ControlPanel.PropertyJobLogItems.Get("Account Id");
            // A missing or empty logged account id is reported as the literal invalid.
            if (String.IsNullOrEmpty(accountId))
            {
                JobConfiguration.userinfo.accountid = "invalid";
            }
            else
            {
                JobConfiguration.userinfo.accountid = accountId;
            }

            // Resets the panel state so that the next native job starts with empty logs and no
            // selected mode.
            Device.ControlPanel.NativeJobModeSelected = null;
            Device.ControlPanel.ResourceJobLogItems.Clear();
            Device.ControlPanel.PropertyJobLogItems.Clear();

            if (log.IsInfoEnabled)
                log.Info("ScanJob::PrepareNativeJobResults() End");

            return JobConfiguration;
        }

        /// <summary>
        /// Runs the simulated scan and returns a code: 0 after a send attempt not interrupted by a
        /// device restart, 1 when the user answers Yes in the CustomScan dialog, and 2 when the job
        /// stops early for an error, a cancellation, a pending job-build read or a restart. Status
        /// is updated along the way.
        /// </summary>
        public override int ExecuteJob()
        {
            // Delay in milliseconds used between simulated state transitions, derived from this
            // job.
            int msStateTrans = OsaSimulator.Utility.Utils.WaitTimebetweenJobStateTranstition(this);
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::_fakeExecuteScanJob() Begin");

            int returnValue = 0;

            // Panel-configured outcomes come first: a forced error sets ERROR and a forced cancel
            // runs ProcessJobCancel, both before any setting is read.
            if (OSAJobStatus.ERROR == Device.ControlPanel.scanJobSettingDetails.JobStatus)
            {
                //send job error event
                Status = OSARemotableTypes.E_JOB_STATUS_TYPE.ERROR;
                returnValue = 2;
                return returnValue;
            }

            if (OSAJobResult.CANCELED == Device.ControlPanel.scanJobSettingDetails.JobResult)
            {
                ProcessJobCancel();
                returnValue = 2;
                return returnValue;
            }

            PROPERTY_SET_TYPE originalSource = this.OriginalSource;
            PROPERTY_SET_TYPE colorMode = null;
            // Colour mode stays null for three device names and in compatibility mode; IsColorMode
            // then receives null when the counter is chosen, and getSourcePathofScannedFile
            // applies the same test.
            if (!((Device.SimulatorConfig.DeviceName == "AR2 Series")
                || (Device.SimulatorConfig.DeviceName == "Half-VGA MX-M 32 Series")
                || (Device.SimulatorConfig.DeviceName == "Half-VGA MX-M 35 Series")
                || Device.ControlPanel.EnableApplicationCompatibility))
            {
                colorMode = this.ColorMode;
            }

            PROPERTY_SET_TYPE specialMode = null;
            PROPERTY_SET_TYPE nextScanDialog = null;
            // Special mode and the next-scan dialog are not read on OSA20Model devices; with both
            // null, only a PLATEN source can enter the job-build branches below, and only the
            // second one.
            if (!(Device.OSA20Model()))
            {
                specialMode = this.SpecialMode;
                nextScanDialog = this.NextScanDialog;
            }

            
            bool bJobBuild = false;
            // With the next-scan dialog TRUE and a job-build mode or PLATEN source, the job waits
            // on ReadEndNotified: while it is false the job either cancels or is parked as SCANNED
            // and returns 2; once it is true bJobBuild skips the CustomScan prompt and the image
            // is sent.
            if ((nextScanDialog != null) &&
                (nextScanDialog.Value.ToUpper(CultureInfo.InvariantCulture).CompareTo("TRUE") == 0))
            {
                if ((specialMode !=null &&
                    (specialMode.Value.Contains("JOB_BUILD") || specialMode.Value.Contains("JOB_BUILD_MIXED_SOURCE"))) ||
                    (originalSource != null && String.Equals(originalSource.Value, "PLATEN")))
                {
                    if(!ReadEndNotified)
                    {
                        if (IsCanceled)
                        {
                            ProcessJobCancel();
                            returnValue = 2;
                            return returnValue;
                        }
                        else
                        {
                            Status = OSARemotableTypes.E_JOB_STATUS_TYPE.SCANNED;
                         returnValue = 2;
                            return returnValue;
                        }
                    }
                    else
                    {
                        bJobBuild = true;
                    }
                }
            }
            // Job-build or PLATEN scans that did not take the path above show the CustomScan
            // prompt on the control panel: Yes returns 1 without sending anything, any other
            // answer waits one state-transition delay and continues to sending.
            if (!bJobBuild && ((specialMode != null &&
                  (specialMode.Value.Contains("JOB_BUILD") || specialMode.Value.Contains("JOB_BUILD_MIXED_SOURCE"))) ||
                  (originalSource != null && String.Equals(originalSource.Value, "PLATEN"))))
            {
                if (IsCanceled)
                {
                    ProcessJobCancel();
                    returnValue = 2;
                    return returnValue;
                }
                else
                {
                    if ((specialMode != null) &&
                    (specialMode.Value.Contains("JOB_BUILD") || specialMode.Value.Contains("JOB_BUILD_MIXED_SOURCE")))
                    {
                        // Job-build special modes mark the job before the prompt; the flag is
                        // cleared again only after a successful send.
                        jobBuildEnabled = true;
                    }
                    CustomScan scanMsg = new CustomScan(this);
                    if (scanMsg.ShowDialog(Device.ControlPanel) == DialogResult.Yes)
                    {
                        returnValue = 1;
                        return returnValue;
                    }
                    else
                    {
                        Thread.Sleep(msStateTrans);
                    }
                }
            }

            try
            {
                // OSA40Model devices with preview set to true show a ScanPreview dialog first;
                // cancelling it only sets IsCanceled, which the send loop checks before its first
                // transfer.
                if (Device.OSA40Model())
                {
                    PROPERTY_SET_TYPE Preview = this.Preview;
                    if (Preview.Value != null && "true" == Preview.Value.ToLowerInvariant())
                    {
                        if (IsCanceled)
                        {
                            ProcessJobCancel();
                            returnValue = 2;
                            return returnValue;
                        }
                        ScanPreview previewDialog = new ScanPreview();

                        if (previewDialog.ShowDialog(Device.ControlPanel) == DialogResult.Cancel)
                        {
                            IsCanceled = true;
                        }
                        else
                        {
                            Thread.Sleep(msStateTrans);
                        }
                    }
                }
            }
            catch (InvalidOperationException ex)
            {
                // Dialog errors of these three types are logged and the job carries on to sending.
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
            }
            catch (ArgumentException ex)
            {
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
            }
            // IseOSA jobs that are not cancelled report STARTED and wait the panel's transition
            // time before sending.
            if (IseOSA)
            {
                if (!IsCanceled)
                {
                    Status = OSARemotableTypes.E_JOB_STATUS_TYPE.STARTED;
                    Thread.Sleep(Device.ControlPanel.scanJobSettingDetails.secStateTrans);

                }
            }
            // Outcome of the send: success adds one to the colour or monochrome scan counter, sets
            // FINISHED and clears jobBuildEnabled; a device restart clears the restart flag and
            // returns 2; any other failure not caused by cancellation shows an error box and sets
            // ERROR.
            if ((_sendScannedImage()))
            {
                if (JobExecutionEngine.IsColorMode(colorMode) == true)
                {
                    Device.UpdateCounter("CNT_SCAN_FULL_COLOR", 1);
                }
                else
                {
                    Device.UpdateCounter("CNT_SCAN", 1);
                }
                Status = OSARemotableTypes.E_JOB_STATUS_TYPE.FINISHED;
                jobBuildEnabled = false;
            }
            else if (Device.DeviceRestarted)
            {
                Device.DeviceRestarted = false;
                returnValue = 2;
            }
            else if (Status != OSARemotableTypes.E_JOB_STATUS_TYPE.CANCELED)
            {
                // error occured
                MessageBox.Show(Device.ControlPanel,
                InternalErrors.SCANCOMMERRORMSG, //message to be displayed for user
                Generic.ApplicationTitle, //dialog box title
                MessageBoxButtons.OK, //dispalay Ok button
                MessageBoxIcon.Error, //display error icon
                MessageBoxDefaultButton.Button1, //Ok button is the default one
                0);
                Status = OSARemotableTypes.E_JOB_STATUS_TYPE.ERROR;
            }
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::_fakeExecuteScanJob() End");
            return returnValue;
        }

        /// <summary>
        /// Sends the prepared sample image as one file or, when pages-per-file splitting is active,
        /// as a numbered series until totalPagesToBeScanned pages are covered. Returns true only if
        /// the last transfer succeeded; cancellation, restart, the 999-file limit, an SMB
        /// connection failure or a NullReferenceException give false, and the FTP connection and
        /// SMB session are closed whenever they were created.
        /// </summary>
        public bool _sendScannedImage()
        {
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::_sendScannedImage() Begin");

            bool returnStatus = false;

            if (Elements == null)
                return returnStatus;

            FTPFileTransporter ftp = null;
            ImpersonateOSAUser smbUser = null;
            try
            {

                PROPERTY_SET_TYPE transferProtocol = null;
                if (!(Device.OSA20Model()))
                {
                    transferProtocol = this.TransferProtocol;
                }
                PROPERTY_SET_TYPE fileformat = this.FileFormat;
                // The extension is fixed once per send and reused for every numbered part.
                String fileExtension = CorrectFileExtn(fileformat.Value);

                PROPERTY_SET_TYPE fileName = this.FileName;
                // An empty file name is replaced by a generated scanFromMFP name written into the
                // property value before any destination name is built.
                if (fileName.Value.Length == 0)
                {
                    fileName.Value = GenerateNewFileName();
                }

                string selectedTransportProtocol = "FTP";
                if ((transferProtocol != null) && (string.IsNullOrEmpty(transferProtocol.Value) == false))
                {
                    selectedTransportProtocol = transferProtocol.Value;
                }

                PROPERTY_SET_TYPE pagesPerFile = this.PagesPerFile;
                int numberOfPagesPerPart = 0;
                // Pages per file is parsed as an integer and capped at 99: a non-numeric value
                // such as abc leaves 0, meaning no splitting, and 150 becomes 99.
                if ((pagesPerFile != null) && (pagesPerFile.Value != null))
                {
                    try
                    {
                        numberOfPagesPerPart = Convert.ToInt32(pagesPerFile.Value, CultureInfo.InvariantCulture);

                        if (numberOfPagesPerPart > 99)
                        {
                            numberOfPagesPerPart = 99;
                        }
                    }
                    catch (ArgumentException)
                    {
                    }
                    catch (OverflowException)
                    {
                    }
                    catch (FormatException)
                    {
                    }
                    //Create single file in case of image file.                    
                    if ((numberOfPagesPerPart != 0) && (fileExtension.CompareTo("jpg") == 0))
                    {
                        // JPEG output is split one page per file whenever splitting is requested,
                        // whatever count was sent.
                        numberOfPagesPerPart = 1;
                    }                    
                }
                int totalPages = 0;
                int totalPagesToBeScanned = Device.ControlPanel.scanJobSettingDetails.totalPagesToBeScanned;
                int fileTransferDelayTime = Device.ControlPanel.scanJobSettingDetails.delayBetweenFileTransfer;
                string nameOfPartThatIsTransfered = string.Empty;
                // FTP creates one transporter reused for every part; SMB opens the session first
                // and returns false if that fails, with finally still closing it; HTTP needs no
                // setup here.
                switch (selectedTransportProtocol)
                {
                    case "FTP":
                        ftp = new FTPFileTransporter();
                        break;
                    case "SMB":

                        smbUser = new ImpersonateOSAUser();

                        if (!(GetSMBParamsAndOpenConnection(smbUser)))
                        {
                            return false;
                        }
                        break;
                }

                // The first destination name is built before the loop; with splitting this already
                // uses and advances fileCounterForPagesPerfile.
                string destinationFile = getDestinationFileName(fileExtension,out nameOfPartThatIsTransfered);

                do
                {
                    // retvalue marks the last part: it is true without splitting and, with
                    // splitting, only when the remaining pages fit into one part. Example with 10
                    // pages and 4 per file: parts of 4, 4 and 2 pages, retvalue false, false,
                    // true, files _001 to _003.
                    Boolean retvalue = true;
                    int numberOfPagesInThisPart = numberOfPagesPerPart;
                    if (numberOfPagesPerPart > 0)
                    {
                        retvalue = false;
                        if ((totalPagesToBeScanned - totalPages) <= numberOfPagesPerPart)
                        {
                            numberOfPagesInThisPart = totalPagesToBeScanned - totalPages;
                            retvalue = true;
                        }
                    }
                    if(IsCanceled || Device.DeviceRestarted)
                    {
                        Trace.WriteLine("Job Cancelled");
                        string lastTransferredFileName = fileName.Value;
                        if ((numberOfPagesPerPart > 0) && IsCanceled)
                        {
                            // With splitting the counter is two ahead of the last file sent, so
                            // counter minus 2 names it: after _001 and _002 were sent and _003 was
                            // built, the counter is 4 and _002 is removed.
                            string strPagesperFileNumber = string.Format(CultureInfo.InvariantCulture, "{0:000}", fileCounterForPagesPerfile - 2);
                            string totalFileName = lastTransferredFileName + "_" + strPagesperFileNumber + "." + fileExtension;
                            RemoveLastTransferredFile(totalFileName);
                        }
                        // ProcessJobCancel runs only for a real cancel; on a restart the status is
                        // left to ExecuteJob.
                        if (!Device.DeviceRestarted && IsCanceled)
                        {
                            ProcessJobCancel();
                        }
                        returnStatus = false;
                        break;
                    }
                    switch (selectedTransportProtocol)
                    {
                        case "FTP":
                            // The keep-alive flag is the negation of retvalue, so the FTP
                            // connection is held open for every part except the last.
                            returnStatus = sendScannedImageViaFTP(destinationFile, ftp,!retvalue);
                            break;
                        case "HTTP":
                            returnStatus = sendScannedImageViaHTTP(destinationFile);
                            break;
                        case "SMB":
                            returnStatus = sendScannedImageViaSMB(destinationFile);
                            break;
                        default:
                            break;
                    }
                    // Any failed transfer ends the loop with false and without a transfer event.
                    if (!returnStatus)
                    {
                        break;
                    }
                    // Numbered parts are produced only on OSA32Model, on models that support pages
                    // per scan, or in compatibility mode; elsewhere a single transfer is made and
                    // reported as one page even when pages-per-file was set.
                    if (Device.OSA32Model() || Device.OSAModelSupportsPagesPerScan() || Device.ControlPanel.EnableApplicationCompatibility)
                    {
                        if (numberOfPagesPerPart >= 1)
                        {
                            totalPages += numberOfPagesInThisPart;
                            SendFileTransferEvent(nameOfPartThatIsTransfered, numberOfPagesInThisPart);
   
                            // The series is capped at 999 files: after file _999 the counter minus
                            // one reaches 999, so the job is cancelled and false returned; earlier
                            // parts wait fileTransferDelayTime before the next name is built.
                            if (fileCounterForPagesPerfile - 1 >= 999)
                            {
                                ProcessJobCancel();
                                returnStatus = false;
                                break;
                            }
                            else
                            {
                                Thread.Sleep(fileTransferDelayTime);
                            }                           
                            destinationFile = getDestinationFileName(fileExtension, out nameOfPartThatIsTransfered);
                            continue;
                        }
                    }
                    SendFileTransferEvent(nameOfPartThatIsTransfered, 1);
                    break;
                }
                while (totalPages < totalPagesToBeScanned);
                
            }
            catch (NullReferenceException ex)
            {
                // A NullReferenceException from any missing setting read during sending is logged
                // and reported as a failed send.
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
                return false;
            }
            finally
            {
                // Cleanup runs on every exit path; the SMB destination is recomputed from
                // SmbDestPath to close the session opened earlier.
                if (ftp != null)
                {
                    ftp.Close();
                }

                if (smbUser != null)
                {
                    String destination = GetSMBDestination();
                    smbUser.closeSMBsession(destination);
                }
            }
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::_sendScannedImage() End");
            return returnStatus;
        }

        /// <summary>
        /// Maps an upper-case format name to a file extension: JPEG to jpg, the twelve PDF variants
        /// to pdf, XPS to xps and TIFF to tif. Matching is exact, and any other input, such as PNG
        /// or a lower-case tiff, is returned unchanged as the extension.
        /// </summary>
        private static String CorrectFileExtn(String fileExtension)
        {
            if (log.IsInfoEnabled)
                log.Info(" JobExecutionEngine::CorrectFileExtn() Begin");
            if (fileExtension == "JPEG")
            {
                fileExtension = "jpg";
            }
            else if ((fileExtension == "ENCRYPT_PDF") || (fileExtension == "COMPACT_PDF") ||
                (fileExtension == "COMPACT_PDF_ULTRA_FINE") || (fileExtension == "ENCRYPT_COMPACT_PDF")
                || (fileExtension == "ENCRYPT_COMPACT_PDF_ULTRA_FINE") || (fileExtension == "PDF") ||
                (fileExtension == "PDFA") || (fileExtension == "COMPACT_PDFA") || (fileExtension == "COMPACT_PDFA_ULTRA_FINE") ||
                (fileExtension == "PRIORITY_BLACK_PDF") || (fileExtension == "PRIORITY_BLACK_PDFA") || (fileExtension == "ENCRYPT_PRIORITY_BLACK_PDF"))
            {


                fileExtension = "pdf";
            }
            else if (fileExtension == "XPS")
            {
                fileExtension = "xps";
            }
            else if (fileExtension == "TIFF")
            {
                fileExtension = "tif";
            }
            if (log.IsInfoEnabled)
                log.Info(" JobExecutionEngine::CorrectFileExtn() End");
            return fileExtension;
        }

        /// <summary>
        /// Builds a name from the fixed prefix scanFromMFP and the local time as 16 digits: four
        /// for the year, then two each for month, day, 24-hour hour, minute, second and hundredths
        /// of a second, 27 characters in all. Two calls within the same hundredth give the same
        /// name; an empty string comes back only if formatting throws FormatException.
        /// </summary>
        private static String GenerateNewFileName()
        {
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::GenerateNewFileName() Begin");
            String newFileName;

            try
            {
                String time = (DateTime.Now.ToString("yyyyMMddHHmmssff", CultureInfo.InvariantCulture));
                string name = "scanFromMFP" + time;
                newFileName = name;
                return newFileName;
            }
            catch (FormatException ex)
            {
                if (log.IsInfoEnabled)
                    log.Error(ex.Message, ex);
            }

            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::GenerateNewFileName() End");
            return string.Empty;
        }

        /// <summary>
        /// Builds the next destination path and returns the bare file name through fileName. On the
        /// listed models a JPEG without splitting is named name_001.jpg; with splitting on models
        /// that support pages per scan the name gets the three-digit counter, which is then
        /// advanced; otherwise it is name plus extension. Pages per file is parsed again here
        /// without the 99 cap.
        /// </summary>
        private String getDestinationFileName(String ext, out String fileName)
        {
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::getDestinationFileName() Begin");

            String strFileName = "";

            PROPERTY_SET_TYPE destName = this.FileName;
            String name = destName.Value;
            PROPERTY_SET_TYPE nPagesPerFile = this.PagesPerFile;
            Int32 nPp = 0;
            if ((nPagesPerFile != null) && (nPagesPerFile.Value != null))
            {
                try
                {
                    nPp = Convert.ToInt32(nPagesPerFile.Value, CultureInfo.InvariantCulture);
                }
                catch (ArgumentException)
                {
                }
                catch (OverflowException)
                {
                }
                catch (FormatException)
                {
                }
            }
            // Precedence groups this as (OSA20Model and not the CheckArgumentsForARSeries device
            // name, or an OSA30, OSA32, OSA35 or OSA40 model) and a jpg extension and no
            // splitting.
            if ((Device.OSA20Model() && (Device.SimulatorConfig.DeviceName != "AR2 Series")
                || (Device.OSA30Model())
                || (Device.OSA32Model())
                || (Device.OSA35Model())
                || (Device.OSA40Model()))
                && (ext == "jpg") && (nPp == 0))
            {
                strFileName = strFileName + name + "_001" + "." + ext;
            }
            else if ((Device.OSA32Model() || Device.OSAModelSupportsPagesPerScan() || Device.ControlPanel.EnableApplicationCompatibility)
                && (nPp > 0))
            {
                string strPagesperFileNumber = string.Format(CultureInfo.InvariantCulture, "{0:000}", fileCounterForPagesPerfile);
                strFileName = strFileName + name + "_" + strPagesperFileNumber + "." + ext;
                fileCounterForPagesPerfile = fileCounterForPagesPerfile + 1;
            }
            else
            {
                strFileName = name + "." + ext;
            }
            PROPERTY_SET_TYPE transferProtocol = null;
            if (!(Device.OSA20Model()))
            {
                transferProtocol = this.TransferProtocol;
            }
            PROPERTY_SET_TYPE destPath = null;
            // A destination folder is added only for FTP and SMB, and only when the protocol was
            // read, which excludes OSA20Model devices; HTTP names carry no folder.
            if ((transferProtocol != null) && (transferProtocol.Value != null))
            {
                switch (transferProtocol.Value)
                {
                    case "FTP":
                        destPath = this.FtpDestPath;
                        break;
                    case "SMB":
                        destPath = this.SmbDestPath;
                        break;
                    default:
                        break;
                }
            }
            string dest = string.Empty;
            if (destPath != null)
            {
                if (destPath.Value != null)
                {
                    dest = destPath.Value;
                }
            }

            // A separator is added when the folder lacks one: folder scans/out and file
            // report_002.pdf give scans/out\report_002.pdf, while scans/out/ is used as it is.
            if (!(string.IsNullOrEmpty(dest)) && !(dest.EndsWith("\\")) && !(dest.EndsWith("/")))
            {
                dest += "\\";
            }

            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::getDestinationFileName() End");
            fileName = strFileName;
            return dest + strFileName;
        }

        /// <summary>
        /// Opens the SMB session for the whole send: the user name comes with doubled backslashes
        /// collapsed, the password as stored, and the destination as reshaped by GetSMBDestination.
        /// An empty destination returns false without trying to connect; otherwise the result of
        /// openSMBsession is returned.
        /// </summary>
        private bool GetSMBParamsAndOpenConnection(ImpersonateOSAUser smbUser)
        {
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::GetSMBParamsAndOpenConnection() Begin");
            PROPERTY_SET_TYPE userName = this.SmbUserName;
            userName = this.PrepareSMBUserNameForIE();
            PROPERTY_SET_TYPE pwd = this.SmbPassword;

            bool retVal = true;

            String destination = GetSMBDestination();
            if (string.IsNullOrEmpty(destination))
            {
                return false;
            }
            if (smbUser.openSMBsession(userName.Value, pwd.Value, destination))
            {
                retVal = true;
            }
            else
            {
                retVal = false;
            }
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::GetSMBParamsAndOpenConnection() Begin");
            return retVal;
        }

        /// <summary>
        /// Deletes a file already delivered when a split job is cancelled, with the protocol read
        /// here on every model. HTTP has no removal and returns false. FTP opens a separate
        /// connection without keep-alive, aimed at the bare file name, and returns the delete
        /// result. SMB deletes the destination folder plus backslash plus file name and returns
        /// true even when deletion failed.
        /// </summary>
        private bool RemoveLastTransferredFile(string lastTransferredFileName)
        {
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::RemoveLastTransferredFile() Begin");
            bool retVal = false;

            PROPERTY_SET_TYPE transferProtocol = this.TransferProtocol;
            string selectedTransportProtocol = "FTP";
            if ((transferProtocol != null) && (string.IsNullOrEmpty(transferProtocol.Value) == false))
            {
                selectedTransportProtocol = transferProtocol.Value;
            }
            FTPFileTransporter ftpFileTransporter;
            PROPERTY_SET_TYPE destinationPath;
            switch (selectedTransportProtocol)
            {
                case "HTTP":
                    break;
                case "FTP":
                    ftpFileTransporter = new FTPFileTransporter();
                    GetFTPParamsAndOpenConnection(ftpFileTransporter, lastTransferredFileName, false);
                    retVal = ftpFileTransporter.DeleteFile();
                    break;
                case "SMB":
                    destinationPath = this.SmbDestPath;
                    string smbDest = destinationPath.Value + "\\" + lastTransferredFileName;
                    try
                    {
                        // File.Delete does not throw for a file that is absent, so a part that
                        // never arrived counts as removed; the exceptions below are logged only.
                        File.Delete(smbDest);
                    }
                    catch (ArgumentNullException ex)
                    {
                        if (log.IsErrorEnabled)
                            log.Error(ex.Message, ex);
                    }
                    catch (DirectoryNotFoundException ex)
                    {
                        if (log.IsErrorEnabled)
                            log.Error(ex.Message, ex);
                    }
                    catch (NotSupportedException ex)
                    {
                        if (log.IsErrorEnabled)
                            log.Error(ex.Message, ex);
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        if (log.IsErrorEnabled)
                            log.Error(ex.Message, ex);
                    }
                    catch (ArgumentException ex)
                    {
                        if (log.IsErrorEnabled)
                            log.Error(ex.Message, ex);
                    }
                    catch (PathTooLongException ex)
                    {
                        if (log.IsErrorEnabled)
                            log.Error(ex.Message, ex);
                    }
                    catch (IOException ex)
                    {
                        if (log.IsErrorEnabled)
                            log.Error(ex.Message, ex);
                    }
                    retVal = true;
                    break;
                default:
                    break;
            }
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::RemoveLastTransferredFile() End");
            return retVal;
        }

        /// <summary>
        /// Gathers host and credentials from the FTP getters and opens the transporter for the
        /// given destination. The secure flag is false for FTP and true for FTPS_IMPLICIT or
        /// FTPS_EXPLICIT, and any other URL type also leaves it false; keepAlive is passed through
        /// unchanged.
        /// </summary>
        private void GetFTPParamsAndOpenConnection(FTPFileTransporter ftp, String destination, bool keepAlive)
        {
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::GetFTPParamsAndOpenConnection() Begin");
            PROPERTY_SET_TYPE username = this.FtpUserName;
            PROPERTY_SET_TYPE pwd = this.FtpPassword;
            PROPERTY_SET_TYPE urlType = this.FtpUrlType;
            PROPERTY_SET_TYPE destinationHost = this.FtpHost;
            bool protocol = false;
            if ("FTP" == urlType.Value.ToString())
            {
                protocol = false;
            }
            else if (("FTPS_IMPLICIT" == urlType.Value.ToString()) || ("FTPS_EXPLICIT" == urlType.Value.ToString()))
            {
                protocol = true;
            }
            ftp.Open(destinationHost.Value, username.Value, pwd.Value, destination, protocol, keepAlive);
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::GetFTPParamsAndOpenConnection() End");
        }

        /// <summary>
        /// Sends the sample image from the scans data folder to the destination path. The
        /// connection is opened again for every part, with keepAlive telling the transporter
        /// whether to hold it. Each listed exception is logged and turns into false; others
        /// propagate to the caller.
        /// </summary>
        private bool sendScannedImageViaFTP(string destination, FTPFileTransporter ftp, bool keepAlive)
        {
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::sendScannedImageViaFTP() Begin");
            try
            {
                string scannedFilePathExtn = getSourcePathofScannedFile();
                GetFTPParamsAndOpenConnection(ftp, destination, keepAlive);
                // The source is the same prepared file for every part; only the destination name
                // changes from part to part.
                ftp.SendFile(Utils.GetDataItemPath(@"\scans\" + scannedFilePathExtn), destination);
                if (log.IsInfoEnabled)
                    log.Info("JobExecutionEngine::sendScannedImageViaFTP() End");
                return true;


            }
            catch (NullReferenceException ex)
            {
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
            }
            catch (ArgumentNullException ex)
            {
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
            }

            catch (ArgumentOutOfRangeException ex)
            {
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
            }
            catch (ArgumentException ex)
            {
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
            }
            catch (NotSupportedException ex)
            {
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
            }
            catch (SecurityException ex)
            {
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
            }
            catch (DirectoryNotFoundException ex)
            {
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
            }
            catch (FileNotFoundException ex)
            {
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
            }
            catch (PathTooLongException ex)
            {
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
            }
            catch (IOException ex)
            {
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
            }
            catch (ObjectDisposedException ex)
            {
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
            }
            catch (ProtocolViolationException ex)
            {
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
            }
            catch (WebException ex)
            {
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
            }
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::sendScannedImageViaFTP() End");

            return false;
        }

        /// <summary>
        /// Sends the sample image to the HTTP URL with the destination name as the target file name
        /// and returns the transporter's result; with no URL property it returns false. Unlike the
        /// FTP and SMB senders it catches no exceptions.
        /// </summary>
        private bool sendScannedImageViaHTTP(String destinationFileName)
        {
            if (log.IsInfoEnabled)
                log.Info(" JobExecutionEngine::sendScannedImageViaHTTP() Begin");

            PROPERTY_SET_TYPE destination = this.HttpUrl;
            string scannedFilePathExtn = getSourcePathofScannedFile();
            if (destination != null)
            {
                HTTPFileTransporter httpFileTransporter = new HTTPFileTransporter();
                httpFileTransporter.TargetFileName = destinationFileName;
                return httpFileTransporter.SendFile(Utils.GetDataItemPath(@"\scans\" + scannedFilePathExtn),
                    destination.Value.ToString());
            }
            if (log.IsInfoEnabled)
                log.Info(" JobExecutionEngine::sendScannedImageViaHTTP() End");
            return false;
        }

        /// <summary>
        /// Copies the sample image to the destination path built by getDestinationFileName,
        /// overwriting a file of the same name; each listed exception is logged and gives false.
        /// </summary>
        private bool sendScannedImageViaSMB(String destinationFileName)
        {
            if (log.IsInfoEnabled)
                log.Info(" JobExecutionEngine::sendScannedImageViaSMB() Begin");
            try
            {
                string scannedFilePathExtn = getSourcePathofScannedFile();
                string sourcefileName = Utils.GetDataItemPath(@"\scans\" + scannedFilePathExtn);
                string destinationFile = destinationFileName;
                File.Copy(sourcefileName, destinationFile, true);
                return true;
            }
            catch (NullReferenceException ex)
            {
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
            }
            catch (ArgumentNullException ex)
            {
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
            }
            catch (ArgumentException ex)
            {
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
            }
            catch (PathTooLongException ex)
            {
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
            }
            catch (DirectoryNotFoundException ex)
            {
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
            }
            catch (FileNotFoundException ex)
            {
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
            }
            catch (IOException ex)
            {
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
            }
            catch (NotSupportedException ex)
            {
                if (log.IsErrorEnabled)
                    log.Error(ex.Message, ex);
            }
            if (log.IsInfoEnabled)
                log.Info(" JobExecutionEngine::sendScannedImageViaSMB() End");
            return false;
        }

        /// <summary>
        /// Reports one delivered file to the event manager with its bare name, its page count as
        /// invariant-culture text and a success flag of true.
        /// </summary>
        private void SendFileTransferEvent(String nameOfFile, int pagesInThisFile)
        {
            DETAILS_ON_FILE_TRANSFERRED_TYPE details = new DETAILS_ON_FILE_TRANSFERRED_TYPE();
            details.filename = nameOfFile;
            details.mfpjobid = new MFP_JOB_ID_TYPE();
            details.mfpjobid.Item = JobId;
            details.pagecount = pagesInThisFile.ToString(CultureInfo.InvariantCulture);
            details.result = true;

            Event eventObject = new OnFileTransferred(this, pagesInThisFile.ToString(CultureInfo.InvariantCulture), nameOfFile, true);
            if (eventObject != null)
            {
                Device.EventManager.SendEvent(eventObject);
            }
        }

        /// <summary>
        /// Cleans the configured SMB path and returns it: one trailing backslash is removed, then
        /// PrepareSMBDestPath normalises the leading part. Both steps write into the property
        /// value.
        /// </summary>
        private string GetSMBDestination()
        {
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::GetSMBDestination() Begin");

            PROPERTY_SET_TYPE destination = this.SmbDestPath;
            // Removes a single trailing backslash only, so a path ending in two keeps one of them.
            if (destination.Value.LastIndexOf(@"\") == (destination.Value.Length - 1))
            {
                destination.Value = destination.Value.Substring(0, destination.Value.Length - 1);
            }
            destination = this.PrepareSMBDestPath();

            string destination1 = string.Empty;
            destination1 = destination.Value;
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::GetSMBDestination() End");
            return destination1;
        }

        /// <summary>
        /// Chooses which prepared sample image to send, as a file name under the scans data folder:
        /// scan, rot90_scan, color_scan or rot90_color_scan, plus the extension from
        /// CorrectFileExtn. For example FULL_COLOR, ROT_90 and JPEG give rot90_color_scan.jpg,
        /// while GRAYSCALE or a null colour mode keeps the monochrome name.
        /// </summary>
        private String getSourcePathofScannedFile()
        {
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::getSourcePathofScannedFile() Begin");

            PROPERTY_SET_TYPE colorMode = null;
            if (!((Device.SimulatorConfig.DeviceName == "AR2 Series")
                || (Device.SimulatorConfig.DeviceName == "Half-VGA MX-M 32 Series")
                || (Device.SimulatorConfig.DeviceName == "Half-VGA MX-M 35 Series")
                || Device.ControlPanel.EnableApplicationCompatibility))
            {
                colorMode = this.ColorMode;
            }

            PROPERTY_SET_TYPE rotation = this.Rotation;

            PROPERTY_SET_TYPE fileFormat = this.FileFormat;

            String path = @"scan.";

            String extn = CorrectFileExtn(fileFormat.Value);


            if (rotation.Value == "ROT_90")
            {
                path = @"rot90_" + path;
            }

            if (colorMode != null)
            {
                // Monochrome is chosen for MONOCHROME or for AUTO when the panel's scan colour is
                // MONOCHROME; colour is chosen for a full-colour spelling or for AUTO when the
                // user default is FULL-COLOR, FULL_COLOR or Full-Color. AUTO with any other
                // default keeps the name set before this block.
                if ((colorMode.Value == "MONOCHROME") || (colorMode.Value == "AUTO" && Device.ControlPanel.scanJobSettingDetails.colorMode == "MONOCHROME"))
                {
                    if (rotation.Value == "ROT_90")
                    {
                        path = @"rot90_scan.";
                    }
                    else
                    {
                        path = @"scan.";
                    }
                }
                else if (colorMode.Value == "FULL-COLOR" || colorMode.Value == "FULL_COLOR" || colorMode.Value == "FULLCOLOR"
                    || (colorMode.Value == "AUTO" && (Device.UserConfig.DefaultColorMode == "FULL-COLOR" ||
                                    Device.UserConfig.DefaultColorMode == "FULL_COLOR" ||
                                    Device.UserConfig.DefaultColorMode == "Full-Color")))
                {
                    if (rotation.Value == "ROT_90")
                    {
                        path = @"rot90_color_scan.";
                    }
                    else
                    {
                        path = @"color_scan.";
                    }
                }
            }
            path = path + extn;
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::getSourcePathofScannedFile() End");
            return path;
        }

        /// <summary>
        /// Adds count to the full-colour or monochrome scan counter as decided by
        /// JobExecutionEngine.IsColorMode; unlike ExecuteJob it reads ColorMode on every device.
        /// </summary>
        public override void UpdateJobCountToDeviceCounter(Int32 count)
        {
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::UpdateJobCountToDeviceCounter() Begin");

            PROPERTY_SET_TYPE colorMode = null;
            colorMode = this.ColorMode;
            if (JobExecutionEngine.IsColorMode(colorMode) == true)
            {
                Device.UpdateCounter("CNT_SCAN_FULL_COLOR", count);
            }
            else
            {
                Device.UpdateCounter("CNT_SCAN", count);
            }
            if (log.IsInfoEnabled)
                log.Info("JobExecutionEngine::UpdateJobCountToDeviceCounter() End");
        }

        private PROPERTY_SET_TYPE PrepareSMBUserNameForIE()
        {
            if (this.SmbUserName.Value.Contains(@"\\"))
            {
                this.SmbUserName.Value = this.SmbUserName.Value.Replace(@"\\", @"\");
            }
            return this.SmbUserName;
        }

        /// <summary>
        /// Normalises a UNC-style SMB path to two leading backslashes, a host and the rest of the
        /// path. A value containing four backslashes in a row loses its first two characters,
        /// leading whitespace is trimmed, and a path that does not start with two backslashes or
        /// has no backslash after the host is returned unchanged. Example: \\host\\share keeps
        /// host, finds the rest \\share, drops one backslash and becomes \\host\share.
        /// </summary>
        private PROPERTY_SET_TYPE PrepareSMBDestPath()
        {
            String tempStr = this.SmbDestPath.Value;
            if (tempStr.Contains(@"\\\\"))
            {
                //Incase of double back slash , remove one(first) back slash.
                tempStr = tempStr.Remove(0, 2);
            }

            tempStr = tempStr.TrimStart();

            String temp1 = tempStr.Substring(0, 2);
            if (temp1 != @"\\")
            {
                return this.SmbDestPath;
            }
            tempStr = tempStr.Substring(2, tempStr.Length - 2);
            int pos = tempStr.IndexOf('\\');
            if (-1 == pos)
            {
                return this.SmbDestPath;
            }
            String unWanted = tempStr.Substring(0, pos);
            tempStr = tempStr.Remove(0, unWanted.Length);

            if (tempStr.Contains(@"\\")) //if more than one back slashes , remove one (last) back slash.
            {
                tempStr = tempStr.Remove(0, 1);
            }
            this.SmbDestPath.Value = @"\\" + unWanted + @"" + tempStr;
            return this.SmbDestPath;
        }
        #endregion


    }
}
