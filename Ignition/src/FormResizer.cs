using System.Windows.Forms;

public class FormResizer
{
    /* Height and Width ratio is stored after resizing is completed
     * This information is important to resize control in the forms.
     */

    public float f_HeightRatio;
    public float f_WidthRatio;

    public void ResizeForm(Form ObjForm, int DesignerHeight, int DesignerWidth, bool bDPIScale = false)
    {
        int nDesignerHeight = DesignerHeight;
        int nDesignerWidth = DesignerWidth;
        int nMonitorHeight;
        int nMonitorWidth;

        /*############################################################
         * Start resizing and store height and width ratios
         * by determining screen resolution.
        ############################################################*/
        nMonitorHeight = Screen.FromHandle(ObjForm.Handle).WorkingArea.Height;
        nMonitorWidth = Screen.FromHandle(ObjForm.Handle).WorkingArea.Width;

        f_HeightRatio = (float)nMonitorHeight / (float)nDesignerHeight;
        f_WidthRatio = (float)nMonitorWidth / (float)nDesignerWidth;

        ObjForm.Scale(new System.Drawing.SizeF(f_WidthRatio, f_HeightRatio)); // Form resize 

        /*############################################################
         * Start modifying font size from the default size set in the
         * designer to the new font size to cater for the new form size
        ############################################################*/
        if (nMonitorWidth < 1300 && !bDPIScale)
        {
            f_HeightRatio = f_HeightRatio - (float)0.3;
        }
        if (bDPIScale)
        {
            f_HeightRatio = f_HeightRatio - (float)0.05;
            ObjForm.AutoScaleMode = AutoScaleMode.Dpi;
        }
        else
        {
            ObjForm.AutoScaleMode = AutoScaleMode.None;
        }


        foreach (Control childControl in ObjForm.Controls)
        {
            if (childControl.HasChildren)
            {
                ResizeControlStore(childControl); // Controls nested by group / panel
            }
            else
                childControl.Font = new System.Drawing.Font(childControl.Font.FontFamily, (childControl.Font.Size * f_HeightRatio),
                    childControl.Font.Style, childControl.Font.Unit, 0);
        }
        ObjForm.Font = new System.Drawing.Font(ObjForm.Font.FontFamily, (ObjForm.Font.Size * f_HeightRatio),
                    ObjForm.Font.Style, ObjForm.Font.Unit, 0);
    }

    // resize control that are nested in group or panel
    private void ResizeControlStore(Control objCtl)
    {
        if (objCtl.HasChildren)
        {
            foreach (Control objChildCtl in objCtl.Controls) // Check if control has further childControl
            {
                if (objChildCtl.HasChildren)
                {
                    ResizeControlStore(objChildCtl);
                }
                else
                    objChildCtl.Font = new System.Drawing.Font(objChildCtl.Font.FontFamily, (objChildCtl.Font.Size * f_HeightRatio),
                        objChildCtl.Font.Style, objChildCtl.Font.Unit, 0);
            }
            objCtl.Font = new System.Drawing.Font(objCtl.Font.FontFamily, (objCtl.Font.Size * f_HeightRatio),
                    objCtl.Font.Style, objCtl.Font.Unit, 0);
        }
        else
            objCtl.Font = new System.Drawing.Font(objCtl.Font.FontFamily, (objCtl.Font.Size * f_HeightRatio),
                    objCtl.Font.Style, objCtl.Font.Unit, 0);
    }
}
