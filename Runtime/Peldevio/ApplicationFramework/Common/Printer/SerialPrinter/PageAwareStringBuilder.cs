/*
 * Turns appended text into printer-ready text by cutting each line to the device's page width and
 * inserting a form feed after every page-length lines. Append gathers text into the current line.
 * AppendLine truncates that line, copies it to the result with the device's newline sequence,
 * counts it, and starts a fresh line. Text still in the current line is not part of ToString's
 * result until AppendLine is called. Page width and length are read once from the device in the
 * constructor.
 */
#region Imports

using System.Text;
using Peldevio.ApplicationFramework.Interfaces;

#endregion

namespace Peldevio.ApplicationFramework.Common.Printer.SerialPrinter
{
    /// <summary>
    /// StringBuilderの機能に加え、改ページを考慮した文字列を作成できます。
    /// </summary>
    public class PageAwareStringBuilder
    {
        #region Field

        /// <summary>
        /// プリンターデバイス
        /// </summary>
        private readonly IPrinterDevice printerDevice;

        /// <summary>
        /// PageWidth
        /// </summary>
        private readonly int pageWidth;

        /// <summary>
        /// PageLength
        /// </summary>
        private readonly int pageLength;

        /// <summary>
        /// 現在のページの行数
        /// </summary>
        private int lineCounts;

        /// <summary>
        /// 結果を格納する
        /// </summary>
        private readonly StringBuilder resultBuilder = new StringBuilder();

        /// <summary>
        /// 現在の行を表す文字列のビルダ
        /// </summary>
        private StringBuilder currentLineBuilder = new StringBuilder();

        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="device">プリンタデバイス</param>
        public PageAwareStringBuilder(IPrinterDevice device)
        {
            printerDevice = device;
            // A width or length of zero or less is treated as unlimited. With int.MaxValue as the
            // limit, lines are not cut and no automatic form feed is written.
            pageWidth = device.PageWidth <= 0 ? int.MaxValue : device.PageWidth;
            pageLength = device.PageLength <= 0 ? int.MaxValue : device.PageLength;
        }

        #endregion

        #region IStringBuilder Methods

        /// <summary>
        /// オブジェクトの文字列表現の末尾に指定子を追加します。
        /// </summary>
        /// <param name="text">指定子</param>
        /// <returns>この PageAwareStringBuilder。</returns>
        public PageAwareStringBuilder Append(string text)
        {
            currentLineBuilder.Append(text);

            return this;
        }

        /// <summary>
        /// オブジェクトの文字列表現の末尾に改行を追加します。
        /// </summary>
        /// <returns>この PageAwareStringBuilder。</returns>
        public PageAwareStringBuilder AppendLine()
        {
            return AppendLine(string.Empty);
        }

        /// <summary>
        /// オブジェクトの文字列表現の末尾に指定子と改行を追加します。
        /// </summary>
        /// <param name="text">指定子</param>
        /// <returns>この PageAwareStringBuilder。</returns>
        public PageAwareStringBuilder AppendLine(string text)
        {
            // The line is counted before the check below. With pageLength 3, the third call writes
            // its line and newline, then a form feed, and resets the count to 0.
            lineCounts++;

            currentLineBuilder.Append(text);
            // The whole current line, including text from earlier Append calls, is truncated to
            // pageWidth before the newline is added.
            AppendStringLengthLimited(currentLineBuilder);
            resultBuilder.Append(GetNewLineString());

            if (lineCounts == pageLength)
            {
                lineCounts = 0;
                AppendFormFeed();
            }

            currentLineBuilder = new StringBuilder();

            return this;
        }

        /// <summary>
        /// 現在の位置でページの区切りをいれます。
        /// </summary>
        public void PageBreak()
        {
            // pageLength is int.MaxValue only when the device length was zero or less, so there is
            // no page length to feed to. The three newlines go into the current line, not the
            // result, and reach the result when the next AppendLine flushes that line.
            if (pageLength == int.MaxValue)
            {
                var newLine = GetNewLineString();

                // Pageが指定されていないときは改行コードを3回挿入する。
                Append(newLine).Append(newLine).Append(newLine);
            }
            else
            {
                AppendFormFeed();
            }
        }

        /// <summary>
        /// 現在の値を表す文字列を返します。
        /// </summary>
        /// <returns>文字列。</returns>
        public override string ToString()
        {
            return resultBuilder.ToString();
        }

        /// <summary>
        /// 指定された StringBuilder に文字列を追加します。(行の桁数が指定された桁数を超えた場合切り落とす)
        /// </summary>
        /// <param name="currentLineBuilder">追加される文字列</param>
        private void AppendStringLengthLimited(StringBuilder currentLineBuilder)
        {
            // With pageWidth 10, a 14-character line keeps its first 10 characters, and a line of
            // 10 or fewer characters is copied whole.
            if (currentLineBuilder.Length <= pageWidth)
            {
                resultBuilder.Append(currentLineBuilder.ToString());
                return;
            }

            resultBuilder.Append(currentLineBuilder.ToString(0, pageWidth));
        }

        /// <summary>
        /// 改行を表す文字列を返します。
        /// </summary>
        /// <returns>改行を表す文字列。</returns>
        private string GetNewLineString()
        {
            // LfCr yields a line feed followed by a carriage return. Any other value yields an
            // empty string, so lines are joined with no separator.
            switch (printerDevice.NewLineChar)
            {
                case NewLineCharType.Cr:
                    return "\r";
                case NewLineCharType.Lf:
                    return "\n";
                case NewLineCharType.LfCr:
                    return "\n\r";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 改ページを表す文字列を追加します。
        /// </summary>
        private void AppendFormFeed()
        {
            resultBuilder.Append("\f");
        }

        #endregion
    }
}
