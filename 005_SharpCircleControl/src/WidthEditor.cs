/*
 * Gives the Windows Forms designer a drop-down editor for a whole-number size: the designer asks
 * GetEditStyle for the drop-down style, then calls EditValue, which shows a NumericUpDown through
 * the editor service and returns its number once the drop-down closes.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace SharpCircleControl
{
    /// <summary>
    /// Design-time editor for RectangleControl's RectWidth and RectHeight: drops down a number box
    /// holding the current size and returns the number chosen.
    /// </summary>
    public class WidthEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService editorService = null;
            if (provider != null)
            {
                editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            }
            // With no editor service, the value comes back unchanged and nothing is edited.
            if (editorService == null)
            {
                return value;
            }

            using (NumericUpDown sizeBox = new NumericUpDown())
            {
                sizeBox.Minimum = 1;
                sizeBox.Maximum = 10000;
                // A null value converts to 0, and that or any value below 1 starts the box at 1,
                // inside its range.
                sizeBox.Value = Math.Max(1, Convert.ToInt32(value));
                editorService.DropDownControl(sizeBox);
                // The box's decimal is cast to int.
                return (int)sizeBox.Value;
            }
        }
    }
}
