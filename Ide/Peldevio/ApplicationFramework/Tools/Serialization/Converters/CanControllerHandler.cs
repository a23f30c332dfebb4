/*
 * Parses controller address strings into parts, rebuilds a display address from those parts, and
 * carries the data for one event table handler. Parse tries four patterns in a fixed order. It
 * fills Identifier, Size and DataType, plus BitRange or BitIndex for the first two patterns, and
 * the Address getter reads the same fields back into one string. GetUsedBlocksSummary reports
 * which blocks of a flat value array hold anything but the empty marker. MergeArguments fills gaps
 * in Arguments from the comma-separated form that SerializedArguments produces.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters;

internal class CanControllerHandler
{
    /// <summary>
    /// Parse tries these patterns in the order they are declared here and stops at the first match,
    /// so an address that fits several patterns is read by the earliest one.
    /// </summary>
    private static readonly Regex BitRangeAddressRegex = new(dgk.aair(76573), (RegexOptions)dgn.aaiv(60));

    private static readonly Regex BitAddressRegex = new(dgk.aair(77018), (RegexOptions)dgn.aaiv(60));

    private static readonly Regex AlternateAddressRegex = new(dgk.aair(74138), (RegexOptions)dgn.aaiv(60));

    private static readonly Regex DefaultAddressRegex = new(dgk.aair(77024), (RegexOptions)dgn.aaiv(60));

    private string name;

    private string tagName;

    private string identifier;

    private string size;

    private string bitIndex;

    private string bitRange;

    private Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE dataType;

    private string comment;

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public string TagName
    {
        get { return tagName; }
        set { tagName = value; }
    }

    public string Identifier
    {
        get { return identifier; }
        set { identifier = value; }
    }

    public string Size
    {
        get { return size; }
        set { size = value; }
    }

    public string BitIndex
    {
        get { return bitIndex; }
        set { bitIndex = value; }
    }

    public string BitRange
    {
        get { return bitRange; }
        set { bitRange = value; }
    }

    public Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE DataType
    {
        get { return dataType; }
        set { dataType = value; }
    }

    public string Comment
    {
        get { return comment; }
        set { comment = value; }
    }

    /// <summary>
    /// Returns empty for a null Identifier. Otherwise it cuts a leading prefix off, returns the two
    /// special identifiers bare, and adds a suffix to a number above a threshold. It then puts the
    /// prefix back in front, with BitIndex (or else BitRange) appended after its separator, so
    /// BitIndex wins when both are set.
    /// </summary>
    public string Address
    {
        get {
            if (Identifier == null)
            {
                return string.Empty;
            }

            var text = Identifier.StartsWith(dgk.aair(75858)) ? Identifier.Substring(dgn.aaiv(4)) : Identifier;
            if (text.Equals(dgk.aair(76177)) || text.Equals(dgk.aair(76159)))
            {
                return text;
            }

            // Convert.ToInt32 with a base throws when text is not a valid number in that base, so
            // every Identifier except the two special values must be numeric.
            text = Convert.ToInt32(text, dgn.aaiv(42)) > dgn.aaiv(337) ? text + dgk.aair(76135) : text;
            if (!string.IsNullOrEmpty(BitIndex))
            {
                return dgk.aair(75858) + text + dgk.aair(76126) + BitIndex;
            }

            if (!string.IsNullOrEmpty(BitRange))
            {
                return dgk.aair(75858) + text + dgk.aair(76113) + BitRange;
            }

            return dgk.aair(75858) + text;
        }
    }

    /// <summary>
    /// Skip and Take split values into consecutive blocks, so a short array leaves the trailing
    /// blocks shorter or empty, and Skip throws ArgumentNullException on null. A block counts as
    /// used when any entry differs from the empty marker. An empty block never counts, because All
    /// is true for no elements. With no used block the result formats -1 and 0; with only the
    /// second and fourth blocks used, it formats 1 and 2.
    /// </summary>
    public static string GetUsedBlocksSummary(string[] values)
    {
        var firstUsedBlock = -1;
        var usedBlockCount = dgn.aaiv(0);
        var blocks = new string[dgn.aaiv(60)][];
        for (var block = dgn.aaiv(0); block < dgn.aaiv(60); block += dgn.aaiv(1))
        {
            blocks[block] = Enumerable.ToArray(Enumerable.Take(Enumerable.Skip(values, block * dgn.aaiv(60)), dgn.aaiv(60)));
        }

        bool IsEmptyEntry(string entry)
        {
            return entry == dgk.aair(75018);
        }

        for (var block = dgn.aaiv(0); block < dgn.aaiv(60); block += dgn.aaiv(1))
        {
            var entries = blocks[block];
            if (!Enumerable.All(entries, IsEmptyEntry))
            {
                if (firstUsedBlock == -1)
                {
                    firstUsedBlock = block;
                }

                usedBlockCount += dgn.aaiv(1);
            }
        }

        // The format string gets the index of the first used block first, then the count.
        return string.Format(dgk.aair(76486), firstUsedBlock, usedBlockCount);
    }

    /// <summary>
    /// Null or empty input leaves every field as it was. No branch clears fields it does not set,
    /// so a reused instance keeps earlier BitIndex or BitRange values. Input that matches no
    /// pattern gets the same identifier and data type as the default pattern, with a fixed size.
    /// </summary>
    public void Parse(string address)
    {
        if (string.IsNullOrEmpty(address))
        {
            return;
        }

        var match = BitRangeAddressRegex.Match(address);
        if (match.Success)
        {
            Identifier = match.Groups[dgn.aaiv(1)].Value;
            Size = GetSize(match.Groups[dgn.aaiv(4)].Value);
            // The two captured range ends are joined with a separator, and Address appends this
            // text unchanged.
            BitRange = match.Groups[dgn.aaiv(34)].Value + dgk.aair(76722) + match.Groups[dgn.aaiv(35)].Value;
            DataType = (Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE)dgn.aaiv(4);
            return;
        }

        var match2 = BitAddressRegex.Match(address);
        if (match2.Success)
        {
            Identifier = match2.Groups[dgn.aaiv(1)].Value;
            Size = GetSize(match2.Groups[dgn.aaiv(4)].Value);
            BitIndex = match2.Groups[dgn.aaiv(34)].Value;
            DataType = (Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE)dgn.aaiv(165);
            return;
        }

        var match3 = AlternateAddressRegex.Match(address);
        if (match3.Success)
        {
            Identifier = dgk.aair(76717);
            DataType = (Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE)dgn.aaiv(4);
            Size = GetSize(match3.Groups[dgn.aaiv(1)].Value);
            return;
        }

        var match4 = DefaultAddressRegex.Match(address);
        if (match4.Success)
        {
            Identifier = dgk.aair(76704);
            DataType = (Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE)dgn.aaiv(0);
            Size = GetSize(match4.Groups[dgn.aaiv(1)].Value);
            return;
        }

        Identifier = dgk.aair(76704);
        DataType = (Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE)dgn.aaiv(0);
        Size = dgk.aair(76700);
    }

    /// <summary>
    /// Reads the captured text as a byte in the given base and keeps only the bits both masks
    /// allow. A result of zero or above the limit falls back to a fixed size, and the value is
    /// returned as decimal text. Convert.ToByte throws when the text is not a valid byte in that
    /// base.
    /// </summary>
    private static string GetSize(string value)
    {
        var num = Convert.ToByte(value, dgn.aaiv(42)) & dgn.aaiv(45) & dgn.aaiv(51);
        if (num == 0 || num > dgn.aaiv(4))
        {
            num = dgn.aaiv(1);
        }

        return num.ToString();
    }

    // The members the CAN controller converters read and write: the handler expected for a
    // screen template's event table entry, and the port it belongs to.

    private const char ArgumentSeparator = ',';

    public string XmlPath { get; set; }

    public string ActionName { get; set; }

    public string EventExpression { get; set; }

    public Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE ExpectedHandlerDataType { get; set; }

    public string[] Arguments { get; set; }

    /// <summary>The rule script file (the template root's BrowseName) the handler belongs to.</summary>
    public string FileName { get; set; }

    /// <summary>The driver file's name, without extension.</summary>
    public string DriverFileName { get; set; }

    public string TableKey { get; set; }

    public string PortNumber { get; set; }

    public string ProtocolName { get; set; }

    /// <summary>
    /// The arguments as the template root's Arguments attribute holds them: comma separated.
    /// </summary>
    public string SerializedArguments
    {
        // A null Arguments gives an empty string. Null elements join as empty fields, so a later
        // Split returns the same count, but with empty strings in place of the nulls.
        get { return Arguments == null ? string.Empty : string.Join(ArgumentSeparator.ToString(), Arguments); }
    }

    /// <summary>
    /// The event table row's argument fields, trimmed.
    /// </summary>
    public static string[] CreateArguments(string[] values)
    {
        // Null fields stay null; Select throws ArgumentNullException when values is null.
        return values.Select(value => value?.Trim()).ToArray();
    }

    /// <summary>
    /// Merges a template root's serialized arguments into the handler's: an argument the handler
    /// holds stays, an empty or missing one is taken from the serialized arguments.
    /// </summary>
    public void MergeArguments(string serializedArguments)
    {
        var existing = string.IsNullOrEmpty(serializedArguments)
            ? new string[0]
            : serializedArguments.Split(ArgumentSeparator);
        var own = Arguments ?? new string[0];
        // The result is as long as the longer list. Example: serialized "a,b,c" with Arguments
        // {"x", "", null} gives {"x", "b", "c"}. Serialized "a" with Arguments {"", null} gives
        // {"a", null}, since position 1 has nothing to take.
        var merged = new string[Math.Max(existing.Length, own.Length)];
        for (var i = 0; i < merged.Length; i++)
        {
            var ownValue = i < own.Length ? own[i] : null;
            merged[i] = string.IsNullOrEmpty(ownValue) && i < existing.Length ? existing[i] : ownValue;
        }

        Arguments = merged;
    }
}
