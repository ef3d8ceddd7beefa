/*
 * Process-wide mutable defaults for table cells, number culture and date order, taken from the
 * current culture when the class first initialises.
 */
using System.Globalization;

namespace SytaNix
{
  public static class IvyOptions
  {
    public static TableCellType TableCellType = TableCellType.String;
    public static bool TableKeepCurrentPosition = true;
    public static CultureInfo ToNumberCultureInfo = CultureInfo.CurrentCulture;
    public static bool ToDateFormatMonthFirst = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern.ToLower().StartsWith("m");
  }
}
