/*
 * Declares two fluent contracts for parsers: one for sheet-based data sets and one for PDF
 * content. Each interface also has supporting enums and a column struct. In both interfaces, most
 * members return the concrete parser class, so calls can chain, including the search, movement,
 * filter, bookmark and If/While control members. A chain ends when a member returns a
 * System.Data.DataTable, a string, a nullable number or date, a bool from Try, or an object from
 * the value-returning If overloads. The PDF contract adds page geometry, several token filters,
 * bookmarks and text extraction to the shared pattern.
 */
namespace SytaNix
{
using System;
using System.Text.RegularExpressions;

/// <summary>
/// Members return the concrete DataSetParser rather than this interface, so a chained call exposes
/// that class's members, not just the contract.
/// </summary>
public interface IDataSetParser
{
    DataSetParser Reset();

    DataSetParser Reset(
        string sequenceName
        );

    /// <summary>
    /// A single plain string argument binds to this params overload, so a pattern given as a string
    /// needs its own name, FindPattern, rather than another Find overload.
    /// </summary>
    DataSetParser Find(
        params string[] text);

    DataSetParser Find(
        Regex regex
        );

    DataSetParser FindPattern(
        string pattern
        );

    DataSetParser FindPrev(
        params string[] text
        );

    DataSetParser FindPrev(
        Regex regex
        );

    DataSetParser FindPrevPattern(
        string pattern
        );

    DataSetParser FindSheet(
        int sheet
        );

    DataSetParser FindSheet(
        string sheetName
        );

    DataSetParser FindSheetPattern(
        string pattern
        );

    DataSetParser FindSheetPrev(
        string sheetName
        );

    DataSetParser FindSheetPrevPattern(
        string pattern
        );

    /// <summary>
    /// Step counts default to 0, and the contract sets no range, so what zero or negative steps
    /// mean is decided by the implementer.
    /// </summary>
    DataSetParser Left(
        int steps = 0
        );

    DataSetParser Right(
        int steps = 0
        );

    DataSetParser Up(
        int steps = 0
        );

    DataSetParser Down(
        int steps = 0
        );

    DataSetParser Below();

    DataSetParser Above();

    /// <summary>
    /// Explicit-bounds overload; headerRows defaults to 1 here and in every Table overload, while
    /// no Grid overload takes a header count.
    /// </summary>
    System.Data.DataTable Table(
        int left,
        int top,
        int width,
        int height,
        int headerRows = 1
        );

    System.Data.DataTable Table(
        int width,
        int height,
        int headerRows = 1
        );

    System.Data.DataTable Grid(
        int left,
        int top,
        int width,
        int height
        );

    System.Data.DataTable Grid(
        int width,
        int height
        );

    /// <summary>
    /// Boolean direction flags plus limits on empty columns and rows; the matching Table overload
    /// adds only a trailing headerRows.
    /// </summary>
    System.Data.DataTable Grid(
        bool left,
        bool up,
        bool right,
        bool down,
        int emptyColumnLimit,
        int emptyRowsLimit
        );

    System.Data.DataTable Table(
        bool left,
        bool up,
        bool right,
        bool down,
        int emptyColumnLimit,
        int emptyRowsLimit,
        int headerRows = 1
        );

    System.Data.DataTable Table(
        int headerRows = 1
        );

    System.Data.DataTable Grid();

    DataSetParser Clone();

    /// <summary>
    /// The bool overloads take a condition already evaluated at the call site before If runs,
    /// whereas the Func test overloads receive the parser itself.
    /// </summary>
    DataSetParser If(
        bool condition
        , Func<DataSetParser, DataSetParser> @true
        , Func<DataSetParser, DataSetParser> @false
        );

    DataSetParser If(
        bool condition
        , Func<DataSetParser, DataSetParser> @true
        );

    DataSetParser If(
        Func<DataSetParser, DataSetParser> test
        , Func<DataSetParser, DataSetParser> @true
        , Func<DataSetParser, DataSetParser> @false
        );

    DataSetParser If(
        Func<DataSetParser, DataSetParser> test
        , Func<DataSetParser, DataSetParser> @true
        );

    /// <summary>
    /// These three overloads return object, mixing fixed values with callbacks, so callers must
    /// cast the result and cannot keep chaining.
    /// </summary>
    object If(
        Func<DataSetParser, DataSetParser> test
        , object trueValue
        , Func<DataSetParser, DataSetParser> @false
        );

    object If(
        Func<DataSetParser, DataSetParser> test
        , Func<DataSetParser, DataSetParser> @true
        , object falseValue
        );

    object If(
        Func<DataSetParser, DataSetParser> test
        , object trueValue
        , object falseValue
        );


    DataSetParser While(
        Func<DataSetParser, bool> condition
        , Func<DataSetParser, DataSetParser> action
        );

    DataSetParser While(
        Func<DataSetParser, DataSetParser> testAction
        ); 


    /// <summary>
    /// This Action takes no parser argument, unlike the Func callbacks elsewhere.
    /// </summary>
    DataSetParser While(
        Func<DataSetParser, DataSetParser> testAction
        , Action action
        );

    /// <summary>
    /// Returns bool instead of a parser, so it ends a chain.
    /// </summary>
    bool Try(
        Func<DataSetParser, DataSetParser> testAction
        );

    /// <summary>
    /// Redeclaring ToString puts it in the contract; an inherited or overridden Object.ToString
    /// satisfies it.
    /// </summary>
    string ToString();

    /// <summary>
    /// Nullable results, so callers must handle null.
    /// </summary>
    double? ToNumber();

    DateTime? ToDate();


}

/// <summary>
/// Unlike the data-set contract, Left, Right, Up and Down take float offsets with a deviation
/// instead of integer steps, and page sizes are doubles.
/// </summary>
public interface IPdfParser
{
    double GetPageWidth(int page);

