using System;
using System.Text;


namespace RENBEMEX.OMS.Common {
  /// <summary>
  /// Name value collection that parses and formats delimited name value pairs.
  /// </summary>
  public class NameValuePairs : System.Collections.Specialized.NameValueCollection {
    /// <summary>
    /// These delimiters are public and changeable. Parsing and ToString rely on them staying
    /// different from each other and absent from names and values.
    /// </summary>
    public char m_FieldDelim;
    public char m_RowDelim;

    public NameValuePairs(char fieldDelimiter, char rowDelimiter) {
      m_FieldDelim = fieldDelimiter;
      m_RowDelim = rowDelimiter;
    }

    /// <summary>
    /// parses name value pair presented as string and split them as name value pairs
    /// </summary>
    /// <param name="source"></param>
    private void ParseObject(string source) {

      if (source == null || source.Trim().Length == 0) {
        return;
      }
      // Both delimiters are treated alike, so "A=1;B=2" becomes the sequence A,1,B,2. Pairs are
      // assumed to alternate, and a trailing row delimiter adds an empty item.
      char[] delimiters = { m_RowDelim, m_FieldDelim };

      string[] nameValues = source.Split(delimiters);

      //if not equal to multiple of 2
      if (nameValues.Length % 2 != 0) {
        return;
      }

      for (int i = 0; i < nameValues.Length - 1; i += 2) {
        if (
            (nameValues[i] != null) &&
            (nameValues[i + 1] != null)
            ) {
          // Names are trimmed and upper-cased, values are only trimmed, and Add keeps duplicate
          // names as multiple values.
          Add(nameValues[i].Trim().ToUpper(), nameValues[i + 1].Trim());
        }
      }
    }

    public void Parse(string s) {
      // Any failure stops parsing silently, and rows already set are kept. A null input, or a row
      // without the field delimiter, ends the parse at that point.
      try {
        String[] rows = s.Split(m_RowDelim);
        String[] fields;

        foreach (String row in rows) {
          if (row.Trim().Length == 0) {
            continue;
          }
          fields = row.Split(m_FieldDelim);
          // The indexer replaces an earlier value for the same name. Anything after a second field
          // delimiter is dropped, so "A=1=2" stores "1".
          this[fields[0]] = fields[1];
        }
      } catch (Exception) {
      }
    }

    /// <summary>
    /// Unlike Parse(string), empty rows are not skipped here; an empty row has no second field, so
    /// it stops the parse.
    /// </summary>
    public void Parse(string[] s) {
      try {
        String[] fields;
        foreach (String row in s) {
          fields = row.Split(m_FieldDelim);
          this[fields[0]] = fields[1];
        }
      } catch (Exception) {
      }
    }

    /// <summary>
    /// To convert pair into the message
    /// </summary>
    /// <returns>pair into the message</returns>
    public override String ToString() {
      // Output ends with a trailing row delimiter, for example "A=1;B=2;". A key with several
      // values is written as one comma-joined value.
      StringBuilder sb = new StringBuilder();
      foreach (string s in this.AllKeys) {
        sb.Append(s);
        sb.Append(m_FieldDelim);
        sb.Append(this[s]);
        sb.Append(m_RowDelim);
      }
      return sb.ToString();
    }

  }
}
