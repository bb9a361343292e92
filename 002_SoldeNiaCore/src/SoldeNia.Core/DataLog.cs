/*
 * Converts log text lines of the form timestamp,data to and from DataLog records. TryParse splits
 * a line at its first comma and reads the part before it as a date and time. It tries any format
 * DateTime.TryParse accepts under the current culture first, then a compact form without time
 * separators, and keeps the rest as Data.
 */
using System.Text.RegularExpressions;

namespace SoldeNia.Core.DataLog
{
    public class DataLog
    {
        public DataLog(DateTime timestamp, string data)
        {
            Timestamp = timestamp;
            Data = data;
        }

        public string Data { get; }
        public DateTime Timestamp { get; }

        public static bool TryParse(string line, out DataLog? record)
        {
            // Group 1 takes everything before the first comma and group 2 the rest, commas
            // included; a line with no comma does not match, so the method returns false with
            // record null.
            var match = Regex.Match(line, @"([^,]*),(?:(.*))?$");

            if (match.Success)
            {
                if (DateTime.TryParse(match.Groups[1].Value, out var timestamp))
                {
                    record = new(
                      timestamp,
                        match.Groups[2].Value
                    );
                }
                else //Check for 2025-01-17 052251.706
                {
                    var timestampMatch = Regex.Match(match.Groups[1].Value, @"(\d\d\d\d-\d\d-\d\d) (\d\d)(\d\d)(\d\d)\.(\d\d\d)");
                    if (timestampMatch.Success)
                    {
                        // Rebuilds the compact time with colons, so 052251.706 becomes
                        // 05:22:51.706, then parses that string.
                        if (DateTime.TryParse($"{timestampMatch.Groups[1].Value} {timestampMatch.Groups[2].Value}:{timestampMatch.Groups[3].Value}:{timestampMatch.Groups[4].Value}.{timestampMatch.Groups[5].Value}", out var timestamp2))
                        {
                            record = new(
                              timestamp2,
                                match.Groups[2].Value
                            );
                        }
                        else
                        {
                            record = null;
                            return false;
                        }
                    }
                    else
                    {
                        record = null;
                        return false;
                    }
                }
            }
            else
            {
                record = null;
            }
            return match.Success;
        }
        public override string ToString()
        {
            return $"{Timestamp},{Data}";
        }
    }
}
