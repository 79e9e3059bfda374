using System.IO;
using System.Text;

namespace Ignition
{
    /// <summary>
    /// Writes CsvRows as comma-separated lines. A field holding a comma, a quote or a line break
    /// is put in quotes, with its quotes doubled.
    /// </summary>
    public class CsvFileWriter : StreamWriter
    {
        public CsvFileWriter(Stream stream)
            : base(stream)
        {
        }

        public void WriteRow(CsvRow row)
        {
            StringBuilder line = new StringBuilder();
            for (int i = 0; i < row.Count; i++)
            {
                if (i > 0)
                {
                    line.Append(',');
                }
                string field = row[i] ?? "";
                if (field.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) >= 0)
                {
                    line.Append('"').Append(field.Replace("\"", "\"\"")).Append('"');
                }
                else
                {
                    line.Append(field);
                }
            }
            WriteLine(line.ToString());
        }
    }
}
