/*
 * Returns the caller's source file and line as a text prefix.
 */
using System.Windows.Forms;
using System.IO; 
using System.Diagnostics;

public static class CMyError
{
    public static string getFileAndLineDetails()
    {
        // Frame 1 skips this method itself.
        StackFrame frame = new StackFrame(1, true);
        return Path.GetFileName(frame.GetFileName()) + ", Line: " + frame.GetFileLineNumber().ToString() + ">>";
    }
}
