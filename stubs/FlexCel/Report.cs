// Stand-in for FlexCel.Report (FlexCel, paid, not served): fills a template's <<=Function(args)>> cells through the registered
// user functions. Named connections are kept but template database ranges are not expanded by this stand-in.
namespace FlexCel.Report
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using FlexCel.Core;

    /// <summary>A function a template calls by name.</summary>
    public abstract class TFlexCelUserFunction
    {
        public abstract object Evaluate(object[] parameters);
    }

    public sealed class FlexCelReport : IDisposable
    {
        private static readonly Regex TagRegex = new Regex(@"<<=(\w+)\((.*?)\)>>", RegexOptions.IgnoreCase);
        private static readonly Regex ArgumentRegex = new Regex(@"\s*(?:""(?<s>(?:[^""]|"""")*)""|(?<v>[^,]+?))\s*(?:,|$)");

        private readonly Dictionary<string, TFlexCelUserFunction> functions = new Dictionary<string, TFlexCelUserFunction>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, IDbDataAdapter> connections = new Dictionary<string, IDbDataAdapter>(StringComparer.OrdinalIgnoreCase);

        public FlexCelReport(bool createDefaultValues)
        {
        }

        /// <summary>A failing tag writes its error into the cell instead of stopping the run.</summary>
        public bool ErrorsInResultFile { get; set; }

        public void SetUserFunction(string name, TFlexCelUserFunction functionImplementation)
        {
            this.functions[name] = functionImplementation;
        }

        public void AddConnection(string connectionName, IDbDataAdapter adapter, CultureInfo locale)
        {
            this.connections[connectionName] = adapter;
        }

        public void Run(ExcelFile workbook)
        {
            for (var sheet = 1; sheet <= workbook.SheetCount; sheet++)
            {
                workbook.ActiveSheet = sheet;
                foreach (var cell in workbook.ToList())
                {
                    var text = cell.Value as string;
                    if (text == null || !TagRegex.IsMatch(text))
                    {
                        continue;
                    }

                    var whole = TagRegex.Match(text);
                    if (whole.Index == 0 && whole.Length == text.Length)
                    {
                        workbook.SetCellValue(cell.Row, cell.Col, this.Evaluate(whole));
                    }
                    else
                    {
                        workbook.SetCellValue(cell.Row, cell.Col, TagRegex.Replace(text, m => Convert.ToString(this.Evaluate(m), CultureInfo.CurrentCulture)));
                    }
                }
            }
        }

        public void Dispose()
        {
            this.functions.Clear();
            this.connections.Clear();
        }

        private object Evaluate(Match tag)
        {
            try
            {
                if (!this.functions.TryGetValue(tag.Groups[1].Value, out var function))
                {
                    throw new InvalidOperationException("Unknown function " + tag.Groups[1].Value);
                }

                return function.Evaluate(ParseArguments(tag.Groups[2].Value));
            }
            catch (Exception ex) when (this.ErrorsInResultFile)
            {
                return ex.Message;
            }
        }

        private static object[] ParseArguments(string arguments)
        {
            if (arguments.Trim().Length == 0)
            {
                return new object[0];
            }

            return ArgumentRegex.Matches(arguments).Cast<Match>().Where(m => m.Length > 0).Select(m =>
                m.Groups["s"].Success
                    ? new TRichString(m.Groups["s"].Value.Replace("\"\"", "\""))
                    : double.TryParse(m.Groups["v"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var number)
                        ? (object)number
                        : m.Groups["v"].Value).ToArray();
        }
    }
}
