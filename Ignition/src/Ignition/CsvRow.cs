using System.Collections.Generic;

namespace Ignition
{
    /// <summary>
    /// The fields of one CSV line, in order.
    /// </summary>
    public class CsvRow : List<string>
    {
    }
}
