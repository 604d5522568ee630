/*
 * Represents a copy job in the simulator. Its getters pull copy settings out of the first complex
 * element of the job's Elements tree through the helper, and most of them upper-case the stored
 * value in place. ExecuteJob walks a simulated run through control panel status checks, the
 * job-build or platen scan dialogs, an optional preview and the device counter update.
 * PrepareJobResults, or PrepareNativeJobResults for native control panel jobs, builds the
 * JOB_RESULTS_COPY_TYPE report. The native builder reads the control panel's job log collections
 * and then clears them, so it has to run after they are filled and only once per job.
 * jobBuildEnabled and ReadEndNotified carry state between calls: the first decides whether
 * ExecuteJob sets STARTED, and the second decides whether a job-build or platen run stops at
 * SCANNED.
 */
using System;
using System.Globalization;
using System.Reflection;
using log4net;
using OsaSimulator.Utility;
using OSARemotableTypes;
using System.Windows.Forms;

namespace OsaSimulator.Core
{
	/// <summary>
	/// class to represent the Copy job settings and parameters and hold all the copy job information.
	/// This class contains all the properties of the Copy job and also contain methods to manage 
	/// the copy job processing.
	/// </summary>
	class CopyJob : Job
	{
		/// <summary>
		/// Backing field for ReadEndNotified. It starts false, so the first ExecuteJob pass of a
		/// job-build or platen run with the next-scan dialog on ends at SCANNED. It changes only
		/// through the ReadEndNotified setter.
		/// </summary>
		private bool _readEndNotified = false;
		/// <summary>
		/// Shared by IsNextScanJobBuildEnabled and ExecuteJob; when true, ExecuteJob skips the
		/// extra wait and the STARTED status before counting. ExecuteJob only ever sets it to true,
		/// and IsNextScanJobBuildEnabled is the only place it returns to false.
		/// </summary>
		private bool jobBuildEnabled = false;

		/// <summary>
		/// One logger for the whole class, named after the declaring type that reflection finds
		/// from the current method.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// Per-instance helper that every property getter below uses to find a named property
		/// inside a complex element.
		/// </summary>
		SuperDuperComplexNestedStructureNavigationHelper helper = new SuperDuperComplexNestedStructureNavigationHelper();
		/// <summary>
		/// Constructor of the CopyJob class.
		/// It will initialize the common properties with appropriate default values.
		/// </summary>
		public CopyJob()
			: base()
		{
		}

		#region properties
		/// <summary>
		/// property copyjob property to get / set ColorMode property
		/// </summary>
		public PROPERTY_SET_TYPE ColorMode
		{
			// Every getter reads Elements.complex[0], so Elements must already hold at least one
			// complex element or the indexer throws. The name searched here depends on IseOSA:
			// "color-mode" when it is false, "ColorMode" when it is true.
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpColorMode = null;

				if (false == IseOSA)
				{
					tmpColorMode = helper.LocateProperty("color-mode", config, true);
				}
				else
				{
					tmpColorMode = helper.LocateProperty("ColorMode", config, true);

				}

				// The value is upper-cased with the invariant culture and written back into the
				// found property, so reading ColorMode also changes the stored setting. For
				// example "auto" becomes "AUTO", the form that PrepareJobResults compares against.
				// A null Value throws here.
				string localString = tmpColorMode.Value.ToUpper(CultureInfo.InvariantCulture);
				tmpColorMode.Value = localString;

				return tmpColorMode;
			}
		}

