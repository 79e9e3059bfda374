using System.Reflection;
using System.Windows.Forms;

namespace Ignition
{
    public static class DataGridViewExtensioncs
    {
        /// <summary>
        /// Sets the grid's protected DoubleBuffered property, which cuts flicker while it
        /// scrolls and refills.
        /// </summary>
        public static void DoubleBuffered(DataGridView dgv, bool setting)
        {
            PropertyInfo pi = typeof(DataGridView).GetProperty("DoubleBuffered",
                BindingFlags.Instance | BindingFlags.NonPublic);
            pi.SetValue(dgv, setting, null);
        }
    }
}
