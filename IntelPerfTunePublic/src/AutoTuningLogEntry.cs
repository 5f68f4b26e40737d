/*
 * Holds one auto-tuning log line and turns it into text. ToString writes the timestamp, the entry
 * type as a number, the dotted author ID and then the message. The static FormatAuthorID joins the
 * parts of an ID with dots. It can zero-pad each part and can right-pad the whole string with
 * spaces.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace Intel.PerfTune.Public
{
    [Serializable]
    public struct AutoTuningLogEntry
    {
        public DateTime TimeStamp;
        public ReadOnlyCollection<uint> AuthorID;
        public AutoTuneLogEntryTypes EntryType;
        public string Text;

        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            // The quoted separators stay fixed whatever the current culture, so a time prints in
            // the form 2009-03-05/14:07:09 with a dash, slash and colons.
            text.AppendFormat("[{0}] ", TimeStamp.ToString("yyyy'-'MM'-'dd'/'HH':'mm':'ss"));
            // The cast writes the enum's number rather than its name, so a Warning entry shows as
            // [37].
            text.AppendFormat("[{0}] ", (int)EntryType);
            text.AppendFormat("[{0}] ", FormatAuthorID(AuthorID));
            text.AppendFormat("{0}", Text);
            return text.ToString();
        }

        public static string FormatAuthorID
            (
                ICollection<uint> author_id
            )
        {
            // Sizes of zero turn off both the zero-padding of each part and the trailing space
            // padding.
            return FormatAuthorID(author_id, 0, 0);
        }

        public static string FormatAuthorID
            (
                ICollection<uint> author_id,
                int digit_size,
                int pad_size
            )
        {
            StringBuilder text = new StringBuilder();
            int count = 0;
            StringBuilder digit_format = null;
            // With digit_size 3 the format string becomes "000", so part 7 prints as 007; a part
            // wider than that, such as 1234, prints in full.
            if (digit_size > 0)
            {
                digit_format = new StringBuilder();
                for (count = 0; count < digit_size; count++)
                    digit_format.Append("0");
            }
            count = 0;
            foreach (uint id_part in author_id)
            {
                // A dot goes before every part except the first, so {1, 2, 30} gives 1.2.30; an
                // empty collection gives an empty string before padding.
                if (count > 0)
                    text.Append(".");
                if (digit_format == null)
                    text.AppendFormat("{0}", id_part);
                else
                    text.AppendFormat("{0}", id_part.ToString(digit_format.ToString()));
                count++;
            }
            // Spaces are added only until the length reaches pad_size, and a longer ID is never
            // cut; "1.2" with pad_size 5 becomes "1.2" followed by two spaces.
            while (text.ToString().Length < pad_size)
                text.Append(" ");
            return text.ToString();
        }
    }
}