		/// <summary>
		/// property copyjob property to get / set Copies property
		/// </summary>
		public PROPERTY_SET_TYPE Copies
		{
			// Copies is returned as stored, without upper-casing, because ExecuteJob parses it as
			// an integer.
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpCopies = null;

				if (false == IseOSA)
				{
					tmpCopies = helper.LocateProperty("copies", config, true);
				}
				else
				{
					tmpCopies = helper.LocateProperty("Copies", config, true);
				}

				return tmpCopies;
			}
		}

		/// <summary>
		/// property copyjob property to get / set ColorSelect property
		/// </summary>
		public PROPERTY_SET_TYPE ColorSelect
		{
			// ColorSelect is looked up under one name whatever IseOSA holds, and is upper-cased in
			// place like ColorMode.
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE colorSelect = null;

				colorSelect = helper.LocateProperty("ColorSelect", config, true);
				string localString = colorSelect.Value.ToUpper(CultureInfo.InvariantCulture);

				colorSelect.Value = localString;

				return colorSelect;
			}
		}

		/// <summary>
		/// property copyjob property to get / set ColorReplace property
		/// </summary>
		public PROPERTY_SET_TYPE ColorReplace
		{
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE colorReplace = null;

				colorReplace = helper.LocateProperty("ColorReplace", config, true);
				string localString = colorReplace.Value.ToUpper(CultureInfo.InvariantCulture);

				colorReplace.Value = localString;

				return colorReplace;
			}
		}

		/// <summary>
		/// property copyjob property to get / set CopyRatio property
		/// </summary>
		public PROPERTY_SET_TYPE CopyRatio
		{
			// CopyRatio uses one name for both IseOSA cases and is returned without upper-casing.
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE copyRatio = null;

				copyRatio = helper.LocateProperty("CopyRatio", config, true);

				return copyRatio;
			}
		}

		/// <summary>
		/// property copyjob property to get / set OriginalSource property
		/// </summary>
		public PROPERTY_SET_TYPE OriginalSource
		{
			// ExecuteJob compares this upper-cased result with "PLATEN", so a value stored as
			// "platen" still selects the platen path once this getter has run.
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpOriginalSource = null;

				if (false == IseOSA)
				{
					tmpOriginalSource = helper.LocateProperty("original-source", config, true);
				}
				else
				{
					tmpOriginalSource = helper.LocateProperty("OriginalSource", config, true);
				}

				string localString = tmpOriginalSource.Value.ToUpper(CultureInfo.InvariantCulture);
				tmpOriginalSource.Value = localString;

				return tmpOriginalSource;
			}
		}

		/// <summary>
		/// property copyjob property to get / set OriginalSize property
		/// </summary>
		public PROPERTY_SET_TYPE OriginalSize
		{
			// Same name switch and in-place upper-casing as ColorMode, with "original-size" or
			// "OriginalSize" chosen by IseOSA.
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpOriginalSize = null;

				if (false == IseOSA)
				{
					tmpOriginalSize = helper.LocateProperty("original-size", config, true);
				}
				else
				{
					tmpOriginalSize = helper.LocateProperty("OriginalSize", config, true);
				}

				string localString = tmpOriginalSize.Value.ToUpper(CultureInfo.InvariantCulture);
				tmpOriginalSize.Value = localString;

				return tmpOriginalSize;
			}
		}

		/// <summary>
		/// property copyjob property to get / set InputTray property
		/// </summary>
		public PROPERTY_SET_TYPE InputTray
		{
			// InputTray has a single name and is upper-cased in place.
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE inputTray = null;

				inputTray = helper.LocateProperty("InputTray", config, true);
				string localString = inputTray.Value.ToUpper(CultureInfo.InvariantCulture);

				inputTray.Value = localString;


				return inputTray;
			}
		}

		/// <summary>
		/// property copyjob property to get / set BypassTrayType property
		/// </summary>
		public PROPERTY_SET_TYPE BypassTrayType
		{
			// BypassTrayType has a single name and is upper-cased in place.
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE bypassTrayType = null;

				bypassTrayType = helper.LocateProperty("BypassTrayType", config, true);
				string localString = bypassTrayType.Value.ToUpper(CultureInfo.InvariantCulture);

				bypassTrayType.Value = localString;

				return bypassTrayType;
			}
		}

		/// <summary>
		/// property copyjob property to get / set ExposureMode property
		/// </summary>
		public PROPERTY_SET_TYPE ExposureMode
		{
			// Name chosen by IseOSA ("exposure-mode" or "ExposureMode"), then upper-cased in
			// place.
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpExposureMode = null;

				if (false == IseOSA)
				{
					tmpExposureMode = helper.LocateProperty("exposure-mode", config, true);
				}
				else
				{
					tmpExposureMode = helper.LocateProperty("ExposureMode", config, true);
				}
				string localString = tmpExposureMode.Value.ToUpper(CultureInfo.InvariantCulture);

				tmpExposureMode.Value = localString;

				return tmpExposureMode;
			}
		}

		/// <summary>
		/// property copyjob property to get / set ExposureLevel property
		/// </summary>
		public PROPERTY_SET_TYPE ExposureLevel
		{
			// ExposureLevel switches its name on IseOSA but, unlike ExposureMode, is returned
			// without upper-casing.
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpExposureLevel = null;

				if (false == IseOSA)
				{
					tmpExposureLevel = helper.LocateProperty("exposure-level", config, true);
				}
				else
				{
					tmpExposureLevel = helper.LocateProperty("ExposureLevel", config, true);
				}

				return tmpExposureLevel;
			}
		}

		/// <summary>
		/// property copyjob property to get / set FeederResolution property
		/// </summary>
		public PROPERTY_SET_TYPE FeederResolution
		{
			// FeederResolution and PlatenResolution below use one name each and return the stored
			// value unchanged.
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE feederResolution = null;

				feederResolution = helper.LocateProperty("FeederResolution", config, true);

				return feederResolution;
			}
		}

		/// <summary>
		/// property copyjob property to get / set PlatenResolution property
		/// </summary>
		public PROPERTY_SET_TYPE PlatenResolution
		{
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE platenResolution = null;

				platenResolution = helper.LocateProperty("PlatenResolution", config, true);

				return platenResolution;
			}
		}

		/// <summary>
		/// property copyjob property to get / set DuplexMode property
		/// </summary>
		public PROPERTY_SET_TYPE DuplexMode
		{
			// Name chosen by IseOSA ("duplex-mode" or "DuplexMode"), then upper-cased in place.
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpDuplexMode = null;

				if (false == IseOSA)
				{
					tmpDuplexMode = helper.LocateProperty("duplex-mode", config, true);
				}
				else
				{
					tmpDuplexMode = helper.LocateProperty("DuplexMode", config, true);
				}

				string localString = tmpDuplexMode.Value.ToUpper(CultureInfo.InvariantCulture);

				tmpDuplexMode.Value = localString;

				return tmpDuplexMode;
			}
		}

		/// <summary>
		/// property copyjob property to get / set DuplexBindingChange property
		/// </summary>
		public PROPERTY_SET_TYPE DuplexBindingChange
		{
			// DuplexBindingChange has a single name and is upper-cased in place.
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpDuplexBindingChange = null;

				tmpDuplexBindingChange = helper.LocateProperty("DuplexBindingChange", config, true);
				string localString = tmpDuplexBindingChange.Value.ToUpper(CultureInfo.InvariantCulture);

				tmpDuplexBindingChange.Value = localString;

				return tmpDuplexBindingChange;
			}
		}

		/// <summary>
		/// property copyjob property to get / set SpecialMode property
		/// </summary>
		public PROPERTY_SET_TYPE SpecialMode
		{
			// IsNextScanJobBuildEnabled and ExecuteJob compare the result with "JOB_BUILD" and
			// "JOB_BUILD_MIXED_SOURCE", and those comparisons depend on this getter having
			// upper-cased the stored value first.
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpSpecialMode = null;

				if (false == IseOSA)
				{
					tmpSpecialMode = helper.LocateProperty("special-mode", config, true);
				}
				else
				{
					tmpSpecialMode = helper.LocateProperty("SpecialMode", config, true);
				}

				string localString = tmpSpecialMode.Value.ToUpper(CultureInfo.InvariantCulture);

				tmpSpecialMode.Value = localString;

				return tmpSpecialMode;
			}
		}

		/// <summary>
		/// property copyjob property to get / set MultiShotMode property
		/// </summary>
		public PROPERTY_SET_TYPE MultiShotMode
		{
			// The three MultiShot getters each use one name and upper-case the stored value in
			// place.
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpMultiShotMode = null;

				tmpMultiShotMode = helper.LocateProperty("MultiShotMode", config, true);
				string localString = tmpMultiShotMode.Value.ToUpper(CultureInfo.InvariantCulture);

				tmpMultiShotMode.Value = localString;

				return tmpMultiShotMode;
			}
		}

		/// <summary>
		/// property copyjob property to get / set MultiShotOrder property
		/// </summary>
		public PROPERTY_SET_TYPE MultiShotOrder
		{
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpMultiShotOrder = null;

				tmpMultiShotOrder = helper.LocateProperty("MultiShotOrder", config, true);
				string localString = tmpMultiShotOrder.Value.ToUpper(CultureInfo.InvariantCulture);

				tmpMultiShotOrder.Value = localString;

				return tmpMultiShotOrder;
			}
		}

		/// <summary>
		/// property copyjob property to get / set MultiShotBorder property
		/// </summary>
		public PROPERTY_SET_TYPE MultiShotBorder
		{
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpMultiShotBorder = null;

				tmpMultiShotBorder = helper.LocateProperty("MultiShotBorder", config, true);
				string localString = tmpMultiShotBorder.Value.ToUpper(CultureInfo.InvariantCulture);

				tmpMultiShotBorder.Value = localString;

				return tmpMultiShotBorder;
			}
		}

		/// <summary>
		/// property copyjob property to get / set EraseMode property
		/// </summary>
		public PROPERTY_SET_TYPE EraseMode
		{
			// EraseMode and the four EraseSide getters that follow upper-case in place; EraseEdge,
			// EraseCenter and EraseSide further down do not.
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpEraseMode = null;

				tmpEraseMode = helper.LocateProperty("EraseMode", config, true);
				string localString = tmpEraseMode.Value.ToUpper(CultureInfo.InvariantCulture);

				tmpEraseMode.Value = localString;

				return tmpEraseMode;
			}
		}

		/// <summary>
		/// property copyjob property to get / set EraseSideTop property
		/// </summary>
		public PROPERTY_SET_TYPE EraseSideTop
		{
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpEraseSideTop = null;

				tmpEraseSideTop = helper.LocateProperty("EraseSideTop", config, true);
				string localString = tmpEraseSideTop.Value.ToUpper(CultureInfo.InvariantCulture);

				tmpEraseSideTop.Value = localString;

				return tmpEraseSideTop;
			}
		}

		/// <summary>
		/// property copyjob property to get / set EraseSideLeft property
		/// </summary>
		public PROPERTY_SET_TYPE EraseSideLeft
		{
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpEraseSideLeft = null;

				tmpEraseSideLeft = helper.LocateProperty("EraseSideLeft", config, true);
				string localString = tmpEraseSideLeft.Value.ToUpper(CultureInfo.InvariantCulture);

				tmpEraseSideLeft.Value = localString;

				return tmpEraseSideLeft;
			}
		}

		/// <summary>
		/// property copyjob property to get / set EraseSideBottom property
		/// </summary>
		public PROPERTY_SET_TYPE EraseSideBottom
		{
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpEraseSideBottom = null;

				tmpEraseSideBottom = helper.LocateProperty("EraseSideBottom", config, true);
				string localString = tmpEraseSideBottom.Value.ToUpper(CultureInfo.InvariantCulture);

				tmpEraseSideBottom.Value = localString;

				return tmpEraseSideBottom;
			}
		}

		/// <summary>
		/// property copyjob property to get / set EraseSideRight property
		/// </summary>
		public PROPERTY_SET_TYPE EraseSideRight
		{
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpEraseSideRight = null;

				tmpEraseSideRight = helper.LocateProperty("EraseSideRight", config, true);
				string localString = tmpEraseSideRight.Value.ToUpper(CultureInfo.InvariantCulture);

				tmpEraseSideRight.Value = localString;

				return tmpEraseSideRight;
			}
		}

		/// <summary>
		/// property copyjob property to get / set EraseEdge property
		/// </summary>
		public PROPERTY_SET_TYPE EraseEdge
		{
			// Returned without upper-casing, as are EraseCenter and EraseSide.
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpEraseEdge = null;

				tmpEraseEdge = helper.LocateProperty("EraseEdge", config, true);

				return tmpEraseEdge;
			}
		}

		/// <summary>
		/// property copyjob property to get / set EraseCenter property
		/// </summary>
		public PROPERTY_SET_TYPE EraseCenter
		{
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpEraseCenter = null;

				tmpEraseCenter = helper.LocateProperty("EraseCenter", config, true);

				return tmpEraseCenter;
			}
		}

		/// <summary>
		/// property copyjob property to get / set EraseSide property
		/// </summary>
		public PROPERTY_SET_TYPE EraseSide
		{
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpEraseSide = null;

				tmpEraseSide = helper.LocateProperty("EraseSide", config, true);

				return tmpEraseSide;
			}
		}

		/// <summary>
		/// property copyjob property to get / set EraseDuplexMode property
		/// </summary>
		public PROPERTY_SET_TYPE EraseDuplexMode
		{
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpEraseDuplexMode = null;

				tmpEraseDuplexMode = helper.LocateProperty("EraseDuplexMode", config, true);
				string localString = tmpEraseDuplexMode.Value.ToUpper(CultureInfo.InvariantCulture);

				tmpEraseDuplexMode.Value = localString;

				return tmpEraseDuplexMode;
			}
		}

		/// <summary>
		/// property copyjob property to get / set EnlargementMode property
		/// </summary>
		public PROPERTY_SET_TYPE EnlargementMode
		{
			// EnlargementMode, EnlargementBorder and PhotoRepeatType each use one name and
			// upper-case in place.
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpEnlargementMode = null;

				tmpEnlargementMode = helper.LocateProperty("EnlargementMode", config, true);
				string localString = tmpEnlargementMode.Value.ToUpper(CultureInfo.InvariantCulture);

				tmpEnlargementMode.Value = localString;

				return tmpEnlargementMode;
			}
		}

		/// <summary>
		/// property copyjob property to get / set EnlargementBorder property
		/// </summary>
		public PROPERTY_SET_TYPE EnlargementBorder
		{
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpEnlargementBorder = null;

				tmpEnlargementBorder = helper.LocateProperty("EnlargementBorder", config, true);
				string localString = tmpEnlargementBorder.Value.ToUpper(CultureInfo.InvariantCulture);

				tmpEnlargementBorder.Value = localString;

				return tmpEnlargementBorder;
			}
		}

		/// <summary>
		/// property copyjob property to get / set PhotoRepeatType property
		/// </summary>
		public PROPERTY_SET_TYPE PhotoRepeatType
		{
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpPhotoRepeatType = null;

				tmpPhotoRepeatType = helper.LocateProperty("PhotoRepeatType", config, true);
				string localString = tmpPhotoRepeatType.Value.ToUpper(CultureInfo.InvariantCulture);

				tmpPhotoRepeatType.Value = localString;

				return tmpPhotoRepeatType;
			}
		}

		/// <summary>
		/// property copyjob property to get / set CardShotX property
		/// </summary>
		public PROPERTY_SET_TYPE CardShotX
		{
			// CardShotX and CardShotY return their stored values unchanged; CardShotFitPage is
			// upper-cased.
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpCardShotX = null;

				tmpCardShotX = helper.LocateProperty("CardShotX", config, true);

				return tmpCardShotX;
			}
		}

		/// <summary>
		/// property copyjob property to get / set CardShotY property
		/// </summary>
		public PROPERTY_SET_TYPE CardShotY
		{
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpCardShotY = null;

				tmpCardShotY = helper.LocateProperty("CardShotY", config, true);

				return tmpCardShotY;
			}
		}

		/// <summary>
		/// property copyjob property to get / set CardShotFitPage property
		/// </summary>
		public PROPERTY_SET_TYPE CardShotFitPage
		{
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpCardShotFitPage = null;

				tmpCardShotFitPage = helper.LocateProperty("CardShotFitPage", config, true);
				string localString = tmpCardShotFitPage.Value.ToUpper(CultureInfo.InvariantCulture);

				tmpCardShotFitPage.Value = localString;

				return tmpCardShotFitPage;
			}
		}
		/// <summary>
		/// property copyjob property to get / set NextScanDialog property
		/// </summary>
		public PROPERTY_SET_TYPE NextScanDialog
		{
			// When IseOSA is false the lookup goes one level deeper, into config.complex[0], so
			// that nested complex element must exist. When IseOSA is true the first complex
			// element itself is searched.
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpNextScanDialog = null;
				COMPLEX_SET_TYPE tmpConfig = null;

				if (false == IseOSA)
				{
					tmpConfig = config.complex[0];
					tmpNextScanDialog = helper.LocateProperty("next-scan-dialog", tmpConfig, true);
				}
				else
				{
					tmpNextScanDialog = helper.LocateProperty("NextScanDialog", config, true);
				}
			
				string localString = tmpNextScanDialog.Value.ToUpper(CultureInfo.InvariantCulture);

				tmpNextScanDialog.Value = localString;

				return tmpNextScanDialog;
			}
		}

		/// <summary>
		/// property copyjob property to get / set ChargeCode property
		/// </summary>
		public PROPERTY_SET_TYPE ChargeCode
		{
			// ChargeCode and TonerSave each use one name and are upper-cased in place.
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpChargeCode = null;

				tmpChargeCode = helper.LocateProperty("ChargeCode", config, true);
				string localString = tmpChargeCode.Value.ToUpper(CultureInfo.InvariantCulture);

				tmpChargeCode.Value = localString;

				return tmpChargeCode;
			}
		}

		/// <summary>
		/// property copyjob property to get / set TonerSave property
		/// </summary>
		public PROPERTY_SET_TYPE TonerSave
		{
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpTonerSave = null;

				tmpTonerSave = helper.LocateProperty("TonerSave", config, true);
				string localString = tmpTonerSave.Value.ToUpper(CultureInfo.InvariantCulture);

				tmpTonerSave.Value = localString;

				return tmpTonerSave;
			}
		}

		/// <summary>
		/// property copyjob property to get / set Preview property
		/// </summary>
		public PROPERTY_SET_TYPE Preview
		{
			// The result is upper-cased here, and ExecuteJob lower-cases it again and compares it
			// with "true", so any letter case of "true" turns the preview on.
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpPreview = null;

				if (false == IseOSA)
				{
					tmpPreview = helper.LocateProperty("preview", config, true);
				}
				else
				{
					tmpPreview = helper.LocateProperty("Preview", config, true);
				}
				
				string localString = tmpPreview.Value.ToUpper(CultureInfo.InvariantCulture);

				tmpPreview.Value = localString;

				return tmpPreview;
			}
		}

		/// <summary>
		/// property copyjob property to get / set PreviewOperation property
		/// </summary>
		public PROPERTY_SET_TYPE PreviewOperation
		{
			// PreviewOperation switches its name on IseOSA and is returned unchanged.
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpPreviewOperation = null;                

				if (false == IseOSA)
				{
					tmpPreviewOperation = helper.LocateProperty("preview-operation", config, true);
				}
				else
				{
					tmpPreviewOperation = helper.LocateProperty("PreviewOperation", config, true);
				}

				return tmpPreviewOperation;
			}
		}

		/// <summary>
		/// property copyjob property to get / set ExposureAccent property
		/// </summary>
		public PROPERTY_SET_TYPE ExposureAccent
		{
			// ExposureAccent has a single name and is upper-cased in place.
			get
			{
				COMPLEX_SET_TYPE config = Elements.complex[0];
				PROPERTY_SET_TYPE tmpExposureAccent = null;

				tmpExposureAccent = helper.LocateProperty("ExposureAccent", config, true);
				string localString = tmpExposureAccent.Value.ToUpper(CultureInfo.InvariantCulture);

				tmpExposureAccent.Value = localString;

				return tmpExposureAccent;
			}
		}
		#endregion properties


		/// <summary>
		/// Set from outside the class so that a later ExecuteJob pass goes on past the SCANNED stop
		/// for job-build or platen runs.
		/// </summary>
		public bool ReadEndNotified
		{
			get { return _readEndNotified; }
			set { _readEndNotified = value; }
		}
		/// <summary>
		/// Returns true when NextScanDialog is "TRUE" and SpecialMode is exactly JOB_BUILD or
		/// JOB_BUILD_MIXED_SOURCE. If the dialog is TRUE but the mode is something else, the field
		/// keeps its earlier value, so a true left by ExecuteJob survives. Any other dialog value
		/// resets the field to false.
		/// </summary>
		public override bool IsNextScanJobBuildEnabled()
		{
			PROPERTY_SET_TYPE operation = NextScanDialog;

			// NextScanDialog has already upper-cased its value, so "true" and "True" both match
			// here.
			if (null != operation && (operation.Value.ToUpper(CultureInfo.InvariantCulture)).CompareTo("TRUE") == 0)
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

		/// <summary>
		/// Takes the base job id and marks its jobtype as COPY before returning it.
		/// </summary>
		public override OSA_JOB_ID_TYPE JobId
		{
			get
			{
				OSA_JOB_ID_TYPE jobid = base.JobId;
				jobid.jobtype = E_MFP_JOB_TYPE.COPY;
				return jobid;
			}
		}


		/// <summary>
		/// This method collects all the job result related data, put them inside result object 
		/// and returns that object. This will be later used to send the job results.
		/// </summary>
		/// <returns>job result object initalized with all the job properties.</returns>
		protected override JOB_RESULTS_ABSTRACT_TYPE PrepareJobResults()
		{
			// Only jobMode is assigned on the new JobConfigSettings, so every reported property
			// except the mode, and the copy count, come from that type's own defaults rather than
			// from this job's getters.
			JobConfigSettings config = null;

			// Native control panel jobs are reported by PrepareNativeJobResults, which returns
			// before any of the fixed values below are built.
			if (Device.ControlPanel.isJobNativeJob)
				return PrepareNativeJobResults();

			config = new JobConfigSettings();
			config.jobMode = "JOB_MODE_COPIER";

			JOB_RESULTS_COPY_TYPE res = new JOB_RESULTS_COPY_TYPE();

			res.deviceinfo = Device.GetDeviceInfo();

			// the job modes have to be listed inside the sysname element.
			res.jobmode = new JOB_MODE_TYPE();
			res.jobmode.sysname = config.jobMode;
			res.jobmode.Value = null;

			res.jobstatus = new JOB_STATUS_TYPE();
			res.jobstatus.status = this.Status;
			res.jobstatus.details = this.StatusDetails;

			res.mfpjobid = new MFP_JOB_ID_TYPE();
			res.mfpjobid.Item = this.JobId;

			// setting up job properties
			res.properties = new PROPERTY_SET_TYPE[7];

			// There are seven fixed slots, filled in order with original-size, original-type,
			// duplex-mode, resolution, finisher, staple and doc-filing. Adding another property
			// means growing the array allocated above.
			res.properties[0] = new PROPERTY_SET_TYPE();
			res.properties[0].sysname = "original-size";
			res.properties[0].Value = config.originalSize;

			res.properties[1] = new PROPERTY_SET_TYPE();
			res.properties[1].sysname = "original-type";
			res.properties[1].Value = config.originalType;

			res.properties[2] = new PROPERTY_SET_TYPE();
			res.properties[2].sysname = "duplex-mode";
			res.properties[2].Value = config.duplexMode;

			res.properties[3] = new PROPERTY_SET_TYPE();
			res.properties[3].sysname = "resolution";
			res.properties[3].Value = config.resolution;

			res.properties[4] = new PROPERTY_SET_TYPE();
			res.properties[4].sysname = "finisher";
			res.properties[4].Value = config.finisher;

			res.properties[5] = new PROPERTY_SET_TYPE();
			res.properties[5].sysname = "staple";
			res.properties[5].Value = config.staple;

			res.properties[6] = new PROPERTY_SET_TYPE();
			res.properties[6].sysname = "doc-filing";
			res.properties[6].Value = config.docFiling;

			// The copy count is converted before the cancel check, so the conversion runs for
			// canceled jobs too, although only the paper entries use it.
			int copies = Convert.ToInt32(config.noOfCopies, CultureInfo.InvariantCulture);

			res.resources = new RESOURCE_LIST_COPY_TYPE();

			// A canceled job gets a resource list with no paperout entries.
			if (Status != E_JOB_STATUS_TYPE.CANCELED)
			{
				// For the device name checked here, a single paperout entry is built: a sheet
				// count equal to copies, one completed page, one completed copy and a MONOCHROME
				// color mode.
				if (Device.SimulatorConfig.DeviceName == "AR2 Series")
				{
					res.resources.paperout = new RESOURCE_PAPER_TYPE[1];
					res.resources.paperout[0] = new RESOURCE_PAPER_TYPE();

					res.resources.paperout[0].sheetcount = copies.ToString(CultureInfo.InvariantCulture);

					res.resources.paperout[0].pagecount = new JOB_COUNT_TYPE[1];
					res.resources.paperout[0].pagecount[0] = new JOB_COUNT_TYPE();
					res.resources.paperout[0].pagecount[0].at = E_JOB_MARK_TYPE.completed;
					res.resources.paperout[0].pagecount[0].Value = "1";

					res.resources.paperout[0].copiescount = new JOB_COUNT_TYPE[1];
					res.resources.paperout[0].copiescount[0] = new JOB_COUNT_TYPE();
					res.resources.paperout[0].copiescount[0].at = E_JOB_MARK_TYPE.completed;
					res.resources.paperout[0].copiescount[0].Value = "1";

					res.resources.paperout[0].property = new PROPERTY_SET_TYPE[1];
					res.resources.paperout[0].property[0] = new PROPERTY_SET_TYPE();
					res.resources.paperout[0].property[0].sysname = "color-mode";
					res.resources.paperout[0].property[0].Value = "MONOCHROME";
				}
				else
				{
					// For any other device, three entries are built. Entry 0 holds the sheet count
					// and a mapped color mode, entry 1 holds reserved and completed copy and page
					// counts, and entry 2 holds the sheet count, a completed page count, the color
					// mode, the paper size and the paper type.
					res.resources.paperout = new RESOURCE_PAPER_TYPE[3];
					
					res.resources.paperout[0] = new RESOURCE_PAPER_TYPE();
					res.resources.paperout[0].sheetcount = copies.ToString(CultureInfo.InvariantCulture);
					res.resources.paperout[0].property = new PROPERTY_SET_TYPE[1];
					res.resources.paperout[0].property[0] = new PROPERTY_SET_TYPE();
					res.resources.paperout[0].property[0].sysname = "color-mode";
					// Color mapping for entry 0: a monochrome device gives MONOCHROME, GRAYSCALE
					// gives MONOCHROME, AUTO gives FULL-COLOR, and any other value passes through.
					// Each ColorMode read repeats the lookup and the upper-casing.
					if (Device.SimulatorConfig.DeviceName == "MX-B Series" || Device.OSAMonochromeModel())
					{
						res.resources.paperout[0].property[0].Value = "MONOCHROME";
					}
					else if (ColorMode.Value == "GRAYSCALE")
					{
						res.resources.paperout[0].property[0].Value = "MONOCHROME";
					}
					else if (ColorMode.Value == "AUTO")
					{
						res.resources.paperout[0].property[0].Value = "FULL-COLOR";
					}
					else
					{
						res.resources.paperout[0].property[0].Value = ColorMode.Value;
					}

					// Entry 1 always reports one copy and one page, both reserved and completed,
					// whatever the copy count is.
					res.resources.paperout[1] = new RESOURCE_PAPER_TYPE();
					res.resources.paperout[1].copiescount = new JOB_COUNT_TYPE[2];
					res.resources.paperout[1].copiescount[0] = new JOB_COUNT_TYPE();
					res.resources.paperout[1].copiescount[0].at = E_JOB_MARK_TYPE.reserved;
					res.resources.paperout[1].copiescount[0].Value = "1";
					res.resources.paperout[1].copiescount[1] = new JOB_COUNT_TYPE();
					res.resources.paperout[1].copiescount[1].at = E_JOB_MARK_TYPE.completed;
					res.resources.paperout[1].copiescount[1].Value = "1";
					res.resources.paperout[1].pagecount = new JOB_COUNT_TYPE[2];
					res.resources.paperout[1].pagecount[0] = new JOB_COUNT_TYPE();
					res.resources.paperout[1].pagecount[0].at = E_JOB_MARK_TYPE.reserved;
					res.resources.paperout[1].pagecount[0].Value = "1";
					res.resources.paperout[1].pagecount[1] = new JOB_COUNT_TYPE();
					res.resources.paperout[1].pagecount[1].at = E_JOB_MARK_TYPE.completed;
					res.resources.paperout[1].pagecount[1].Value = "1";

					res.resources.paperout[2] = new RESOURCE_PAPER_TYPE();
					res.resources.paperout[2].sheetcount = copies.ToString(CultureInfo.InvariantCulture);
					res.resources.paperout[2].pagecount = new JOB_COUNT_TYPE[1];
					res.resources.paperout[2].pagecount[0] = new JOB_COUNT_TYPE();
					res.resources.paperout[2].pagecount[0].at = E_JOB_MARK_TYPE.completed;
					res.resources.paperout[2].pagecount[0].Value = "1";
					res.resources.paperout[2].property = new PROPERTY_SET_TYPE[3];
					res.resources.paperout[2].property[0] = new PROPERTY_SET_TYPE();
					res.resources.paperout[2].property[0].sysname = "color-mode";
					// Entry 2 takes ColorMode without the mapping above. With ColorMode "auto",
					// entry 0 reports FULL-COLOR while entry 2 reports AUTO. Paper size and type
					// are fixed strings.
					res.resources.paperout[2].property[0].Value = ColorMode.Value;
					res.resources.paperout[2].property[1] = new PROPERTY_SET_TYPE();
					res.resources.paperout[2].property[1].sysname = "papersize";
					res.resources.paperout[2].property[1].Value = "LETTER";
					res.resources.paperout[2].property[2] = new PROPERTY_SET_TYPE();
					res.resources.paperout[2].property[2].sysname = "papertype";
					res.resources.paperout[2].property[2].Value = "PLAIN";
				}
			}

			// Two stamps are recorded in order: JOB_START from StartedAt, then JOB_END from
			// StoppedAt.
			res.timestamp = new TDSTAMP_TYPE[2];
			res.timestamp[0] = new TDSTAMP_TYPE();
			res.timestamp[0].mark = E_TDSTAMP_MARK_TYPE.JOB_START;
			res.timestamp[0].Value = this.StartedAt;

			res.timestamp[1] = new TDSTAMP_TYPE();
			res.timestamp[1].mark = E_TDSTAMP_MARK_TYPE.JOB_END;
			res.timestamp[1].Value = this.StoppedAt;

			res.userinfo = new CREDENTIALS_BASE_TYPE();
			// The account id comes from the current UI session.
			res.userinfo.accountid = Device.UiSession.AccountId;


			return res;
		}

		/// <summary>
		/// This method collects all the job result related data, put them inside result object 
		/// and returns that object. This will be later used to send the job results.
		/// </summary>
		/// <returns>job result object initalized with all the job properties.</returns>
		protected override JOB_RESULTS_ABSTRACT_TYPE PrepareNativeJobResults()
		{
			// Builds the same report shape from the control panel's property and resource job log
			// collections instead of the job's settings, and empties those collections and the
			// native mode at the end.
			JOB_RESULTS_COPY_TYPE res = new JOB_RESULTS_COPY_TYPE();

			res.deviceinfo = Device.GetDeviceInfo();

			// the job modes have to be listed inside the sysname element.
			res.jobmode = new JOB_MODE_TYPE();
			// The mode name is whatever the control panel recorded for this native job; it is
			// reset to null before returning.
			res.jobmode.sysname = Device.ControlPanel.NativeJobModeSelected;
			res.jobmode.Value = null;

			res.jobstatus = new JOB_STATUS_TYPE();
			res.jobstatus.status = this.Status;
			res.jobstatus.details = this.StatusDetails;

			res.mfpjobid = new MFP_JOB_ID_TYPE();
			res.mfpjobid.Item = this.JobId;

			// setting up job properties
			int nPropertyOffset = 0;
			// "Account Id" goes to userinfo rather than into properties, so the array is one slot
			// shorter when that key is present. For example, five log items including Account Id
			// give four slots. Without the offset the last slot would stay null.
			if (null != Device.ControlPanel.PropertyJobLogItems.Get(@"Account Id"))
				nPropertyOffset++;

			int nCount = 0;
			res.properties = new PROPERTY_SET_TYPE[Device.ControlPanel.PropertyJobLogItems.Count - nPropertyOffset];
			foreach (string key in Device.ControlPanel.PropertyJobLogItems.Keys)
			{
				if ( @"Account Id" == key )
					continue;
				res.properties[nCount] = new PROPERTY_SET_TYPE();
				// nCount increases only after a slot is filled, so skipping the account key leaves
				// no gap. Key names are rewritten by Job.ConvertToJobResultFormat.
				res.properties[nCount].sysname = Job.ConvertToJobResultFormat(key);
				res.properties[nCount++].Value = Device.ControlPanel.PropertyJobLogItems.Get(key);
			}

			// setting up resource job log items
			res.resources = new RESOURCE_LIST_COPY_TYPE();

			if (Status != E_JOB_STATUS_TYPE.CANCELED)
			{
				if (Device.SimulatorConfig.DeviceName == "AR2 Series")
				{
					res.resources.paperout = new RESOURCE_PAPER_TYPE[1];
					res.resources.paperout[0] = new RESOURCE_PAPER_TYPE();

					// The logged sheet count is used when present; otherwise "1" is reported.
					string sheetCount = Device.ControlPanel.ResourceJobLogItems.Get("Sheet Count");

					if (sheetCount != null)
						res.resources.paperout[0].sheetcount = sheetCount;
					else
						res.resources.paperout[0].sheetcount = "1";

					res.resources.paperout[0].pagecount = new JOB_COUNT_TYPE[1];
					res.resources.paperout[0].pagecount[0] = new JOB_COUNT_TYPE();
					res.resources.paperout[0].pagecount[0].at = E_JOB_MARK_TYPE.completed;
					res.resources.paperout[0].pagecount[0].Value = "1";

					res.resources.paperout[0].copiescount = new JOB_COUNT_TYPE[1];
					res.resources.paperout[0].copiescount[0] = new JOB_COUNT_TYPE();
					res.resources.paperout[0].copiescount[0].at = E_JOB_MARK_TYPE.completed;
					res.resources.paperout[0].copiescount[0].Value = "1";

					res.resources.paperout[0].property = new PROPERTY_SET_TYPE[1];
					res.resources.paperout[0].property[0] = new PROPERTY_SET_TYPE();
					res.resources.paperout[0].property[0].sysname = "color-mode";
					res.resources.paperout[0].property[0].Value = "MONOCHROME";
				}
				else
				{
					res.resources.paperout = new RESOURCE_PAPER_TYPE[3];

					res.resources.paperout[0] = new RESOURCE_PAPER_TYPE();

					res.resources.paperout[0].property = new PROPERTY_SET_TYPE[1];
					res.resources.paperout[0].property[0] = new PROPERTY_SET_TYPE();

					// The color comes from the logged "Color Mode" item and may be null or empty.
					string color_mode = Device.ControlPanel.PropertyJobLogItems.Get("Color Mode");
					if (Device.SimulatorConfig.DeviceName == "MX-B Series" || Device.OSAMonochromeModel())
					{
						// Black device doesn't support full color job.
						color_mode = "MONOCHROME";
					}
					// When no color was logged and the device is not monochrome, entry 0 keeps a
					// property object with neither sysname nor value.
					if (!string.IsNullOrEmpty(color_mode))
					{
						// full color native model doesn't support color value "FULL_COLOR" "AUTO". Set to "FULL-COLOR"
						// monochrome native model doesn't support color value "GRAYSCALE" either only support "MONOCHROME".
						if ( "AUTO" == color_mode || "FULL_COLOR" == color_mode)
							color_mode = "FULL-COLOR";
						else if ( "GRAYSCALE" == color_mode)
							color_mode = "MONOCHROME";

						res.resources.paperout[0].property[0].sysname = "color-mode";
						res.resources.paperout[0].property[0].Value = color_mode;
					}

					res.resources.paperout[1] = new RESOURCE_PAPER_TYPE();
					res.resources.paperout[2] = new RESOURCE_PAPER_TYPE();

					// Each of these log items is optional, and every block below writes its fields
					// only when its own item is present.
					string errorSheetCount = Device.ControlPanel.ResourceJobLogItems.Get("Invalid Sheet Count");
					string sheetCount = Device.ControlPanel.ResourceJobLogItems.Get("Sheet Count");
					string copies = Device.ControlPanel.ResourceJobLogItems.Get("Copies Count");
					string pageCount = Device.ControlPanel.ResourceJobLogItems.Get("Page Count");
					// "Sheet Count" only decides whether a count is written; the number written to
					// entries 0 and 2 comes from ControlPanel.SheetCount, not from the logged
					// string.
					if (sheetCount != null)
					{
						res.resources.paperout[2].sheetcount = Device.ControlPanel.SheetCount.ToString(CultureInfo.InvariantCulture);
						res.resources.paperout[0].sheetcount = Device.ControlPanel.SheetCount.ToString(CultureInfo.InvariantCulture);							
					}

					// The logged copy count is used for both the reserved and the completed marks
					// on entry 1.
					if(copies != null)
					{
						res.resources.paperout[1].copiescount = new JOB_COUNT_TYPE[2];
						res.resources.paperout[1].copiescount[0] = new JOB_COUNT_TYPE();
						res.resources.paperout[1].copiescount[0].at = E_JOB_MARK_TYPE.reserved;
						res.resources.paperout[1].copiescount[0].Value = copies;
						res.resources.paperout[1].copiescount[1] = new JOB_COUNT_TYPE();
						res.resources.paperout[1].copiescount[1].at = E_JOB_MARK_TYPE.completed;
						res.resources.paperout[1].copiescount[1].Value = copies;
					}
					// The logged page count fills entry 1's reserved and completed marks and entry
					// 2's completed mark.
					if (pageCount != null)
					{
						res.resources.paperout[1].pagecount = new JOB_COUNT_TYPE[2];
						res.resources.paperout[1].pagecount[0] = new JOB_COUNT_TYPE();
						res.resources.paperout[1].pagecount[0].at = E_JOB_MARK_TYPE.reserved;
						res.resources.paperout[1].pagecount[0].Value = pageCount;
						res.resources.paperout[1].pagecount[1] = new JOB_COUNT_TYPE();
						res.resources.paperout[1].pagecount[1].at = E_JOB_MARK_TYPE.completed;
						res.resources.paperout[1].pagecount[1].Value = pageCount;

						res.resources.paperout[2].pagecount = new JOB_COUNT_TYPE[1];
						res.resources.paperout[2].pagecount[0] = new JOB_COUNT_TYPE();
						res.resources.paperout[2].pagecount[0].at = E_JOB_MARK_TYPE.completed;
						res.resources.paperout[2].pagecount[0].Value = pageCount;
					}
					// The invalid sheet count is reported on entries 1 and 2 only.
					if (errorSheetCount != null)
					{
						res.resources.paperout[1].invalidsheetcount = errorSheetCount;
						res.resources.paperout[2].invalidsheetcount = errorSheetCount;
					}

					res.resources.paperout[2].property = new PROPERTY_SET_TYPE[3];
					res.resources.paperout[2].property[0] = new PROPERTY_SET_TYPE();
					res.resources.paperout[2].property[0].sysname = "color-mode";
					// Entry 2 uses the mapped color_mode, which stays null if nothing was logged
					// and the device is not monochrome.
					res.resources.paperout[2].property[0].Value = color_mode;
					res.resources.paperout[2].property[1] = new PROPERTY_SET_TYPE();
					res.resources.paperout[2].property[1].sysname = "papersize";
					// Paper size and type come straight from the resource log and are null when
					// not logged.
					res.resources.paperout[2].property[1].Value = Device.ControlPanel.ResourceJobLogItems.Get("Paper Size");
					res.resources.paperout[2].property[2] = new PROPERTY_SET_TYPE();
					res.resources.paperout[2].property[2].sysname = "papertype";
					res.resources.paperout[2].property[2].Value = Device.ControlPanel.ResourceJobLogItems.Get("Paper Type");
				 }
             }			

			res.timestamp = new TDSTAMP_TYPE[2];
			res.timestamp[0] = new TDSTAMP_TYPE();
			res.timestamp[0].mark = E_TDSTAMP_MARK_TYPE.JOB_START;
			res.timestamp[0].Value = this.StartedAt;

			res.timestamp[1] = new TDSTAMP_TYPE();
			res.timestamp[1].mark = E_TDSTAMP_MARK_TYPE.JOB_END;
			res.timestamp[1].Value = this.StoppedAt;

			res.userinfo = new CREDENTIALS_BASE_TYPE();

			// A missing or empty account id is reported as "invalid".
			string userBy = Device.ControlPanel.PropertyJobLogItems.Get(@"Account Id");
			if ( string.IsNullOrEmpty( userBy) )
				res.userinfo.accountid = "invalid";
			else
				res.userinfo.accountid = userBy;

			// The clearing has to come after every read above. A second call would find empty logs
			// and produce a report with no properties and mostly empty counts.
			Device.ControlPanel.NativeJobModeSelected = null;
			Device.ControlPanel.ResourceJobLogItems.Clear();
			Device.ControlPanel.PropertyJobLogItems.Clear();

			return res;
		}

		/// <summary>
		/// Runs only when Device.OSA40Model() is true and otherwise returns 0 at once. It returns 2
		/// when the run stops early (error, suspended, canceled or SCANNED), 1 when the CustomScan
		/// dialog answers Yes, and 0 after the normal path, including a cancel that arrives after
		/// counting.
		/// </summary>
		public override int ExecuteJob()
		{
			if (!Device.OSA40Model())
				return 0;

			// The delay used for the sleeps on the early-exit paths and after the dialogs.
			int jobProcessingTime = Utility.Utils.WaitTimebetweenJobStateTranstition(this);

			if (log.IsInfoEnabled)
			{
				log.Info("JobExecutionEngine::_fakeExecutePrintJob() Begin");
			}

			int retStatus = 0;

			#region Get print job status validation
			// The ERROR and SUSPENDED checks read the control panel's printJobSettingDetails, set
			// the matching status, wait one interval and stop with 2.
			if (OSAJobStatus.ERROR == Device.ControlPanel.printJobSettingDetails.JobStatus)
			{
				base.Status = E_JOB_STATUS_TYPE.ERROR;
				System.Threading.Thread.Sleep(jobProcessingTime);
				return 2;
			}

			if (OSAJobStatus.SUSPENDED == Device.ControlPanel.printJobSettingDetails.JobStatus)
			{
				base.Status = E_JOB_STATUS_TYPE.SUSPENDED;
				System.Threading.Thread.Sleep(jobProcessingTime);
				return 2;
			}

			if (OSAJobResult.CANCELED == Device.ControlPanel.printJobSettingDetails.JobResult)
			{
				// The job is shown as STARTED before the cancel, so the cancel is seen coming
				// from a running job. The pause afterwards gives the cancel time to take effect
				// before returning.
				base.Status = E_JOB_STATUS_TYPE.STARTED;
				System.Threading.Thread.Sleep(jobProcessingTime);
				this.ProcessJobCancel();
				System.Threading.Thread.Sleep(1000);

				return 2;
			}
			#endregion Get print job status validation



			// Defaults to one copy when Copies is missing or empty. A stored "3" gives copies 3
			// and count 3. A non-numeric value makes Convert.ToInt32 throw FormatException.
			int copies = 1;
			int count = copies;

			PROPERTY_SET_TYPE operation = SpecialMode;
			PROPERTY_SET_TYPE dialog = NextScanDialog;
			PROPERTY_SET_TYPE origSource = OriginalSource;
			PROPERTY_SET_TYPE copyCount = Copies;

			if (null != copyCount)
			{
				if ((copyCount.Value != null) && (copyCount.Value.Length > 0))
				{
					copies = Convert.ToInt32(copyCount.Value, CultureInfo.InvariantCulture);
					count = copies;
				}
			}

			// A cancel flagged before any dialog runs ends the job here.
			if (this.IsCanceled)
			{
				this.ProcessJobCancel();
				return 2;

			}

			bool nextScanDialogFlag = false;
			// The next-scan dialog path applies only when NextScanDialog is "TRUE".
			if (null != dialog && (dialog.Value.ToUpper(CultureInfo.InvariantCulture)).CompareTo("TRUE") == 0)
			{
				// The condition holds when SpecialMode contains JOB_BUILD, equals
				// JOB_BUILD_MIXED_SOURCE, or OriginalSource is PLATEN.
				if ((null != operation) && (operation.Value.Contains("JOB_BUILD"))
					|| ("JOB_BUILD_MIXED_SOURCE" == operation.Value)
					|| ((null != origSource) && (origSource.Value == "PLATEN")))
				{

					// Until ReadEndNotified is set, the run stops at SCANNED and returns 2. A
					// later pass with the flag set marks nextScanDialogFlag, which skips the
					// CustomScan dialog below.
					if (!this.ReadEndNotified)
					{
						if (IsCanceled)
						{

							this.ProcessJobCancel();
							return 2;
						}
						else
						{
							this.Status = E_JOB_STATUS_TYPE.SCANNED;
							return 2;
						}
					}
					else
					{
						nextScanDialogFlag = true;
					}
				}
			}

			// Without the next-scan dialog, the same job-build or platen condition leads to the
			// CustomScan dialog.
			if (!nextScanDialogFlag)
			{
				if ((null != operation) && (operation.Value.Contains("JOB_BUILD") || ("JOB_BUILD_MIXED_SOURCE" == operation.Value)) || (null != origSource) && (origSource.Value == "PLATEN"))
				{
					if (IsCanceled)
					{
						this.ProcessJobCancel();
						return 2;
					}
					else
					{
						if (null != operation)
						{
							// In job-build mode this sets jobBuildEnabled; a plain platen run
							// leaves it unchanged.
							if (operation.Value.Contains("JOB_BUILD") || ("JOB_BUILD_MIXED_SOURCE" == operation.Value))
							{
								// This sets jobBuildEnabled, which makes the block further down
								// skip the extra wait and the STARTED status before counting.
								jobBuildEnabled = true;
							}
						}


						// Shown modally, owned by the control panel. Yes returns 1 and leaves the
						// status unchanged; any other answer waits one interval and continues.
						CustomScan jobBuildRequest = new CustomScan(this);
						if (jobBuildRequest.ShowDialog(Device.ControlPanel) == DialogResult.Yes)
						{
							return 1;
						}
						else
						{
							System.Threading.Thread.Sleep(jobProcessingTime);
						}
					}
				}
			}

			try
			{
				if (Device.OSA40Model())
				{
					PROPERTY_SET_TYPE prop = Preview;
					// The preview value is lower-cased here, so any letter case of "true" shows
					// the preview.
					if (prop.Value != null && "true" == prop.Value.ToLowerInvariant())
					{
						if (IsCanceled)
						{
							this.ProcessJobCancel();
							retStatus = 2;
							return retStatus;
						}
						OsaSimulator.UI.ScanPreview preview = new OsaSimulator.UI.ScanPreview();
						// Cancel in the preview only sets IsCanceled; the check after the try
						// block turns it into ProcessJobCancel and a return of 2.
						if (preview.ShowDialog(Device.ControlPanel) == DialogResult.Cancel)
						{
							IsCanceled = true;
						}
						else
						{
							System.Threading.Thread.Sleep(jobProcessingTime);
						}
					}
				}
			}
			catch (InvalidOperationException ioe)
			{
				// ArgumentOutOfRangeException derives from ArgumentException, so it has to be
				// caught first. All three cases are logged and the run goes on to the cancel
				// check.
				if (log.IsErrorEnabled)
				{
					log.Error(ioe.Message, ioe);
				}
			}
			catch (ArgumentOutOfRangeException aoe)
			{
				if (log.IsErrorEnabled)
				{
					log.Error(aoe.Message, aoe);
				}
			}
			catch (ArgumentException ae)
			{
				if (log.IsErrorEnabled)
				{
					log.Error(ae.Message, ae);
				}
			}

			if (IsCanceled)
			{
				this.ProcessJobCancel();
				return 2;
			}
			// When job build is active the STARTED transition is skipped. The counters below
			// are still updated.
			if (!jobBuildEnabled)
			{
				// Waits secStateTrans from the control panel settings before reporting STARTED.
				System.Threading.Thread.Sleep(Device.ControlPanel.printJobSettingDetails.secStateTrans);
				this.Status = E_JOB_STATUS_TYPE.STARTED;
			}
			// The device counter is increased by the parsed copy count even in job-build mode.
			this.UpdateJobCountToDeviceCounter(count);

			// ProcessJobCancel may already have set CANCELED. Otherwise the job waits one more
			// interval and ends FINISHED, unless a late cancel arrives.
			if (Status != E_JOB_STATUS_TYPE.CANCELED)
			{
				System.Threading.Thread.Sleep(Device.ControlPanel.printJobSettingDetails.secStateTrans);
				if(IsCanceled)
				{
					ProcessJobCancel();
				}
				else
				{
					this.Status = E_JOB_STATUS_TYPE.FINISHED;
				}
			}
			if (log.IsInfoEnabled)
			{
				log.Info("JobExecutionEngine::_fakeExecutePrintJob() End");
			}
			
			// retStatus is still 0 on this path.
			return retStatus;
		}

		/// <summary>
		/// JobExecutionEngine.IsColorMode applied to ColorMode chooses the counter name, and count
		/// is passed through unchanged. For example, three copies in color call
		/// Device.UpdateCounter("CNT_COPY_FULL_COLOR", 3); otherwise "CNT_COPY" is used.
		/// </summary>
		public override void UpdateJobCountToDeviceCounter(int count)
		{
			if (log.IsInfoEnabled)
			{
				log.Info("JobExecutionEngine::UpdateJobCountToDeviceCounter() Begin");
			}
			PROPERTY_SET_TYPE operation = null;
			operation = this.ColorMode;

			if (JobExecutionEngine.IsColorMode(operation))
				Device.UpdateCounter("CNT_COPY_FULL_COLOR", count);
			else
				Device.UpdateCounter("CNT_COPY", count);

			if (log.IsInfoEnabled)
			{
				log.Info("JobExecutionEngine::UpdateJobCountToDeviceCounter() End");
			}
		}
	}
}
