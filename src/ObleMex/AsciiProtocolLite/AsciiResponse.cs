/*
 * Holds the ordered lines of one reply to a text command, together with the command string,
 * timeout and timing figures recorded when it was read. Completion and success are judged only
 * from the last line's header. Header lookups scan the lines in arrival order and return the first
 * match's value.
 */
namespace ObleMex.AsciiProtocolLite
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// ASCII protocol response containing 0 or more lines that contain header and value information.
    /// </summary>
    public class AsciiResponse : IEnumerable<IAsciiLine>
    {
        private List<IAsciiLine> lines;

        public AsciiResponse()
        {
            this.lines = new List<IAsciiLine>();
        }

        public AsciiResponse(IEnumerable<IAsciiLine> lines)
            : this()
        {
            // The items are copied into this response's own list, and a null sequence makes
            // AddRange throw.
            this.lines.AddRange(lines);
        }

        public string Command { get; set; }

        public int CommandTimeout { get; set; }

        public DateTime StartTime { get; set; }

        public TimeSpan FirstResponse { get; set; }

        public TimeSpan CompleteResponse { get; set; }

        public bool IsComplete
        {
            get
            {
                IAsciiLine lastLine = this.lines.LastOrDefault();
                // A reply counts as finished when its last header is OK or ER in any letter case.
                // An empty response is neither complete nor OK.
                return lastLine != null && (lastLine.Header.Equals("OK", StringComparison.OrdinalIgnoreCase) ||
                    lastLine.Header.Equals("ER", StringComparison.OrdinalIgnoreCase));
            }
        }

        public bool IsOk
        {
            get
            {
                IAsciiLine lastLine = this.lines.LastOrDefault();
                return lastLine != null && lastLine.Header.Equals("OK", StringComparison.OrdinalIgnoreCase);
            }
        }

        public string LineValue(string header)
        {
            // Matching ignores case, and when a header repeats the first line wins. A missing
            // header and an empty value both come back as an empty string.
            IAsciiLine line = this.lines.Where(x => x.Header.Equals(header, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            if (line != null)
            {
                return line.Value;
            }

            return string.Empty;
        }

        #region IEnumerable<AsciiCommandLine> Members

        public IEnumerator<IAsciiLine> GetEnumerator()
        {
            return this.lines.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.lines.GetEnumerator();
        }

        #endregion

        public override string ToString()
        {
            StringBuilder output = new StringBuilder();
            // Produces a dump such as "> .vr 2000", then "F 12ms T 40ms", then each line's full
            // text.
            output.AppendFormat("> {0} {1}\r\n", this.Command, this.CommandTimeout);
            output.AppendFormat("F {0}ms T {1}ms\r\n", this.FirstResponse.TotalMilliseconds, this.CompleteResponse.TotalMilliseconds);

            foreach (var line in this)
            {
                output.AppendLine(line.FullLine);
            }

            return output.ToString();
        }
    }
}
