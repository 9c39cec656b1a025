/*
 * Computes the next run of a periodic report as midnight on the first day of the next year,
 * quarter or month after today's local date.
 */
using System;

static class ScheduleCalculator
{
    public static DateTime? CalculateNextRunTime(ReportPeriod interval)
    {
        DateTime d = DateTime.Now.Date;
        int y = d.Year;
        int m = d.Month;

        switch ( interval )
        {
            case ReportPeriod.Yearly:
                return new DateTime( y+1 , 1 , 1 );
            case ReportPeriod.Quarterly:
                // Months 10 to 12 roll into January of next year, 7 to 9 give October, 4 to 6 give
                // July and 1 to 3 give April; for example, month 5 gives the 1st of July.
                if ( m >= 10 )
                {
                    ++y;
                    m = 1;
                }
                else if ( m >= 7 )
                {
                    m = 10;
                }
                else if ( m >= 4 )
                {
                    m = 7;
                }
                else
                {
                    m = 4;
                }
                return new DateTime( y,m,1 );
            case ReportPeriod.Monthly:
                ++m;
                // December becomes 13 here, which wraps to January of the following year.
                if( m == 13 )
                {
                    ++y;
                    m = 1;
                }
                return new DateTime( y,m,1 );
            default:
                // Any other period has no computed run time and yields null.
                return null;
        }
    }
}