    double GetPageHeight(int page);

    int GetPageCount();

    PdfParser Reset();

    PdfParser Reset(
        string sequenceName
        );

    /// <summary>
    /// Predicate&lt;Token&gt; overloads let callers match on any token property, alongside the
    /// text, Regex and pattern forms.
    /// </summary>
    PdfParser Find(
        Predicate<Token> predicate
        );

    PdfParser Find(
        params string[] text);

    PdfParser FindPattern(
        string pattern
        );

    PdfParser FindPrev(
        Predicate<Token> predicate
        );

    PdfParser Find(
        Regex regex
        );

    PdfParser FindPrev(
        params string[] text
        );

    PdfParser FindPrev(
        Regex regex
        );

    PdfParser FindPrevPattern(
        string pattern
        );

    PdfParser FindPage(
        int pageNumber
        );

    PdfParser Left(
        float offsetY = 0f,
        float deviation = 0f
        );

    PdfParser Right(
        float offsetY = 0f,
        float deviation = 0f
        );

    PdfParser Up(
        float offsetX = 0f,
        float deviation = 0f
        );

    PdfParser Down(
        float offsetX = 0f,
        float deviation = 0f
        );

    PdfParser Below(
        float minOffset = 0f
        );

    PdfParser Above(
        float minOffset = 0f
        );

    PdfParser Clone();

    PdfParser FilterClear();

    /// <summary>
    /// toPage defaults to -1, and the contract leaves the meaning of that negative value to the
    /// implementer.
    /// </summary>
    PdfParser FilterPage(
        int fromPage,
        int toPage = -1
        );

    PdfParser FilterCurrentPage();

    PdfParser FilterIndex(
        int fromIndex,
        int toIndex
        );

    PdfParser FilterText(
        params string[] text
        );

    PdfParser FilterTextPattern(
        string pattern
        );

    PdfParser FilterRegex(
        Regex regex
        );

    PdfParser Filter(
        Predicate<Token> predicate
        );

    /// <summary>
    /// FilterWindow and FilterCWindow share one four-float signature, as do FilterOffset and
    /// FilterCOffset, so calling the wrong name still compiles.
    /// </summary>
    PdfParser FilterWindow(
        float x1,
        float y1,
        float x2,
        float y2
        );

    PdfParser FilterCWindow(
        float x1,
        float y1,
        float x2,
        float y2
        );

    PdfParser FilterOffset(
        float left,
        float up,
        float right,
        float down
        );

    PdfParser FilterCOffset(
        float left,
        float up,
        float right,
        float down
        );

    /// <summary>
    /// tableOptions defaults to null, so it may be omitted here and in Grid.
    /// </summary>
    System.Data.DataTable Table(
        PdfTableOptions tableOptions = null
        );

    System.Data.DataTable Grid(
        PdfTableOptions tableOptions = null
        );

    /// <summary>
    /// Full-control overload; the parameterless one below takes none of these settings, so its
    /// choices come from the implementer.
    /// </summary>
    string ExtractText(
        TextPosition textPosition,
        bool removeBlankLines,
        bool trimSpaces,
        double linePixelDeviation
        );

    string ExtractText();

    PdfParser SetBookmark(
        string name
        );

    PdfParser DeleteBookmark(
        string name
        );

    PdfParser DeleteAllBookmarks();

    PdfParser GoBookmark(
        string name
        );

    PdfParser If(
        bool condition
        , Func<PdfParser, PdfParser> @true
        , Func<PdfParser, PdfParser> @false
        );

    PdfParser If(
        bool condition
        , Func<PdfParser, PdfParser> @true
        );

    PdfParser If(
        Func<PdfParser, PdfParser> test
        , Func<PdfParser, PdfParser> @true
        , Func<PdfParser, PdfParser> @false
        );

    PdfParser If(
        Func<PdfParser, PdfParser> test
        , Func<PdfParser, PdfParser> @true
        );

    object If(
        Func<PdfParser, PdfParser> test
        , object trueValue
        , Func<PdfParser, PdfParser> @false
        );

    object If(
        Func<PdfParser, PdfParser> test
        , Func<PdfParser, PdfParser> @true
        , object falseValue
        );

    object If(
        Func<PdfParser, PdfParser> test
        , object trueValue
        , object falseValue
        );


    PdfParser While(
        Func<PdfParser, bool> condition
        , Func<PdfParser, PdfParser> action
        );

    PdfParser While(
        Func<PdfParser, PdfParser> testAction
        ); 


    PdfParser While(
        Func<PdfParser, PdfParser> testAction
        , Action action
        );

    bool Try(
        Func<PdfParser, PdfParser> testAction
        );

    string ToString();

    double? ToNumber();

    DateTime? ToDate();
}

/// <summary>
/// Internal, since it has no access modifier, and a serializable value type with public mutable
/// fields; assignment copies it, so edits to a copy do not reach the original.
/// </summary>
[Serializable]
struct TableColumn
{
    public int Index;
    public string Name;
    public float Left;
    public float Width;
    public bool Required;
    public Token Token;
}

/// <summary>
/// ParserDefault's explicit 2 matches its implicit position, so the stored numbers stay the same
/// only while the first two members keep their order.
/// </summary>
public enum TableCellType
{
    Token,
    String,
    ParserDefault = 2
}

/// <summary>
/// Values count from 0 in declaration order, so reordering members changes cast or stored numbers.
/// </summary>
public enum OcrMode
{
    WhenNoText,
    WhenNoOverlappingText,
    Always
}

/// <summary>
/// Implicit values 0 to 2 follow declaration order.
/// </summary>
public enum TextPosition
{
    GeometricCompact,
    GeometricSpaced,
    TokenOrder
}

}
