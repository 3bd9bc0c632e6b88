/*
 * Tests the functions helpers: reshaping and flattening arrays, pairing observed with simulated
 * grids, reading and writing delimited text, and copying column definitions. Further tests cover
 * aggregating daily data to monthly, seasonal and yearly values, moving averages, the two fit
 * scores, array-to-table conversion and cell binding. Synthetic data comes from a 365-day year in
 * which every day holds its month's number, so a monthly mean equals the month number and a
 * monthly sum equals that number times the month's length. Days set to -99 or -150 are expected to
 * be left out of aggregates.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;
namespace ID_Finder.Tests
{
    public class FunctionsTests
    {
        /// <summary>
        /// Entry m is the day index where month m starts in a non-leap year, and the final 365
        /// closes December; March starts at 59 = 31 + 28.
        /// </summary>
        static readonly int[] startdayofmonth = { 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334, 365 };

        // 365 days, each day holding its month's number (1 to 12)
        static double[] Year()
        {
            double[] days = new double[365];
            for (int m = 0; m < 12; m++)
                for (int i = startdayofmonth[m]; i < startdayofmonth[m + 1]; i++)
                    days[i] = m + 1;
            return days;
        }

        [Fact]
        public void ReshapesAndFlattensArrays()
        {
            int[] flat = { 1, 2, 3, 4, 5, 6 };
            // Filling is row by row: 2 rows by 3 columns gives {1,2,3} then {4,5,6}.
            int[,] multi = functions.Make2DArray(flat, 2, 3);
            int[][] jag = functions.Make2DArrayJag(flat, 2, 3);
            Assert.Equal(new int[,] { { 1, 2, 3 }, { 4, 5, 6 } }, multi);
            Assert.Equal(new[] { 4, 5, 6 }, jag[1]);
            Assert.Equal(multi, functions.jagged2Multi(jag));
            Assert.Equal(jag, functions.multi2Jagged(multi));
            // Transposing turns the 2 by 3 jagged array into 3 rows of 2.
            Assert.Equal(new[] { new[] { 1, 4 }, new[] { 2, 5 }, new[] { 3, 6 } }, functions.TransJagged(jag));
            decimal[] dec = { 1, 2, 3, 4, 5, 6 };
            // To1Dim and To1DimJag widen to decimal, while To1DimJa keeps int.
            Assert.Equal(dec, functions.To1Dim(multi));
            Assert.Equal(dec, functions.To1DimJag(jag));
            Assert.Equal(flat, functions.To1DimJa(jag));
            // Reshaping to 3 by 2 and flattening again restores the original order, which confirms
            // row-major order both ways.
            Assert.Equal(new double[] { 1, 2, 3, 4, 5, 6 }, functions.To1DimJagD(functions.Make2DArrayJag(new double[] { 1, 2, 3, 4, 5, 6 }, 3, 2)));

            // Growing pads the new row with zeros, and shrinking drops the trailing row and
            // column; kept cells stay at their row and column.
            functions.ResizeArray(ref multi, 3, 3);
            Assert.Equal(new int[,] { { 1, 2, 3 }, { 4, 5, 6 }, { 0, 0, 0 } }, multi);
            functions.ResizeArray(ref multi, 2, 2);
            Assert.Equal(new int[,] { { 1, 2 }, { 4, 5 } }, multi);
        }

        [Fact]
        public void PairsGridsDroppingCellsMissingInBoth()
        {
            double[][] obs = { new double[] { 1, -99 }, new double[] { -99, 4 } };
            double[][] sim = { new double[] { 2, -99 }, new double[] { 3, -120 } };
            // Only cell [0,1], -99 in both grids, is dropped; [1,0] and [1,1] are missing on one
            // side only and keep their partners, in row order.
            Tuple<double[], double[]> pairs = functions.ToOneDimensionalArray(obs, sim);
            Assert.Equal(new double[] { 1, -99, 4 }, pairs.Item1);
            Assert.Equal(new double[] { 2, 3, -120 }, pairs.Item2);
        }

        static DataTable Table()
        {
            DataTable table = new DataTable();
            table.Columns.Add("A");
            table.Columns.Add("B");
            table.Rows.Add("1", "2");
            table.Rows.Add("3", "4");
            return table;
        }

        [Fact]
        public void ExportsTabSeparatedText()
        {
            string file = Path.GetTempFileName();
            Assert.True(functions.exportToText(file, Table()));
            // Header names come first, then one tab-separated line per row.
            Assert.Equal(new[] { "A\tB", "1\t2", "3\t4" }, File.ReadAllLines(file));
            File.Delete(file);
        }

        [Fact]
        public void ExportsCsvWithAsManyFieldsInEachRowAsInTheHeader()
        {
            string file = Path.GetTempFileName();
            Assert.True(functions.exportToCSV(Table(), file));
            Assert.Equal(new[] { "A,B", "1,2", "3,4" }, File.ReadAllLines(file));
            File.Delete(file);
        }

        [Fact]
        public void ReadsDelimitedText()
        {
            string file = Path.GetTempFileName();
            // The first line uses single spaces and a tab, and the second uses doubled spaces and
            // doubled tabs.
            File.WriteAllText(file, "1999 1.5\t2\n2000  3\t\t4\n");
            DataTable table = functions.readText(file, "");
            // With an empty separator, runs of spaces and tabs split fields, giving 3 columns; the
            // first line is data, not a header.
            Assert.Equal(3, table.Columns.Count);
            Assert.Equal(new object[] { "2000", "3", "4" }, table.Rows[1].ItemArray);

            File.WriteAllText(file, "a;b\n1;;2\n");
            table = functions.readText(file, ";");
            Assert.Equal(new object[] { "a", "b" }, table.Rows[0].ItemArray);
            // The empty field between ";;" is dropped, so "1;;2" yields two cells.
            Assert.Equal(new object[] { "1", "2" }, table.Rows[1].ItemArray);
            File.Delete(file);
        }

        [Fact]
        public void CopiesColumnDefinition()
        {
            // Every property set here differs from a new column's default, so each assertion shows
            // that CopyTo carried that property across.
            DataColumn column = new DataColumn("Q", typeof(double)) { AllowDBNull = false, DefaultValue = 7.0, Caption = "flow" };
            DataTable table = new DataTable();
            functions.CopyTo(column, table);
            DataColumn cp = table.Columns["Q"];
            Assert.Equal(typeof(double), cp.DataType);
            Assert.False(cp.AllowDBNull);
            Assert.Equal(7.0, cp.DefaultValue);
            Assert.Equal("flow", cp.Caption);
        }

        [Fact]
        public void AggregatesDailyToMonthly()
        {
            double[] year = Year();
            double[,] daily = functions.Make2DArray(year, 1, 365);
            double[] means = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };
            // Sum for month i is its number times its length; February gives 2 × 28 = 56.
            double[] sums = means.Select((m, i) => m * (startdayofmonth[i + 1] - startdayofmonth[i])).ToArray();

            Assert.Equal(means.Select(Convert.ToDecimal), functions.day2month_daily(daily, false));
            Assert.Equal(sums.Select(Convert.ToDecimal), functions.day2month_daily(daily, true));
            // day2month_daily returns a flat decimal list, while day2month_daily1 returns a 1 by
            // 12 double grid.
            Assert.Equal(functions.Make2DArray(means, 1, 12), functions.day2month_daily1(daily, false));
            Assert.Equal(functions.Make2DArray(sums, 1, 12), functions.day2month_daily1(daily, true));
            decimal[] days = year.Select(Convert.ToDecimal).ToArray();
            decimal[,] columnly = functions.day2month_arr_dailyColumnly(days, true);
            // Months sit in columns 1 to 12 of row 0, so column 0 is skipped.
            Assert.Equal(sums.Select(Convert.ToDecimal), Enumerable.Range(1, 12).Select(m => columnly[0, m]));
            columnly = functions.day2month_arr_dailyColumnly(days, false);
            Assert.Equal(means.Select(Convert.ToDecimal), Enumerable.Range(1, 12).Select(m => columnly[0, m]));
        }

        [Fact]
        public void LeavesMissingDaysOutOfMonthlyValues()
        {
            double[] year = Year();
            // January loses its first day and February its first day. January's sum drops to 31 −
            // 1 = 30, February's to 27 × 2 = 54, and the means stay 1 and 2.
            year[0] = -99;
            year[31] = -150;
            double[][] jag = { year };

            double[,] means = functions.day2month_jagged(jag, false);
            double[,] sums = functions.day2month_jagged(jag, true);
            Assert.Equal(new double[] { 1, 2 }, new[] { means[0, 0], means[0, 1] });
            Assert.Equal(new double[] { 30, 54 }, new[] { sums[0, 0], sums[0, 1] });
            Assert.Equal(new decimal[] { 30, 54 }, functions.day2month_Dt_jagged(jag, true).Take(2));
            decimal[] yearDec = year.Select(Convert.ToDecimal).ToArray();
            Assert.Equal(new decimal[] { 1, 2 }, functions.day2month_Dt_jagged1(new[] { yearDec }, false).Take(2));

            // a month without a valid day is 0 in its own year only, in the first year too
            double[] noJanuary = Year().Select((v, i) => i < 31 ? -99 : v).ToArray();
            decimal[] noJanuaryDec = noJanuary.Select(Convert.ToDecimal).ToArray();
            Assert.Equal(new decimal[] { 0, 2 }, functions.day2month_Dt_jagged(new[] { noJanuary }, false).Take(2));
            Assert.Equal(new decimal[] { 0, 2 }, functions.day2month_Dt_jagged1(new[] { noJanuaryDec }, false).Take(2));
            // Two years are returned back to back, 12 values each; i % 12 == 0 picks each January,
            // 1 for the full year and 0 for the second.
            Assert.Equal(new decimal[] { 1, 0 }, functions.day2month_Dt_jagged(new[] { year, noJanuary }, false).Where((v, i) => i % 12 == 0));
            Assert.Equal(new decimal[] { 1, 0 }, functions.day2month_Dt_jagged1(new[] { yearDec, noJanuaryDec }, false).Where((v, i) => i % 12 == 0));

            DataTable byYear = new DataTable();
            // 366 columns: the year, then 365 days; in the output, column 0 repeats the year and
            // months follow.
            for (int i = 0; i <= 365; i++)
                byYear.Columns.Add();
            byYear.Rows.Add(new object[] { 2000 }.Concat(year.Cast<object>()).ToArray());
            byYear.Rows.Add(new object[] { 2001 }.Concat(year.Cast<object>()).ToArray());
            double[,] fromYears = functions.day2month_Dt_daily(byYear, true);
            Assert.Equal(new double[] { 2000, 30, 54 }, new[] { fromYears[0, 0], fromYears[0, 1], fromYears[0, 2] });
            Assert.Equal(new double[] { 2001, 30, 54 }, new[] { fromYears[1, 0], fromYears[1, 1], fromYears[1, 2] });

            // One row per day holding year and value; the result puts the year in column 0 of that
            // year's row.
            DataTable byDay = new DataTable();
            byDay.Columns.Add();
            byDay.Columns.Add();
            foreach (double v in year)
                byDay.Rows.Add(2000, v);
            double[,] fromDays = functions.day2month_DT_dailyColumnly(byDay, false);
            Assert.Equal(new double[] { 2000, 1, 2 }, new[] { fromDays[0, 0], fromDays[0, 1], fromDays[0, 2] });
        }

        [Fact]
        public void AggregatesToYearly()
        {
            double[][] jag = { new double[] { 1, 2, 3 }, new double[] { 4, 6, 8 } };
            // Each row is reduced over all its entries: {1,2,3} gives mean 2 and sum 6, and
            // {4,6,8} gives 6 and 18.
            Assert.Equal(new double[,] { { 2 }, { 6 } }, functions.DayOrMon2Year_Dt_jagged(jag, false));
            Assert.Equal(new double[,] { { 6 }, { 18 } }, functions.DayOrMon2Year_Dt_jagged(jag, true));
            double[,] daily = functions.Make2DArray(Enumerable.Repeat(2.0, 365).ToArray(), 1, 365);
            Assert.Equal(new double[,] { { 2 } }, functions.day2Year(daily, false));
            // A whole year of 2.0 sums to 2 × 365 = 730.
            Assert.Equal(new double[,] { { 730 } }, functions.day2Year(daily, true));
            double[,] monthly = functions.Make2DArray(Enumerable.Range(1, 12).Select(Convert.ToDouble).ToArray(), 1, 12);
            // Months 1 to 12 have mean 6.5 and sum 78.
            Assert.Equal(new double[,] { { 6.5 } }, functions.mon2Year(monthly, false));
            Assert.Equal(new double[,] { { 78 } }, functions.mon2Year(monthly, true));
        }

        [Fact]
        public void AggregatesMonthlyToSeasonal()
        {
            double[,] monthly = functions.Make2DArray(Enumerable.Range(1, 12).Select(Convert.ToDouble).ToArray(), 1, 12);
            // Seasons are consecutive month triples from January: 1+2+3 = 6, 4+5+6 = 15, and so
            // on; the means are 2, 5, 8 and 11.
            Assert.Equal(new double[,] { { 6, 15, 24, 33 } }, functions.SeasonallyFromMonthly(monthly, true));
            Assert.Equal(new double[,] { { 2, 5, 8, 11 } }, functions.SeasonallyFromMonthly(monthly, false));
        }

        [Fact]
        public void MovingAverageIsMissingUntilTheWindowIsFull()
        {
            decimal[] monthly = Enumerable.Range(1, 24).Select(Convert.ToDecimal).ToArray();
            // 24 values form two rows of 12; each output is the mean of the window of 3 ending at
            // that month.
            double[,] moving = functions.movingFromColmnMonth(monthly, 3);
            Assert.Equal(new double[] { -999, -999 }, new[] { moving[0, 0], moving[0, 1] });
            // Months 2–4 average 3, months 10–12 average 11, and [1,0] spans November, December
            // and the next January: (11+12+13)/3 = 12.
            Assert.Equal(new double[] { 3, 11, 12, 23 }, new[] { moving[0, 3], moving[0, 11], moving[1, 0], moving[1, 11] });
        }

        [Fact]
        public void ScoresSimulatedAgainstObserved()
        {
            decimal[] o = { 1, 2, 3 };
            // Identical series score 1 on both measures.
            Assert.Equal(1, functions.nash_sutclif(o, o));
            Assert.Equal(1, functions.d_coeef(o, o));
            decimal[] p = { 1, 2, 4 };
            // Mean 2 gives squared errors 0,0,1 over deviations 1,0,1, so NSE = 1 − 1/2. For d,
            // |P−2|+|O−2| is 2,0,3, whose squares total 13.
            Assert.Equal(0.5, functions.nash_sutclif(o, p), 12);
            Assert.Equal(1 - 1 / 13.0, functions.d_coeef(o, p), 12);
        }

        [Fact]
        public void TurnsArraysIntoRoundedTables()
        {
            DataTable table = functions.array2dt(new double[,] { { 1.23456, 2 }, { 3, 4.5 } });
            Assert.Equal(2, table.Columns.Count);
            // Cells are rounded to three decimals: 1.23456 becomes 1.235.
            Assert.Equal(1.235, Convert.ToDouble(table.Rows[0][0]));
            Assert.Equal(4.5, Convert.ToDouble(table.Rows[1][1]));
            // A one-dimensional array becomes one column with a row per element.
            table = functions.array2dt1Dim(new[] { 1.23456, 7 });
            Assert.Equal(new[] { 1.235, 7 }, table.Rows.Cast<DataRow>().Select(r => Convert.ToDouble(r[0])));
        }

        [Fact]
        public void BindsCellsOfTwoDimensionalArray()
        {
            int[,] array = { { 1, 2 }, { 3, 4 } };
            DataView view = functions.GetBindable2DArray(array);
            // Column index 1 is named Day2.
            Assert.Equal("Day2", view.Table.Columns[1].ColumnName);
            // view[1][0] is row 1, column 0, so it wraps array[1,0]; writing through the Ref
            // changes the source array.
            Ref<int> cell = (Ref<int>)view[1][0];
            Assert.Equal(3, cell.Value);
            cell.Value = 9;
            Assert.Equal(9, array[1, 0]);
        }
    }
}
