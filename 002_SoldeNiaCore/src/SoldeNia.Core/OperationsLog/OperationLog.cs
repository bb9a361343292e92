/*
 * Parses and formats operation log lines of the form timestamp,service,description,data, where
 * only the timestamp must parse as a date and time.
 */
using System.Text.RegularExpressions;

namespace SoldeNia.Core.OperationsLog
{
    public class OperationRecord
    {
        public OperationRecord(DateTime timestamp, string service, string description, string data)
        {
            Timestamp = timestamp;
            Service = service;
            Description = description;
            Data = data;
        }

        public string Service { get; set; }
        public string Data { get; }
        public string Description { get; set; }
        public DateTime Timestamp { get; }

        public static bool TryParse(string line, out OperationRecord? record)
        {
            // Each middle field is taken only if a comma follows it, and group 4 takes the rest.
            // So "T,svc,desc,a,b" gives service svc, description desc and data a,b, while "T,x"
            // leaves service and description empty with data x. A line with no comma does not
            // match.
            var match = Regex.Match(line, "([^,]*),(?:([^,]*),)?(?:([^,]*),)?(?:(.*))?");

            if (match.Success)
            {
                // Unlike DataLog there is no fallback for the compact time form, so a timestamp
                // that does not parse returns false.
                if (DateTime.TryParse(match.Groups[1].Value, out var timestamp))
                {
                    record = new(
                      timestamp,
                      match.Groups[2].Value,
                      match.Groups[3].Value,
                      match.Groups[4].Value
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
            }
            return match.Success;
        }
        public override string ToString()
        {
            return $"{Timestamp},{Service},{Description},{Data}";
        }
    }
}
