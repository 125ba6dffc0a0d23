using System;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The week rules that the weekly boss and the daily rewards rest on.</summary>
public class ExtensionMethodsTests
{
    [Theory]
    [InlineData(2026, 1, 1, 1)]   // a Thursday: 1 January always opens week 1
    [InlineData(2026, 1, 4, 1)]   // the Sunday after is still week 1
    [InlineData(2026, 1, 5, 2)]   // weeks begin on Monday
    public void WeekOfYearStartsOnFirstJanuaryAndTurnsOnMonday(int y, int m, int d, int week)
    {
        Assert.Equal(week, new DateTime(y, m, d).GetWeekOfYear());
    }

    [Theory]
    [InlineData(2026, 12, 14, 0)] // Monday
    [InlineData(2026, 12, 20, 6)] // Sunday is the last day
    public void DayOfWeekCountsFromMonday(int y, int m, int d, int day)
    {
        Assert.Equal(day, new DateTime(y, m, d).MyDayofWeek());
    }
}
