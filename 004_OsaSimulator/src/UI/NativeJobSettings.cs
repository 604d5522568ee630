/*
 * Builds a settings dialog at run time from an XML description of job log items, one row per item,
 * and stores the values the user enters. Each time the form becomes visible it either rebuilds its
 * rows from the file for the selected native job mode or refills the existing rows from the device
 * control panel's stored collections. Rows sit in three group boxes, each row a label followed by
 * its input control, and every pass over the controls relies on that label-then-input order, using
 * the label text minus its trailing colon as the item key. Three flags for document filing,
 * stapling and punching are shared by the change handler, validation and the apply step, and
 * decide which dependent items are enabled and recorded. Apply or OK validates every row, stages
 * accepted values in local collections, then replaces the control panel's collections with them.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

using System.IO;
using System.Xml.Serialization;

using OsaSimulator.Core;
using OsaSimulator.Utility;
using OSARemotableTypes;

namespace OsaSimulator.UI
{
	/// <summary>
	/// Summary description for NativeJobSettings.
	/// </summary>
	public class NativeJobSettings : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox ResourceGroupBox;
		private System.Windows.Forms.GroupBox PropertyGroupBox;
		private System.Windows.Forms.FlowLayoutPanel BorderflowLayoutPanel;
		private System.Windows.Forms.Button OKBtn;
		private System.Windows.Forms.Button CancelBtn;
		private System.Windows.Forms.Button ApplyBtn;
		private System.Windows.Forms.GroupBox PrinterDataInformationGroupBox;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// The settable items.
		/// </summary>
		private COMPLEX_DSC_TYPE settableItems;

		#region | Resource/Property/PrinterDataInformation LogItems |

		/// <summary>
		/// Set from outside to force the next show to rebuild every row from the XML file; it is
		/// reset to false once that rebuild has run.
		/// </summary>
		public bool JobModeSelectionChanged
		{
			get { return selectionchanged; }
			set { selectionchanged = value; }
		}

		private bool selectionchanged;

		/// <summary>
		/// Cleared when Doc Filing reads NOT_STORED. While false, File Name and File Size are
		/// disabled, an empty File Name passes validation, and items gated by 'enable DF' are not
		/// recorded.
		/// </summary>
		private bool enableDocFiling = true;

		/// <summary>
		/// Cleared when Staple reads STAPLE_NONE; gates the Staple Count control and whether Staple
		/// Count and items gated by 'staple equipped' are recorded.
		/// </summary>
		private bool stapleEquipped = true;

		/// <summary>
		/// Cleared when Punch reads PUNCH_NONE; gates the Punch Count control and whether Punch
		/// Count and items gated by 'punch equipped' are recorded.
		/// </summary>
		private bool punchEquipped = true;

		/// <summary>
		/// Staging copies keyed by item name without the colon. OnApply fills them and copies each
		/// one wholesale into the matching Device.ControlPanel collection, and a later show refills
		/// them from that collection.
		/// </summary>
		private NameValueCollection localResourceJobLogItems = new NameValueCollection();

		private NameValueCollection localPropertyJobLogItems = new NameValueCollection();

		private NameValueCollection localPrinterDataInfoJobLogItems = new NameValueCollection();

		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public NativeJobSettings()
		{
			// No rows are created here; they are built when the form first becomes visible.
			InitializeComponent();
		}

		private void GetSettableItemsData()
		{
			XML_DOC_DSC_TYPE xmlDoc = null;

			// An InvalidOperationException from deserialization is reported in a message box, and
			// the reader is closed by the using block either way.
			using (TextReader textReader = new StreamReader(Utils.GetDataItemPath("\\JobLogItemsforJobResults.xml")))
			{
				try
				{
					XmlSerializer s = new XmlSerializer(typeof (XML_DOC_DSC_TYPE));
					xmlDoc = (XML_DOC_DSC_TYPE) s.Deserialize(textReader);
				}
				catch (InvalidOperationException ex)
				{
					MessageBox.Show(this, ex.Message, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error,
						MessageBoxDefaultButton.Button1, (MessageBoxOptions) 0);
					return;
				}
			}

			// Picks the first top-level element whose sysname equals the selected native job mode;
			// if none matches, settableItems keeps whatever it held before.
			foreach (COMPLEX_DSC_TYPE miscElem in xmlDoc.complex)
			{
				if (Device.ControlPanel.NativeJobModeSelected == miscElem.sysname)
				{
					settableItems = miscElem;
					break;
				}
			}

			// For print jobs a Password item is spliced into the Property component after its
			// first entry, replacing that component's property array in the shared settableItems
			// object.
			PROPERTY_DSC_TYPE passwordProperty = CreatePasswordXmlNode();

		    if (NativeJobSimulator.GetJobType == @"PRINT")
		    {
		        PROPERTY_DSC_TYPE[] passwordProperties = CheckForPrintJobMode(passwordProperty);

		        if (passwordProperties != null)
		        {
		            for (int i = 0; i < settableItems.complex.Length; i++) // let's find property component
		            {
		                if (settableItems.complex[i].sysname == @"Property")
		                {
		                    settableItems.complex[i].property = passwordProperties;
		                }
		            }
		        }
		    }

		    // Rows are built only when a matching mode was found, and a NullReferenceException
		    // while building is shown to the user instead of propagating.
		    if (settableItems != null)
			{
				try
				{
					FillPropertiesGroup();
				}
				catch (NullReferenceException ex)
				{
					MessageBox.Show(this, Generic.ERROR_OCCURED + ex.Message, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error,
						MessageBoxDefaultButton.Button1, (MessageBoxOptions) 0);
				}
			}
		}

		/// <summary>
		/// Builds an in-memory Password item of string type that is required once, limited to 0 to
		/// 32 characters and empty by default; ValidateStringLogItem enforces those length limits
		/// on Apply.
		/// </summary>
		private static PROPERTY_DSC_TYPE CreatePasswordXmlNode()
		{
			PROPERTY_DSC_TYPE passwordProperty = new PROPERTY_DSC_TYPE();

			passwordProperty.sysname = @"Password";
			passwordProperty.value = "";
			passwordProperty.isType = ELEMENT_VALUE_TYPE_TYPE.@string;
			passwordProperty.minOccurs = @"1";
			passwordProperty.maxOccurs = @"1";

			ELEMENT_CONSTRAINT_TYPE[] propertyConstraintType = new ELEMENT_CONSTRAINT_TYPE[2];
			passwordProperty.appInfo = propertyConstraintType;

			// append min width
			propertyConstraintType[0] = new ELEMENT_CONSTRAINT_TYPE();
			propertyConstraintType[0].name = ELEMENT_CONSTRAINT_ATTR_TYPE.minLength;
			propertyConstraintType[0].Value = @"0";

			// append max width
			propertyConstraintType[1] = new ELEMENT_CONSTRAINT_TYPE();
			propertyConstraintType[1].name = ELEMENT_CONSTRAINT_ATTR_TYPE.maxLength;
			propertyConstraintType[1].Value = @"32";

			return passwordProperty;
		}

		/// <summary>
		/// Returns a copy of the Property component's items with passwordProperty inserted at
		/// position 1, or null if no component is named Property. Example: items [A, B, C] give [A,
		/// Password, B, C]. The component must hold at least one item because its first entry is
		/// copied unconditionally.
		/// </summary>
		private PROPERTY_DSC_TYPE[] CheckForPrintJobMode(PROPERTY_DSC_TYPE passwordProperty)
		{
			PROPERTY_DSC_TYPE[] properties = null;

			for (int i = 0; i < settableItems.complex.Length; i++) // let's find property component
			{
				if (settableItems.complex[i].sysname == @"Property")
				{
					PROPERTY_DSC_TYPE[] tempProperties = settableItems.complex[i].property;
					properties = new PROPERTY_DSC_TYPE[settableItems.complex[i].property.Length + 1];

					int counter = 0;
					properties[counter++] = tempProperties[0];
					properties[counter++] = passwordProperty;
					for (int j = 1; j < tempProperties.Length; j++)
					{
						PROPERTY_DSC_TYPE property = tempProperties[j];
						properties[counter++] = property;
					}
				}
			}
			return properties;
		}

		/// <summary>
		/// Walks every component of settableItems and adds one row per item to the group box chosen
		/// by the component's sysname. The item's position j becomes its row number, so rows stack
		/// in XML order.
		/// </summary>
		private void FillPropertiesGroup()
		{
			// Auto-size is turned off so the designer sizes hold until a row is added; each Add
			// method then switches it back on so the box grows to fit its rows.
			PropertyGroupBox.AutoSize = false;
			ResourceGroupBox.AutoSize = false;
			PrinterDataInformationGroupBox.AutoSize = false;

			for (int i = 0; i < settableItems.complex.Length; i++)
			{
				GroupBox gb = null;

				if (settableItems.complex[i].sysname == @"PrinterDataInformation")
				{
					// Print data information rows are built only for OSA40 models.
					if (Device.OSA40Model())
					{
						gb = PrinterDataInformationGroupBox;
					}
				}
				else if (settableItems.complex[i].sysname == @"Resource")
				{
					gb = ResourceGroupBox;
				}
				else if (settableItems.complex[i].sysname == @"Property")
				{
					gb = PropertyGroupBox;
				}
				if (gb == null)
				{
					continue;
				}
				PROPERTY_DSC_TYPE[] propertyArray = settableItems.complex[i].property;

				for (int j = 0; j < propertyArray.Length; j++)
				{
					PROPERTY_DSC_TYPE property = propertyArray[j];

					// Dispatches on the enum name of the item type; items of any other type get no
					// row.
					switch (property.isType.ToString())
					{
						case @"integer":
							AddIntegerItem(gb, property, j);
							break;
						case @"list":
							AddListItem(gb, property, j);
							break;
						case @"string":
							AddStringItem(gb, property, j);
							break;
					}
				}
			}
			// Setting initial values on the new controls raises their change events, which enable
			// Apply, so it is disabled again once all rows exist.
			ApplyBtn.Enabled = false;
		}


		/// <summary>
		/// Adds a label.
		/// </summary>
		/// <param name="gb">The storage area.</param>
		/// <param name="prop">The setting information.</param>
		/// <param name="index">The number of controls.</param>
		private static void AddLabel(GroupBox gb, PROPERTY_DSC_TYPE prop, int index)
		{
			Point pt = gb.Location;
			int X = pt.X + 18;
			// Coordinates are relative to the group box but add its own Location.X as an offset.
			// Example: row index 2 in ResourceGroupBox (X 3) puts the label at (21, 85), five
			// pixels below its input at (153, 80).
			int Y = 25 + (30*index);

			Label propVal = new Label();
			propVal.Location = new Point(X, Y);
			propVal.Name = prop.sysname + @"Lbl";
			propVal.Size = new Size(132, 13);
			propVal.AutoSize = true;
			propVal.TabIndex = 1;
			// The label text is the item name plus a colon; OnApply strips the last character to
			// get the key back, and GetControl matches it by prefix.
			propVal.Text = prop.sysname + ":";
			gb.Controls.Add(propVal);
		}

		/// <summary>
		/// Adds a list-type cell.
		/// </summary>
		/// <param name="gb">The storage area.</param>
		/// <param name="prop">The setting information.</param>
		/// <param name="index">The number of controls.</param>
		private void AddListItem(GroupBox gb, PROPERTY_DSC_TYPE prop, int index)
		{
			// The label is added before the input, and every later pass depends on this to pair a
			// label with the control that follows it.
			AddLabel(gb, prop, index);
			Point pt = gb.Location;
			int X = pt.X + 150;
			int Y = 20 + (30*index);

			ComboBox cboList = new ComboBox();
			cboList.Location = new Point(X, Y);
			cboList.Name = prop.sysname + @"Combo";
			cboList.Size = new Size(150, 20);
			cboList.TabIndex = 1;
			// DropDownList limits the choice to allowedValueList entries.
			cboList.DropDownStyle = ComboBoxStyle.DropDownList;
			cboList.SelectedIndexChanged += OnAnyConfigValueChanged;

			gb.Controls.Add(cboList);
			gb.AutoSize = true;

			cboList.Items.AddRange(prop.allowedValueList);
			// The handler is already attached, so selecting the stored value here raises
			// OnAnyConfigValueChanged.
			cboList.SelectedItem = prop.value;
		}

		/// <summary>
		/// Adds a integer-type cell.
		/// </summary>
		/// <param name="gb">The storage area.</param>
		/// <param name="prop">The setting information.</param>
		/// <param name="index">The number of controls.</param>
		private void AddIntegerItem(GroupBox gb, PROPERTY_DSC_TYPE prop, int index)
		{
			AddLabel(gb, prop, index);
			Point pt = gb.Location;
			int X = pt.X + 150;
			int Y = 20 + (30*index);
			Y = 20 + (30*index);

			NumericUpDown numIntItem = new NumericUpDown();
			numIntItem.Location = new Point(X, Y);
			numIntItem.Name = prop.sysname + @"NumericUpDown";
			numIntItem.Size = new Size(150, 20);
			numIntItem.TabIndex = 1;

			// File Size gets a fixed 0 to 999999 range before its value is set.
			if ("File Size" == prop.sysname)
			{
				numIntItem.Minimum = 0;
				numIntItem.Maximum = 999999;
			}

			try
			{
				// The value is set here within the range in force now (the control's default
				// range unless this is File Size), and again below once appInfo limits apply. Text that is
				// missing, not numeric or out of range throws, is ignored, and leaves the control
				// at its default.
				numIntItem.Value = Convert.ToInt64(prop.value, CultureInfo.InvariantCulture);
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

			numIntItem.ValueChanged += OnAnyConfigValueChanged;
			gb.Controls.Add(numIntItem);
			gb.AutoSize = true;

			// These three counts start disabled; OnAnyConfigValueChanged re-enables them in the
			// Property box when Doc Filing, Staple or Punch allows it.
			if (("File Size" == prop.sysname)
			    || ("Punch Count" == prop.sysname)
			    || ("Staple Count" == prop.sysname)
				)
			{
				numIntItem.Enabled = false;
			}

			// Limits from appInfo replace the defaults, and a regex of 'always 1' pins the value
			// to 1 and disables the control. When appInfo exists but lacks a bound, the minimum
			// falls back to 0 and the maximum to long.MaxValue; without appInfo the current range
			// stays.
			bool max = false;
			bool min = false;
			bool alwaysOne = false;
			if (prop.appInfo != null)
			{
				ELEMENT_CONSTRAINT_TYPE[] appInfo = prop.appInfo;
				for (int i = 0; i < appInfo.Length; i++)
				{
					switch (appInfo[i].name.ToString())
					{
						case @"minValue":
							numIntItem.Minimum = Convert.ToInt32(appInfo[i].Value.ToString(), CultureInfo.InvariantCulture);
							min = true;
							break;

						case @"maxValue":
							numIntItem.Maximum = Convert.ToInt32(appInfo[i].Value.ToString(), CultureInfo.InvariantCulture);
							max = true;
							break;
						case @"regex":
							if (@"always 1" == appInfo[i].Value.ToString())
							{
								numIntItem.Value = 1;
								numIntItem.Enabled = false;
								alwaysOne = true;
							}
							break;
					}
				}

				if (!min)
				{
					numIntItem.Minimum = 0;
				}

				if (!max)
				{
					numIntItem.Maximum = long.MaxValue;
				}

				if (!alwaysOne)
				{
					try
					{
						numIntItem.Value = Convert.ToInt64(prop.value, CultureInfo.InvariantCulture);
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
			}
		}

		/// <summary>
		/// Adds a string-type cell.
		/// </summary>
		/// <param name="gb">The storage area.</param>
		/// <param name="prop">The setting information.</param>
		/// <param name="index">The number of controls.</param>
		private void AddStringItem(GroupBox gb, PROPERTY_DSC_TYPE prop, int index)
		{
			AddLabel(gb, prop, index);
			Point pt = gb.Location;
			int X = pt.X + 150;
			int Y = 20 + (30*index);

			TextBox txtStrItem = new TextBox();
			txtStrItem.Location = new Point(X, Y);
			txtStrItem.Name = prop.sysname + "TextBox";
			txtStrItem.Size = new Size(150, 20);
			txtStrItem.TabIndex = 1;

			// Input is capped at 999 characters whatever the item's maxLength; tighter limits are
			// checked only on Apply.
			txtStrItem.MaxLength = 999;
			// The handler is attached before any text is filled in below, so prefilled values
			// raise OnAnyConfigValueChanged.
			txtStrItem.TextChanged += OnAnyConfigValueChanged;
			gb.Controls.Add(txtStrItem);
			gb.AutoSize = true;

			switch (prop.sysname)
			{
				// Account Id keeps admin or system from the XML and otherwise shows the current UI
				// session's account id; it is never editable here.
				case @"Account Id":
					if (@"admin" == prop.value || @"system" == prop.value)
					{
						txtStrItem.Text = prop.value;
					}
					else
					{
						txtStrItem.Text = Device.UiSession.AccountId;
					}

					txtStrItem.ReadOnly = true;
					break;

				// Login Name is prefilled and locked only when the XML value is system; otherwise
				// it starts empty and editable.
				case @"Login Name":
				    if (@"system" == prop.value)
				    {
				        txtStrItem.Text = prop.value;
				        txtStrItem.ReadOnly = true;
				    }
				    break;

				case @"File Name":
					// File Name is editable only in the print data information box. In the
					// Property box it starts disabled and then follows Doc Filing through
					// OnAnyConfigValueChanged.
					if (@"PrinterDataInformationGroupBox" == gb.Name)
					{
						txtStrItem.Enabled = true;
					}
					else
						txtStrItem.Enabled = false;
					break;

				// Only these items show their XML value; other string items start empty.
				case @"Communication Time":
					txtStrItem.Text = prop.value;
					break;

				case @"Password":
					txtStrItem.Text = prop.value;
					break;
			}
		}

		/// <summary>
		/// Adds the ValueChanged event handler to the controls created automatically.
		/// </summary>
		/// <param name="sender">Object that sends the event.</param>
		/// <param name="e">Event data.</param>
		private void OnAnyConfigValueChanged(object sender, EventArgs e)
		{
			// Any edit marks the dialog as changed by enabling Apply.
			ApplyBtn.Enabled = true;

			string a = @"";
			string b = @"";

			// First pass: remembers the last label text and, for the control that follows it,
			// updates the shared flags from Doc Filing, Staple and Punch. Only the Property box is
			// read. Example: Staple showing STAPLE_NONE clears stapleEquipped, and any other value
			// sets it again.
			foreach (Control c in PropertyGroupBox.Controls)
			{
				try
				{
					if (c is Label)
					{
						a = c.Text;
					}
					else
					{
						b = c.Text;

						switch (a)
						{
							case "Doc Filing:":

								if ("NOT_STORED" == b)
								{
									enableDocFiling = false;
								}
								else
								{
									enableDocFiling = true;
								}
								break;

							case "Staple:":

								if ("STAPLE_NONE" == b)
								{
									stapleEquipped = false;
								}
								else
								{
									stapleEquipped = true;
								}
								break;

							case "Punch:":
								if ("PUNCH_NONE" == b)
								{
									punchEquipped = false;
								}
								else
								{
									punchEquipped = true;
								}
								break;
						}
					}
				}
				catch (NullReferenceException)
				{
				}
			}

			// Second pass applies the flags to dependent inputs, again pairing each input with the
			// label before it. File Name and File Size follow enableDocFiling, Staple Count
			// follows stapleEquipped and Punch Count follows punchEquipped. The first pass must
			// settle the flags before this runs.
			foreach (Control c in PropertyGroupBox.Controls)
			{
				try
				{
					if (c is Label)
					{
						a = c.Text;
					}
					else
					{
						switch (a)
						{
							case "File Name:":
							case "File Size:":
								c.Enabled = enableDocFiling;
								break;

							case "Staple Count:":
								c.Enabled = stapleEquipped;
								break;

							case "Punch Count:":
								c.Enabled = punchEquipped;
								break;
						}
					}
				}
				catch (NullReferenceException)
				{
				}
			}
		}

		/// <summary>
		/// When the form is being loaded, the event will be triggered.
		/// </summary>
		/// <param name="sender">Object that sends the event.</param>
		/// <param name="e">Event data.</param>
		private void NativeJobSettings_Load(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Click to apply the changes and the buttons will become available.
		/// </summary>
		/// <param name="sender">Object that sends the event.</param>
		/// <param name="e">Event data.</param>
		private void ApplyBtn_Click(object sender, EventArgs e)
		{
			// Apply stays enabled when validation fails so the user can retry; success disables it
			// until the next edit.
			ApplyBtn.Enabled = !OnApply();
		}

		/// <summary>
		/// Click, enter, confirm modification and then close the form.
		/// </summary>
		/// <param name="sender">Object that sends the event.</param>
		/// <param name="e">Event data.</param>
		private void OKBtn_Click(object sender, EventArgs e)
		{
			// The dialog closes with OK only after every row validates; on failure OnApply has
			// already shown its message and the form stays open.
			if (OnApply())
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		/// <summary>
		/// Readback, verify, save the user's settings.
		/// </summary>
		/// <returns> True if all changes are applied; otherwise False. </returns>
		private bool OnApply()
		{
			// a holds the text of the last label seen and b the text of the input after it, so
			// each input is handled together with the label that precedes it.
			string a = "";
			string b = "";

			//Printer Data Information
			foreach (Control c in PrinterDataInformationGroupBox.Controls)
			{
				try
				{
					if (c is Label)
					{
						a = c.Text;
					}
					else
					{
						b = c.Text;
						// Drops the trailing colon, so 'File Name:' becomes the key 'File Name'.
						a = a.Substring(0, a.Length - 1);

						//get the property 
						PROPERTY_DSC_TYPE property = GetPropertyByName(a);

						// The first invalid value stops the whole apply with a message. Local
						// entries staged by earlier rows keep their new values, but nothing
						// reaches the control panel stores.
						if (!ValidateLogItemValue(property, b))
						{
							MessageBox.Show(this, @"Enter Valid Value for " + a, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error,
								MessageBoxDefaultButton.Button1, (MessageBoxOptions) 0);

							return false;
						}

						// A value is recorded only when its regex gates allow it. A key with no
						// stored value or an empty one is added, an empty input adds nothing, and
						// an existing value is overwritten. An input whose label matches no item
						// makes AddLogItemforJobResults throw NullReferenceException, and the
						// catch then skips that input.
						if (AddLogItemforJobResults(property, b))
						{
							string propertyValue = localPrinterDataInfoJobLogItems[a];

							if (String.IsNullOrEmpty(propertyValue))
							{
								if (b != String.Empty)
									localPrinterDataInfoJobLogItems.Add(a, b);
							}
							else
							{
								localPrinterDataInfoJobLogItems[a] = b;
							}
						}
					}
				}
				catch (NullReferenceException)
				{
				}
			}

			//Resource
			foreach (Control c in ResourceGroupBox.Controls)
			{
				try
				{
					if (c is Label)
					{
						a = c.Text;
					}
					else
					{
						b = c.Text;

						// Before validation, an empty Sheet, Copies or Page Count becomes 1 and an
						// empty Invalid Sheet Count becomes 0, both in b and in the control.
						if ((a == @"Sheet Count:") || (a == @"Copies Count:") || (a == @"Page Count:"))
						{
							if (String.IsNullOrEmpty(b))
							{
								b = @"1";
								c.Text = b;
							}
						}
						else if (a == @"Invalid Sheet Count:")
						{
							if (String.IsNullOrEmpty(b))
							{
								b = @"0";
								c.Text = b;
							}
						}

						// Unlike OnAnyConfigValueChanged, this pass only clears flags. A resource
						// set to NOT_STORED, STAPLE_NONE or PUNCH_NONE therefore withholds the
						// gated items in the Property pass that follows, and no flag is set back
						// to true here.
						switch (a)
						{
							case "Doc Filing:":

								if ("NOT_STORED" == b)
								{
									enableDocFiling = false;
								}
								break;

							case "Staple:":
								if ("STAPLE_NONE" == b)
								{
									stapleEquipped = false;
								}
								break;

							case "Punch:":
								if ("PUNCH_NONE" == b)
								{
									punchEquipped = false;
								}
								break;
						}

						a = a.Substring(0, a.Length - 1);
						// remove last : on label.;

						//get the property 
						PROPERTY_DSC_TYPE property = GetPropertyByName(a);

						if (!ValidateLogItemValue(property, b))
						{
							MessageBox.Show(this, @"Enter Valid Value for " + a, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error,
								MessageBoxDefaultButton.Button1, (MessageBoxOptions) 0);
							return false;
						}

						if (AddLogItemforJobResults(property, b))
						{
							// Unlike the other two groups, an empty value is stored here as
							// well.
							localResourceJobLogItems[a] = b;
						}
					}
				}
				catch (NullReferenceException)
				{
				}
				catch (NotSupportedException)
				{
					// A NotSupportedException in this group shows a generic error, and the loop
					// goes on with the next control.
					MessageBox.Show(this, Generic.EXCEPTION_OCCURED, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error,
						MessageBoxDefaultButton.Button1, (MessageBoxOptions) 0);
				}
			}

			// The Property pass runs last so it sees the flags left by both the change handler and
			// the resource pass.
			foreach (Control c in PropertyGroupBox.Controls)
			{
				try
				{
					if (c is Label)
					{
						a = c.Text;
					}
					else
					{
						b = c.Text;
						a = a.Substring(0, a.Length - 1);

						//get the property 
						PROPERTY_DSC_TYPE property = GetPropertyByName(a);

						if (!ValidateLogItemValue(property, b))
						{
							MessageBox.Show(this, @"Enter Valid Value for " + a, Generic.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error,
								MessageBoxDefaultButton.Button1, (MessageBoxOptions) 0);

							return false;
						}

						if (AddLogItemforJobResults(property, b))
						{
							string propertyValue = localPropertyJobLogItems[a];

							if (String.IsNullOrEmpty(propertyValue))
							{
								if (b != String.Empty)
									localPropertyJobLogItems.Add(a, b);
							}
							else
							{
								localPropertyJobLogItems[a] = b;
							}
						}
					}
				}
				catch (NullReferenceException)
				{
				}
			}

			//Resource
			Device.ControlPanel.ResourceJobLogItems.Clear();
			// Each control panel store is cleared and refilled from its local copy, so afterwards
			// it holds exactly the staged entries.
			Device.ControlPanel.ResourceJobLogItems.Add(localResourceJobLogItems);

			//Property
			Device.ControlPanel.PropertyJobLogItems.Clear();
			Device.ControlPanel.PropertyJobLogItems.Add(localPropertyJobLogItems);

			//PrinterDataInformation
			Device.ControlPanel.PrinterDataInfoJobLogItems.Clear();
			Device.ControlPanel.PrinterDataInfoJobLogItems.Add(localPrinterDataInfoJobLogItems);

			return true;
		}

		/// <summary>
		/// Looks an item name up in the first three components in order and returns the first
		/// match, or null. settableItems must hold at least three components, and if two components
		/// share a name the earlier one wins.
		/// </summary>
		private PROPERTY_DSC_TYPE GetPropertyByName(string itemName)
		{
			PROPERTY_DSC_TYPE property = null;

			//search in settableItems.complex[0].property;
			PROPERTY_DSC_TYPE[] temp = settableItems.complex[0].property;

			if (temp.Length > 0)
			{
				for (int i = 0; i < temp.Length; i++)
				{
					PROPERTY_DSC_TYPE p = temp[i];

					if (itemName == p.sysname)
					{
						property = p;
						break;
					}
				}
			}

			//search in settableItems.complex[1].property;
			if (property == null)
			{
				temp = settableItems.complex[1].property;

				if (temp.Length > 0)
				{
					for (int i = 0; i < temp.Length; i++)
					{
						PROPERTY_DSC_TYPE p = temp[i];

						if (itemName == p.sysname)
						{
							property = p;
							break;
						}
					}
				}
			}

			//search in settableItems.complex[2].property;
			if (property == null)
			{
				temp = settableItems.complex[2].property;

				if (temp.Length > 0)
				{
					for (int i = 0; i < temp.Length; i++)
					{
						PROPERTY_DSC_TYPE p = temp[i];

						if (itemName == p.sysname)
						{
							property = p;
							break;
						}
					}
				}
			}
			return property;
		}

		#region | Validate Properties Log Items |

		/// <summary>
		/// Validate integer items.
		/// </summary>
		/// <param name="prop">Property to be validated.</param>
		/// <param name="value">New value in the GUI.</param>
		/// <returns>flag</returns>
		private static bool ValidateIntegerLogItem(PROPERTY_DSC_TYPE prop, string value)
		{
			bool result = true;

			foreach (ELEMENT_CONSTRAINT_TYPE appInfo in prop.appInfo)
			{
				switch (appInfo.name.ToString())
				{
					case @"minValue":
						break;

					case @"maxValue":
						break;

					case @"regex":
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// Validate list items.
		/// </summary>
		/// <param name="prop">Property to be validated.</param>
		/// <param name="value">New value in the GUI.</param>
		/// <returns>flag</returns>
		private static bool ValidateListLogItem(PROPERTY_DSC_TYPE prop, string value)
		{
			bool result = true;

			return result;
		}

		/// <summary>
		/// Validate string items.
		/// </summary>
		/// <param name="prop">Property to be validated.</param>
		/// <param name="value">New value in the GUI.</param>
		/// <returns>flag</returns>
		private bool ValidateStringLogItem(PROPERTY_DSC_TYPE prop, string value)
		{
			// Checks run in order and the first early return decides. File Name passes when
			// document filing is off, and an optional item passes when it is empty. Account Id
			// must be non-empty and must either be listed in allowedValueList or parse as a 64-bit
			// integer. Example: 'abc' not in the list fails the conversion and is rejected, while
			// '1234' goes on to the constraints.
			bool result = true;
			long numberValue = -1;

			if (@"File Name" == prop.sysname)
			{
				if (!enableDocFiling)
				{
					return result;
				}
			}

			if (@"0" == prop.minOccurs)
			{
				if (String.IsNullOrEmpty(value))
				{
					return result;
				}
			}

			if (@"Account Id" == prop.sysname)
			{
				if (0 == value.Length)
				{
					result = false;
					return result;
				}

				for (int i = 0; i < prop.allowedValueList.Length; i++)
				{
					if (value == prop.allowedValueList[i])
					{
						return result;
					}
				}

				// isSuccessful is set when the conversion throws, and the value is then rejected.
				bool isSuccessful = false;

				try
				{
					numberValue = Convert.ToInt64(value, CultureInfo.InvariantCulture);
				}
				catch (ArgumentException)
				{
					isSuccessful = true;
				}
				catch (OverflowException)
				{
					isSuccessful = true;
				}
				catch (FormatException)
				{
					isSuccessful = true;
				}

				if (isSuccessful)
				{
					result = false;
					return result;
				}
			}

			// All length and value constraints from appInfo are checked, and any failure makes the
			// result false; a 40-character Password fails its maxLength of 32. numberValue stays
			// -1 unless the Account Id branch converted the input, and minValue and maxValue
			// compare against that.
			int length = value.Length;

			foreach (ELEMENT_CONSTRAINT_TYPE appInfo in prop.appInfo)
			{
				switch (appInfo.name.ToString())
				{
					case @"regex":
						// Not check.;
						break;

					case @"minLength":
						int minLen = Convert.ToInt32(appInfo.Value.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);

						if (length < minLen)
						{
							result = false;
						}
						break;

					case @"maxLength":
						int maxLen = Convert.ToInt32(appInfo.Value.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);

						if (length > maxLen)
						{
							result = false;
						}
						break;

					case @"minValue":
						int minValue = Convert.ToInt32(appInfo.Value.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
						if (numberValue < minValue)
						{
							result = false;
						}
						break;

					case @"maxValue":
						int maxValue = Convert.ToInt32(appInfo.Value.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
						if (numberValue > maxValue)
						{
							result = false;
						}
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// Validate property items.
		/// </summary>
		/// <param name="property">Property to be validated.</param>
		/// <param name="itemValue">New value in the GUI</param>
		/// <returns>flag</returns>
		private bool ValidateLogItemValue(PROPERTY_DSC_TYPE property, string itemValue)
		{
			// Only string items are checked; integer and list items pass, and so does a null
			// property.
			bool result = true;

			if (property != null)
			{
				switch (property.isType.ToString())
				{
					case @"integer":
						break;

					case @"list":
						break;

					case @"string":
						result = ValidateStringLogItem(property, itemValue);
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// Add property item to JobResult.
		/// </summary>
		/// <param name="property">Property to be validated.</param>
		/// <param name="logItemValue">New value in the GUI</param>
		/// <returns>flag</returns>
		private bool AddLogItemforJobResults(PROPERTY_DSC_TYPE property, string logItemValue)
		{
			// Decides whether a value is recorded, not whether it is valid. Each regex constraint
			// can clear the result, and a later flag-based case can set it back because those
			// cases assign the flag. Examples: 'enable special mode' with NOT_APPLIED, 'BC
			// applied' outside JOB_MODE_BROADCAST and 'over 0' with '0' all withhold the item.
			// Staple Count and Punch Count also need their equipment flag. Items without appInfo
			// are always recorded.
			bool result = true;

			if (property.appInfo != null)
			{
				ELEMENT_CONSTRAINT_TYPE[] propertyConstraints = property.appInfo;
				foreach (ELEMENT_CONSTRAINT_TYPE constraint in propertyConstraints)
				{
					if (@"regex" == constraint.name.ToString())
					{
						switch (constraint.Value)
						{
							case @"enable special mode":
								if ("NOT_APPLIED" == logItemValue)
								{
									result = false;
								}
								break;

							case @"enable DF":
								result = enableDocFiling;
								break;

							case @"staple equipped":
								result = stapleEquipped;
								break;

							case @"punch equipped":
								result = punchEquipped;
								break;

							case @"BC applied":
								if (Device.ControlPanel.NativeJobModeSelected != @"JOB_MODE_BROADCAST")
								{
									result = false;
								}

								break;

							case @"over 0":
								if (Convert.ToInt32(logItemValue, CultureInfo.InvariantCulture) <= 0)
								{
									result = false;
								}
								break;
						}
					}
				}

				switch (property.sysname)
				{
					case "Staple Count":
						if (result)
						{
							result = stapleEquipped;
						}
						break;
					case "Punch Count":
						if (result)
						{
							result = punchEquipped;
						}
						break;

					default:
						break;
				}
			}

			return result;
		}

		#endregion

		/// <summary>
		/// Click on the cancel button. 
		/// </summary>
		/// <param name="sender">Object that sends the event.</param>
		/// <param name="e">Event data.</param>
		private void CancelBtn_Click(object sender, EventArgs e)
		{
		}

		private void NativeJobSettings_VisibleChanged(object sender, EventArgs e)
		{
			// All loading is driven by visibility changes. The print data box is shown only on
			// OSA40 models and only for print and direct print modes.
			if (Visible)
			{
				PrinterDataInformationGroupBox.Visible = false;
				if (Device.OSA40Model())
				{
					if ((Device.ControlPanel.NativeJobModeSelected == @"JOB_MODE_PRINT")
					    || (Device.ControlPanel.NativeJobModeSelected == @"JOB_MODE_DIRECT_PRINT_EMAIL")
					    || (Device.ControlPanel.NativeJobModeSelected == @"JOB_MODE_DIRECT_PRINT_WEB")
					    || (Device.ControlPanel.NativeJobModeSelected == @"JOB_MODE_DIRECT_PRINT_FTP")
					    || (Device.ControlPanel.NativeJobModeSelected == @"JOB_MODE_DIRECT_PRINT_USB")
					    || (Device.ControlPanel.NativeJobModeSelected == @"JOB_MODE_DIRECT_PRINT_SMB")
						)
					{
						PrinterDataInformationGroupBox.Visible = true;
					}
				}

				// Rows are rebuilt from the XML whenever the job mode changed or either the
				// resource or the property store on the control panel is empty. Otherwise, if
				// stored items exist, the existing rows are refilled from the stores.
				if (JobModeSelectionChanged
				    || ((localPropertyJobLogItems.Count >= 0) && (Device.ControlPanel.ResourceJobLogItems.Count == 0))
				    || ((localPropertyJobLogItems.Count >= 0) && (Device.ControlPanel.PropertyJobLogItems.Count == 0))
					)
				{
					// Print data rows, the local copy and the store are cleared only on OSA40
					// models.
					if (Device.OSA40Model() && (localPrinterDataInfoJobLogItems.Count >= 0))
					{
						Device.ControlPanel.PrinterDataInfoJobLogItems.Clear();
						localPrinterDataInfoJobLogItems.Clear();
						DisposeRows(PrinterDataInformationGroupBox);
					}

					Device.ControlPanel.PropertyJobLogItems.Clear();
					Device.ControlPanel.ResourceJobLogItems.Clear();
					localResourceJobLogItems.Clear();
					localPropertyJobLogItems.Clear();
					DisposeRows(PropertyGroupBox);
					DisposeRows(ResourceGroupBox);

					// The rebuild runs after everything is cleared so no rows are duplicated, and
					// the flag is reset only after the rebuild.
					GetSettableItemsData();
					JobModeSelectionChanged = false;
				}
				else if ((Device.ControlPanel.ResourceJobLogItems.Count > 0) || (Device.ControlPanel.PropertyJobLogItems.Count > 0))
				{
					if (Device.OSA40Model() && (Device.ControlPanel.PrinterDataInfoJobLogItems.Count > 0))
					{
						localPrinterDataInfoJobLogItems.Clear();
						localPrinterDataInfoJobLogItems.Add(Device.ControlPanel.PrinterDataInfoJobLogItems);
					}

					localResourceJobLogItems.Clear();
					localResourceJobLogItems.Add(Device.ControlPanel.ResourceJobLogItems);

					localPropertyJobLogItems.Clear();
					localPropertyJobLogItems.Add(Device.ControlPanel.PropertyJobLogItems);

					UpdateControls();
				}

				// Refilling controls raises their change events, so Apply is disabled last.
				ApplyBtn.Enabled = false;
			}
		}

		/// <summary>
		/// Writes each staged value into the input that follows its label, group by group. Every
		/// key must have a row in its group, because GetControl returns null otherwise.
		/// </summary>
		private void UpdateControls()
		{
			for (int i = 0; i < localPrinterDataInfoJobLogItems.Count; i++)
			{
				string itemName = localPrinterDataInfoJobLogItems.Keys[i];
				string itemValue = localPrinterDataInfoJobLogItems[itemName];

				Control control = GetControl(@"printerDataInformation", itemName);
				// On a DropDownList combo box, setting Text selects the item with that text.
				control.Text = itemValue;
			}

			for (int i = 0; i < localResourceJobLogItems.Count; i++)
			{
				string itemName = localResourceJobLogItems.Keys[i];
				string itemValue = localResourceJobLogItems[itemName];

				Control control = GetControl(@"resource", itemName);
				control.Text = itemValue;
			}

			for (int i = 0; i < localPropertyJobLogItems.Count; i++)
			{
				string itemName = localPropertyJobLogItems.Keys[i];
				string itemValue = localPropertyJobLogItems[itemName];

				Control control = GetControl(@"property", itemName);
				control.Text = itemValue;
			}
		}

		/// <summary>
		/// Returns the input that follows the first label whose text starts with itemName, ignoring
		/// case. Any group name other than the first two selects the Property box. Because matching
		/// is by prefix, 'Staple' would also match a 'Staple Count:' label if that label came
		/// first.
		/// </summary>
		private Control GetControl(string group, string itemName)
		{
			GroupBox gb = null;
			if (group.CompareTo(@"printerDataInformation") == 0)
			{
				gb = PrinterDataInformationGroupBox;
			}
			else if (group.CompareTo(@"resource") == 0)
			{
				gb = ResourceGroupBox;
			}
			else
			{
				gb = PropertyGroupBox;
			}

			bool found = false;

			foreach (Control c in gb.Controls)
			{
				if (c is Label)
				{
					if (c.Text.StartsWith(itemName, StringComparison.InvariantCultureIgnoreCase))
						found = true;
				}
				else if (found)
				{
					return c;
				}
			}

			return null;
		}

		/// <summary>
		/// Disposes and removes every row control in the given group box.
		/// </summary>
		private static void DisposeRows(GroupBox gb)
		{
			for (int i = gb.Controls.Count - 1; i >= 0; i--)
			{
				gb.Controls[i].Dispose();
			}
			gb.Controls.Clear();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the designer container is disposed here; rows added at run time are child
			// controls of the group boxes and are disposed with the form.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NativeJobSettings));
			this.ResourceGroupBox = new System.Windows.Forms.GroupBox();
			this.PropertyGroupBox = new System.Windows.Forms.GroupBox();
			this.BorderflowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.PrinterDataInformationGroupBox = new System.Windows.Forms.GroupBox();
			this.OKBtn = new System.Windows.Forms.Button();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.ApplyBtn = new System.Windows.Forms.Button();
			this.BorderflowLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// ResourceGroupBox
			// 
			this.ResourceGroupBox.Location = new System.Drawing.Point(3, 89);
			this.ResourceGroupBox.Name = "ResourceGroupBox";
			this.ResourceGroupBox.Size = new System.Drawing.Size(327, 280);
			this.ResourceGroupBox.TabIndex = 1;
			this.ResourceGroupBox.TabStop = false;
			this.ResourceGroupBox.Text = "Resource";
			// 
			// PropertyGroupBox
			// 
			this.PropertyGroupBox.Location = new System.Drawing.Point(3, 375);
			this.PropertyGroupBox.Name = "PropertyGroupBox";
			this.PropertyGroupBox.Size = new System.Drawing.Size(327, 280);
			this.PropertyGroupBox.TabIndex = 2;
			this.PropertyGroupBox.TabStop = false;
			this.PropertyGroupBox.Text = "Property";
			// 
			// BorderflowLayoutPanel
			// 
			this.BorderflowLayoutPanel.AutoScroll = true;
			this.BorderflowLayoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.BorderflowLayoutPanel.Controls.Add(this.PrinterDataInformationGroupBox);
			this.BorderflowLayoutPanel.Controls.Add(this.ResourceGroupBox);
			this.BorderflowLayoutPanel.Controls.Add(this.PropertyGroupBox);
			this.BorderflowLayoutPanel.Location = new System.Drawing.Point(12, 14);
			this.BorderflowLayoutPanel.Name = "BorderflowLayoutPanel";
			this.BorderflowLayoutPanel.Size = new System.Drawing.Size(345, 564);
			this.BorderflowLayoutPanel.TabIndex = 2;
			// 
			// PrinterDataInformationGroupBox
			// 
			this.PrinterDataInformationGroupBox.Location = new System.Drawing.Point(3, 3);
			this.PrinterDataInformationGroupBox.Name = "PrinterDataInformationGroupBox";
			this.PrinterDataInformationGroupBox.Size = new System.Drawing.Size(322, 80);
			this.PrinterDataInformationGroupBox.TabIndex = 0;
			this.PrinterDataInformationGroupBox.TabStop = false;
			this.PrinterDataInformationGroupBox.Text = "Print data information";
			// 
			// OKBtn
			// 
			this.OKBtn.Location = new System.Drawing.Point(38, 584);
			this.OKBtn.Name = "OKBtn";
			this.OKBtn.Size = new System.Drawing.Size(75, 23);
			this.OKBtn.TabIndex = 3;
			this.OKBtn.Text = "OK";
			this.OKBtn.UseVisualStyleBackColor = true;
			this.OKBtn.Click += new System.EventHandler(this.OKBtn_Click);
			// 
			// CancelBtn
			// 
			this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBtn.Location = new System.Drawing.Point(141, 584);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(75, 23);
			this.CancelBtn.TabIndex = 4;
			this.CancelBtn.Text = "Cancel";
			this.CancelBtn.UseVisualStyleBackColor = true;
			this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
			// 
			// ApplyBtn
			// 
			this.ApplyBtn.Location = new System.Drawing.Point(244, 584);
			this.ApplyBtn.Name = "ApplyBtn";
			this.ApplyBtn.Size = new System.Drawing.Size(75, 23);
			this.ApplyBtn.TabIndex = 5;
			this.ApplyBtn.Text = "Apply";
			this.ApplyBtn.UseVisualStyleBackColor = true;
			this.ApplyBtn.Click += new System.EventHandler(this.ApplyBtn_Click);
			// 
			// NativeJobSettings
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.CancelBtn;
			this.ClientSize = new System.Drawing.Size(369, 619);
			this.Controls.Add(this.ApplyBtn);
			this.Controls.Add(this.CancelBtn);
			this.Controls.Add(this.OKBtn);
			this.Controls.Add(this.BorderflowLayoutPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NativeJobSettings";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Settings";
			this.Load += new System.EventHandler(this.NativeJobSettings_Load);
			this.VisibleChanged += new System.EventHandler(this.NativeJobSettings_VisibleChanged);
			this.BorderflowLayoutPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
