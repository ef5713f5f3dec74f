/*
 * Formats a count of seconds as zero-padded minutes and seconds: 125 gives "02:05" and negatives
 * give "00:00". Minutes are not capped, so 6000 gives "100:00".
 */
using UnityEngine;

public class SecondsToTime
{
    public static string Convert(int seconds)
    {
        int minutes = seconds / 60;
        seconds = seconds - minutes * 60;
        if (minutes < 0)
        {
            minutes = 0;
        }
        if (seconds < 0)
        {
            seconds = 0;
        }

        string strMinutes = "" + minutes;
        if (minutes < 10)
        {
            strMinutes = "0" + minutes;
        }

        string strSeconds = "" + seconds;
        if (seconds < 10)
        {
            strSeconds = "0" + seconds;
        }

        return strMinutes + ":" + strSeconds;
    }
}
