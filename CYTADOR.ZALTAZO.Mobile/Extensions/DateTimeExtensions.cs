namespace CYTADOR.ZALTAZO.Mobile.Extensions;

public static class DateTimeExtensions
{
    /// <summary>The same day at midnight.</summary>
    public static DateTime TrimHourMinSec(this DateTime dateTime) => dateTime.Date;
}
