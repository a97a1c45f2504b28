/*
 * Wraps one received text line and splits it into a header and a value at the first colon. The
 * split runs only when Header or Value is first read, and FullLine always keeps the original text.
 */
namespace ObleMex.AsciiProtocolLite
{
    using System;

    public class AsciiLine : IAsciiLine
    {
        private string header;
        private string value;

        public AsciiLine(string fullLine)
        {
            this.FullLine = fullLine;
            // Null marks both parts as not yet parsed. ParseFullLine always sets both to non-null
            // strings, so the parse runs at most once.
            this.header = null;
            this.value = null;
        }

        #region IAsciiLine Members

        public string FullLine { get; private set; }

        public string Header
        {
            get
            {
                if (this.header == null)
                {
                    this.ParseFullLine();
                }

                return this.header;
            }
        }

        public string Value
        {
            get
            {
                if (this.value == null)
                {
                    this.ParseFullLine();
                }

                return this.value;
            }
        }

        #endregion

        public override string ToString()
        {
            return this.FullLine;
        }

        private void ParseFullLine()
        {
            // Only the first colon splits, so "TM: 01:02:03" gives header "TM" and value
            // "01:02:03", with both parts trimmed. A line without a colon gets an empty header and
            // value, so it never matches a lookup by a non-empty header.
            int separatorPos = this.FullLine.IndexOf(":", StringComparison.OrdinalIgnoreCase);
            if (separatorPos >= 0)
            {
                this.header = this.FullLine.Substring(0, separatorPos).Trim();
                this.value = this.FullLine.Substring(separatorPos + 1).Trim();
            }
            else
            {
                this.header = string.Empty;
                this.value = string.Empty;
            }
        }
    }
}
