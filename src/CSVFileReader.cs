/*
 * Parses CSV text into a list of rows, each a list of cell strings. GetFileGrid splits the text on
 * line breaks and passes each non-empty line to GetRowCells. GetRowCells matches cells with a
 * regular expression, trims the surrounding quotes and separating comma, and turns doubled quotes
 * into single ones. Quoted cells may hold commas, but a line break inside quotes still ends the
 * row, because lines are split first.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class CSVFileReader
{
    public CSVFileReader()
    {
    }

    public List<List<string>> GetFileGrid(string fileText)
    {
        List<List<string>> fileGrid = new List<List<string>>();

        List<string> fileRows = new List<string>(fileText.Split(new string[] { "\n", "\r\n" }, System.StringSplitOptions.None));

        foreach (string row in fileRows)
        {
            if (row != null && row.Length > 0)
            {
                fileGrid.Add(GetRowCells(row));
            }
        }
        return fileGrid;
    }

    private List<string> GetRowCells(string row)
    {
        List<string> rowCells = new List<string>();
        string pattern = @"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)";

        foreach (System.Text.RegularExpressions.Match m in Regex.Matches(row, pattern, RegexOptions.ExplicitCapture))
        {
            string rawCellString = m.Value;

            // stopIndex ends up as the Substring length, not an end index. Example: raw match
            // "a,b", has length 6, so the trailing comma gives 5, the quote before it gives 4, and
            // the opening quote gives start 1 and length 3, which yields a,b. An empty cell
            // matches as a lone comma and gives length 0.
            int startIndex = 0, stopIndex = rawCellString.Length;
            if ((m.Value[m.Value.Length - 1].Equals(',')) || (rawCellString[rawCellString.Length - 1].Equals('\"')))
            {
                startIndex = 0;
                stopIndex = rawCellString.Length - 1;
            }
            if (rawCellString.Length > 1)
            {
                if (rawCellString[rawCellString.Length - 2].Equals('\"'))
                {
                    startIndex = 0;
                    stopIndex = rawCellString.Length - 2;
                }
            }
            if (rawCellString[0].Equals('\"'))
            {
                startIndex = 1;
                stopIndex--;
            }

            string parsedString = string.Empty;
            if (stopIndex >= 0)
            {
                parsedString = rawCellString.Substring(startIndex, stopIndex);
            }

            rowCells.Add(parsedString.Replace("\"\"", "\""));
        }

        return rowCells;
    }
}
