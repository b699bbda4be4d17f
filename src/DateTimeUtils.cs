/*
 * Formats a timestamp as a short relative label, testing cases in order: under five minutes old (a
 * future time also lands here) gives "just now", then today, yesterday, a weekday within seven
 * days, else a full date, each with the time on a second line.
 */
using System;

public static class DateTimeUtils {
    public static string DateTimeToString(DateTime timestamp) {
        string date = "";
        TimeSpan diff = DateTime.Now - timestamp;
        if (diff.TotalMinutes < 5) {
            date = "just now";
        }
        else if (timestamp.Date == DateTime.Now.Date) {
            date = "today\n " + timestamp.ToString("h:mm tt");
        }
        else if (timestamp.Date == DateTime.Now.AddDays(-1).Date) {
            date = "yesterday\n " + timestamp.ToString("h:mm tt");
        }
        else if (diff.Days < 7) {
            date = timestamp.DayOfWeek.ToString().ToUpper() + "\n " + timestamp.ToString("h:mm tt");
        }
        else {
            date = timestamp.ToString("d MMM yyy").ToUpper() + "\n" + timestamp.ToString("h:mm tt");
        }
        return date;
    }
}
