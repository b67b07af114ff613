// Stand-in for the CronExpressionDescriptor package, which is not served here: describes a Quartz
// cron expression (seconds, minutes, hours, day of month, month, day of week, optional year) in
// English. Only the members that Jaltelix calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CronExpressionDescriptor
{
    /// <summary>
    /// The published Options class has more settings, such as Verbose and DayOfWeekStartIndexZero;
    /// this stub keeps only Use24HourTimeFormat.
    /// </summary>
    public class Options
    {
        public bool Use24HourTimeFormat { get; set; }
    }

    public static class ExpressionDescriptor
    {
        private static readonly string[] Months = CultureInfo.InvariantCulture.DateTimeFormat.MonthNames;
        private static readonly string[] Days = CultureInfo.InvariantCulture.DateTimeFormat.DayNames;
        private static readonly string[] Ordinals = { "first", "second", "third", "fourth", "fifth" };

        public static string GetDescription(string expression, Options options)
        {
            var fields = expression.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            // The published package also accepts five-field expressions that have no seconds
            // field; this stub throws FormatException for them.
            if (fields.Length < 6 || fields.Length > 7)
            {
                throw new FormatException($"A cron expression needs 6 or 7 fields: '{expression}'");
            }

            var parts = new List<string>();
            if (IsNumber(fields[0]) && IsNumber(fields[1]) && IsNumber(fields[2]))
            {
                parts.Add("At " + FormatTime(int.Parse(fields[2]), int.Parse(fields[1]), int.Parse(fields[0]), options));
            }
            else
            {
                // "*" on minutes or hours is only worth saying when the finer field is one value.
                parts.Add(DescribeField(fields[0], "second", v => v, every: true));
                parts.Add(DescribeField(fields[1], "minute", v => v, every: IsNumber(fields[0])));
                parts.Add(DescribeField(fields[2], "hour", v => options.Use24HourTimeFormat ? v : FormatTime(int.Parse(v), 0, 0, options), every: IsNumber(fields[1])));
            }

            parts.Add(DescribeDayOfMonth(fields[3]));
            parts.Add(DescribeField(fields[4], "month", v => Months[ParseName(v, Months) - 1], "only in"));
            parts.Add(DescribeDayOfWeek(fields[5]));
            if (fields.Length == 7)
            {
                parts.Add(DescribeField(fields[6], "year", v => v, "only in"));
            }

            var text = string.Join(", ", parts.Where(x => x.Length > 0));
            return char.ToUpperInvariant(text[0]) + text.Substring(1);
        }

        private static bool IsNumber(string field)
        {
            return field.All(char.IsDigit);
        }

        private static string FormatTime(int hour, int minute, int second, Options options)
        {
            var time = new DateTime(2000, 1, 1, hour, minute, second);
            var format = (options.Use24HourTimeFormat ? "HH:mm" : "h:mm") + (second > 0 ? ":ss" : "") + (options.Use24HourTimeFormat ? "" : " tt");
            return time.ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Month and day names are taken by their first three letters, or as numbers (day 1 is
        /// Sunday, as in Quartz).
        /// </summary>
        private static int ParseName(string value, string[] names)
        {
            if (int.TryParse(value, out var number))
            {
                return number;
            }

            var index = Array.FindIndex(names, x => x.Length >= 3 && x.Substring(0, 3).Equals(value, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
            {
                throw new FormatException($"Unknown name in cron expression: '{value}'");
            }

            return index + 1;
        }

        private static string DescribeDayOfMonth(string field)
        {
            if (field == "L")
            {
                return "on the last day of the month";
            }

            if (field == "LW")
            {
                return "on the last weekday of the month";
            }

            if (field.StartsWith("L-", StringComparison.Ordinal))
            {
                return $"{field.Substring(2)} days before the last day of the month";
            }

            if (field.EndsWith("W", StringComparison.Ordinal))
            {
                return $"on the weekday nearest day {field.TrimEnd('W')} of the month";
            }

            return DescribeField(field, "day", v => v, "on", " of the month");
        }

        /// <summary>
        /// "nL" is the last such day of the month and "n#k" the k-th; names such as "FRIL" too.
        /// </summary>
        private static string DescribeDayOfWeek(string field)
        {
            var nth = field.Split('#');
            if (nth.Length == 2)
            {
                return $"on the {Ordinals[int.Parse(nth[1]) - 1]} {DayName(nth[0])} of the month";
            }

            if (field.Length > 1 && field.EndsWith("L", StringComparison.OrdinalIgnoreCase))
            {
                return $"on the last {DayName(field.Substring(0, field.Length - 1))} of the month";
            }

            return DescribeField(field, "day", DayName, "only on");
        }

        /// <summary>
        /// "L" alone is Saturday, as in Quartz.
        /// </summary>
        private static string DayName(string value)
        {
            // With its default options, the published package reads day-of-week number 0 as
            // Sunday; this stub, like Quartz, reads 1 as Sunday and 7 as Saturday.
            return Days[((value.Equals("L", StringComparison.OrdinalIgnoreCase) ? 7 : ParseName(value, Days)) - 1) % 7];
        }

        private static string DescribeField(string field, string unit, Func<string, string> name, string prefix = "at", string suffix = "", bool every = false)
        {
            if (field == "*" || field == "?")
            {
                return every ? "every " + unit : "";
            }

            var items = field.Split(',').Select(item =>
            {
                var step = item.Split('/');
                var range = step[0].Split('-');
                var span = range.Length == 2 ? $"{unit}s {name(range[0])} through {name(range[1])}" : null;
                if (step.Length == 2)
                {
                    var from = span != null ? ", " + span : step[0] == "*" || step[0] == "0" ? "" : $" starting at {unit} {name(step[0])}";
                    return $"every {step[1]} {unit}s{from}";
                }

                return span ?? name(item);
            }).ToList();

            if (items.Count == 1 && items[0].StartsWith("every ", StringComparison.Ordinal))
            {
                return items[0];
            }

            var label = items.Count > 1 ? unit + "s " : unit + " ";
            return items.Count == 1 && items[0].StartsWith(unit + "s ", StringComparison.Ordinal)
                ? $"{prefix} {items[0]}{suffix}"
                : $"{prefix} {(unit == "month" || unit == "day" && prefix == "only on" ? "" : label)}{string.Join(", ", items)}{suffix}";
        }
    }
}
