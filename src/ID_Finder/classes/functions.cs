/*
 * Static helpers for a data-handling program. They reshape arrays between flat, jagged and
 * rectangular forms, and move DataTables to and from tab or comma text, delimited files and a WPF
 * DataGrid. Several methods turn one row of daily values per year into monthly, seasonal or yearly
 * sums or means, using a 365-day calendar built from cumulative month starts. Two methods score a
 * predicted series against an observed one, and one reads a single grid cell's daily series out of
 * a binary file. Flattening is row-major throughout, element (i,j) sitting at i*width+j, and the
 * methods hold no shared state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;
namespace ID_Finder
{
    class functions
    {
        /// <summary>
        /// Fills the grid row-major, so output[i,j] takes input[i*width+j]; with height 2 and width
        /// 3, input[4] lands in output[1,1]. Input must hold at least height*width items or an
        /// IndexOutOfRangeException is thrown, and any extra items are ignored.
        /// </summary>
        public static T[,] Make2DArray<T>(T[] input, int height, int width)
        {
            T[,] output = new T[height, width];
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    output[i, j] = input[i * width + j];
                }
            }
            return output;
        }
        /// <summary>
        /// Same row-major mapping as Make2DArray, but every row is its own array of width elements,
        /// which is the shape the jagged flatteners further down expect.
        /// </summary>
        public static T[][] Make2DArrayJag<T>(T[] input, int height, int width)
        {
            T[][] output = new T[height][];

            for (int i = 0; i < height; i++)
            {
                output[i] = new T[width];
                for (int j = 0; j < width; j++)
                {
                    output[i][j] = input[i * width + j];
                }
            }
            return output;
        }
        /// <summary>
        /// Writes one tab-joined header line of column names, then one tab-joined line per row.
        /// FileMode.Create truncates an existing file, and any I/O exception propagates, so the
        /// method only ever returns true.
        /// </summary>
        public static bool exportToText(String file, DataTable table)
        {

            using (FileStream stream = new FileStream(file, FileMode.Create, FileAccess.Write))
            using (StreamWriter writer = new StreamWriter(stream))
            {
                //Headers
                var headers = table.Columns.OfType<DataColumn>().Select(x => x.ColumnName);
                writer.WriteLine(string.Join("\t", headers));

                //Values            
                int fieldCount = table.Columns.Count;

                // The buffer is shared across rows; each pass rewrites every slot, because the
                // inner loop covers all fieldCount columns.
                var valuesTab = new string[fieldCount];
                foreach (DataRow row in table.Rows)
                {
                    for (int i = 0; i < fieldCount; i++)
                    {
                        object value = row[i];
                        // The null test only catches a null reference; a DBNull cell is not null
                        // and goes through ToString like any other value.
                        valuesTab[i] = value != null ? value.ToString() : "NULL";
                    }

                    writer.WriteLine(string.Join("\t", valuesTab));
                }
            }

            return true;
        }
        /// <summary>
        /// Builds the whole text in memory and writes it in one call. Headers and values are joined
        /// with commas as their ToString() output, with no quoting or escaping.
        /// </summary>
        public static bool exportToCSV(DataTable dt, string filename)
        {
            StringBuilder sb = new StringBuilder();

            //headers    
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                sb.Append(dt.Columns[i].ColumnName + ',');
            }
            // Drops the comma added after the last header; with zero columns the builder is empty
            // and Remove(-1, 1) throws ArgumentOutOfRangeException.
            sb.Remove(sb.Length - 1, 1);
            sb.Append(Environment.NewLine);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    sb.Append(dt.Rows[i][j].ToString() + ",");
                }
                // Same trailing-comma removal for each data row before the line break.
                sb.Remove(sb.Length - 1, 1);
                sb.Append(Environment.NewLine);
            }
            File.WriteAllText(filename, sb.ToString());

            return true;
        }

        /// <summary>
        /// Copies only the column definition (name, type, expression, mapping and the listed
        /// settings) into a new DataColumn and adds it to table; no row values move. Adding throws
        /// if table already has a column of that name.
        /// </summary>
        public static void CopyTo(DataColumn column, DataTable table)
        {
            DataColumn cp = new DataColumn(column.ColumnName, column.DataType, column.Expression, column.ColumnMapping);

            cp.AllowDBNull = column.AllowDBNull;
            cp.AutoIncrement = column.AutoIncrement;
            cp.AutoIncrementSeed = column.AutoIncrementSeed;
            cp.AutoIncrementStep = column.AutoIncrementStep;
            cp.Caption = column.Caption;
            cp.DateTimeMode = column.DateTimeMode;
            cp.DefaultValue = column.DefaultValue;
            cp.MaxLength = column.MaxLength;
            cp.ReadOnly = column.ReadOnly;
            cp.Unique = column.Unique;

            table.Columns.Add(cp);
        }

        /// <summary>
        /// Loads a delimited text file into a table of auto-named string columns. The first line is
        /// stored as a data row like the rest, not used as headers. Empty tokens from consecutive
        /// delimiters are skipped, so "a  b" with a space delimiter gives two fields. An empty file
        /// makes lines[0] throw.
        /// </summary>
        public static DataTable readText(string fileName, string del)
        {
            DataTable rdTab = new DataTable();

            char[] d;
            // A single space or an empty delimiter means split on either space or tab; otherwise
            // every character of del is its own delimiter, so ",;" splits on both.
            if (del == " " | del == "")
            {
                d = new char[2] { ' ', '\t' };
            }
            else
            {
                d = del.ToCharArray();
            }

            // One column always exists, and the loop below adds one per further nonblank field of
            // the first line: "1 2 3" gives 1 + 2 = 3 columns.
            rdTab.Columns.Add(new DataColumn());


            string[] lines = File.ReadAllLines(fileName);

            string[] arr = lines[0].Split(d);

            arr = arr.Where(v => v != "").ToArray();
            for (int i = 1; i < arr.Length; i++)
                rdTab.Columns.Add(new DataColumn());

            // The column count is fixed by the first line. A later line with fewer nonblank fields
            // leaves the rest DBNull, and one with more throws when j passes the last column.
            foreach (string a in lines)
            {
                string[] r = a.Split(d);
                DataRow row = rdTab.NewRow();
                int j = 0;
                for (int i = 0; i < r.Length; i++)
                {
                    if (r[i] != "")
                    {
                        row[j] = r[i];
                        j++;
                    }
                }
                rdTab.Rows.Add(row);
            }
            return rdTab;
        }
        /// <summary>
        /// Replaces the caller's array with a rows×cols array that keeps the overlapping top-left
        /// block. Array.Copy treats a rectangular array as flat and row-major, so offset i*oldCols
        /// reads row i and i*cols writes row i. Going from 2×3 to 3×2 copies two values from each
        /// old row and leaves new row 2 at default.
        /// </summary>
        public static void ResizeArray<T>(ref T[,] original, int rows, int cols)
        {
            var newArray = new T[rows, cols];
            for (int i = 0; i < Math.Min(rows, original.GetLength(0)); i++)
                Array.Copy(original, i * original.GetLength(1), newArray, i * cols, Math.Min(cols, original.GetLength(1)));
            original = newArray;
        }
        /// <summary>
        /// Walks array1's shape and pairs each cell with the same position in array2, so every row
        /// of array2 must be at least as long. Kept pairs are returned as two flat arrays in the
        /// same order.
        /// </summary>
        public static Tuple<double[], double[]> ToOneDimensionalArray(double[][] array1, double[][] array2)
        {
            double[] one_obs = new double[0];
            double[] one_sim = new double[0];

            int inx1D = 0;
            for (int i = 0; i < array1.Length; i++)
            {
                for (int j = 0; j < array1[i].Length; j++)
                {

                    // The non-short-circuit | keeps a position when either value is above -99, so
                    // a kept pair may still hold a value at or below -99 on one side.
                    if (array1[i][j] > -99 | array2[i][j] > -99)
                    {
                        Array.Resize(ref one_obs, inx1D + 1);
                        one_obs[inx1D] = array1[i][j];

                        Array.Resize(ref one_sim, inx1D + 1);
                        one_sim[inx1D] = array2[i][j];

                        inx1D += 1;
                    }
                }
            }

            return Tuple.Create(one_obs, one_sim);
        }

        /// <summary>
        /// Each table row is one record: column 0 is rounded to a whole number into output column
        /// 0, and columns 1 onward are days 0..364. Output columns 1-12 get each month's sum or
        /// mean of the values above -99. More than 366 columns overflow arr_1d, while fewer leave
        /// trailing days at 0, and those zeros are counted.
        /// </summary>
        public static double[,] day2month_Dt_daily(DataTable arr, bool sum)
        {
            double[,] output = new double[arr.Rows.Count, 13];

            int[] daysPerMonth = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
            // Month m covers day indices startdayofmonth[m-1] up to but not including
            // startdayofmonth[m]; for example, February (m = 2) is days 31..58.
            int[] startdayofmonth = new int[13] { 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334, 365 };


            for (int j = 0; j < arr.Rows.Count; j++)
            {
                double[] arr_1d = new double[365];

                for (int i = 1; i < arr.Columns.Count; i++)
                {
                    arr_1d[i-1] = Convert.ToDouble(arr.Rows[j][i]);
                }
                for (int m = 0; m < 13; m++)
                {

                    if (m == 0)
                    {
                        output[j, 0] = Math.Round(Convert.ToDouble(arr.Rows[j][0]),0);
                    }
                    else
                    {
                        // The mean divides by the number of kept values, not the month length. If
                        // no day passes the filter, 0/0 gives NaN.
                        double[] monthly_list = arr_1d.Where((v, i) => startdayofmonth[m - 1] <= i & i < startdayofmonth[m] & v > -99).ToArray();
                        if (!sum)
                            output[j, m] = monthly_list.Sum() / monthly_list.Length;
                        else
                            output[j, m] = monthly_list.Sum();
                    }
                }
            }

            return output;
        }
        /// <summary>
        /// Daily values come stacked in column 1, 365 consecutive rows per block, with the block
        /// key read from column 0 of the block's first row. t uses integer division, so 800 rows
        /// give 2 blocks and the last 70 rows are never read. Monthly values follow the same filter
        /// and NaN case as day2month_Dt_daily.
        /// </summary>
        public static double[,] day2month_DT_dailyColumnly(DataTable arr, bool sum)
        {
            int t = arr.Rows.Count / 365;
            double[,] output = new double[t, 13];

            int[] daysPerMonth = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
            int[] startdayofmonth = new int[13] { 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334, 365 };

            for (int j = 0; j < t; j++)
            {
                double[] arr_1d = new double[365];

                for (int i = 0; i < 365; i++)
                {
                    arr_1d[i] = Convert.ToDouble(arr.Rows[j * 365 + i][1]);
                }
                for (int m = 0; m < 13; m++)
                {

                    if (m == 0)
                    {
                        output[j, 0] = Math.Round(Convert.ToDouble(arr.Rows[j*365][0]), 0);
                    }
                    else
                    {
                        double[] monthly_list = arr_1d.Where((v, i) => startdayofmonth[m - 1] <= i & i < startdayofmonth[m] & v > -99).ToArray();
                        if (!sum)
                            output[j, m] = monthly_list.Sum() / monthly_list.Length;
                        else
                            output[j, m] = monthly_list.Sum();
                    }
                }
            }

            return output;
        }

        /// <summary>
        /// Columns added with no type are string columns, so each value rounded to 3 decimals
        /// (banker's rounding by default) is stored as text. Columns get the default names Column1,
        /// Column2 and so on.
        /// </summary>
        public static DataTable array2dt(double[,] arr)
        {
            DataTable table = new DataTable();
            for (int i = 0; i < arr.GetLength(1); i++)
            {
                table.Columns.Add();
            }
            for (int j = 0; j < arr.GetLength(0); j++)
            {
                DataRow row = table.NewRow();
                for (int k = 0; k < arr.GetLength(1); k++)
                {
                    row[k] = Math.Round(arr[j, k], 3);
                }
                table.Rows.Add(row);
            }
            return table;

        }
        /// <summary>
        /// Builds a single-column table. Every element goes through Convert.ToDecimal, so T must be
        /// convertible, and a NaN or infinite double throws OverflowException.
        /// </summary>
        public static DataTable array2dt1Dim<T>(T[] arr)
        {
            DataTable table = new DataTable();
            table.Columns.Add();

            for (int j = 0; j < arr.Length; j++)
            {
                DataRow row = table.NewRow();
                row[0] = Math.Round(Convert.ToDecimal(arr[j]), 3);
                   
                table.Rows.Add(row);
            }
            return table;

        }
        /// <summary>
        /// Decimal form of the column-stacked conversion: 365 values per block, with any trailing
        /// partial block ignored. Every day counts, because there is no -99 filter, so a mean is
        /// always the sum over the full month length. Column 0 is never set and stays 0.
        /// </summary>
        public static decimal[,] day2month_arr_dailyColumnly(decimal[] arr, bool sum)
        {
            int t = arr.Length / 365;
            decimal[,] output = new decimal[t, 13];
       
            int[] daysPerMonth = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
            int[] startdayofmonth = new int[13] { 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334, 365 };

            for (int j = 0; j < t; j++)
            {
                decimal[] arr_1d = new decimal[365];

                for (int i = 0; i < 365; i++)
                {
                    arr_1d[i] = arr[j * 365 + i];
                }
                for (int m = 1; m < 13; m++)
                {
                    decimal[] monthly_list = arr_1d.Where((v, i) => startdayofmonth[m - 1] <= i & i < startdayofmonth[m]).ToArray();
                    if (!sum)
                        output[j, m] = monthly_list.Average();
                    else
                        output[j, m] = monthly_list.Sum();
                }
            }

            return output;
        }



        /// <summary>
        /// Each inner array is one year of days from index 0, and month m of year j goes to the
        /// flat slot j*12+m. Only values above -99 count, and a month with none gets 0. Short inner
        /// arrays just leave late months empty; indexes past 364 fall outside every month.
        /// </summary>
        public static decimal[] day2month_Dt_jagged(double[][] arr, bool sum)
        {
            decimal[] output = new decimal[arr.Length * 12];

            int[] daysPerMonth = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
            int[] startdayofmonth = new int[13] { 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334, 365 };

            for (int j = 0; j < arr.Length; j++)
            {
                double[] arr_1d = arr[j];
                for (int m = 0; m < 12; m++)
                {

                    double[] monthly_list = arr_1d.Where((v, i) => startdayofmonth[m] <= i & i < startdayofmonth[m + 1] & v > -99).ToArray();
                    if (monthly_list.Length > 0)
                    {
                        if (!sum)
                            output[j * 12 + m] = Convert.ToDecimal(monthly_list.Average());
                        else
                            output[j * 12 + m] = Convert.ToDecimal(monthly_list.Sum());
                    }
                    else
                        output[j * 12 + m] = 0;
                }

            }
            return output;


        }
        /// <summary>
        /// Sums or averages each whole inner array with no filter, into an n×1 result. An empty
        /// inner array makes Average throw InvalidOperationException.
        /// </summary>
        public static double[,] DayOrMon2Year_Dt_jagged(double[][] arr, bool sum)
        {
            double[,] output = new double[arr.Length, 1];


            for (int j = 0; j < arr.Length; j++)
            {

                if (!sum)
                    output[j, 0] = arr[j].Average();
                else
                    output[j, 0] = arr[j].Sum();
            }
            return output;
        }
        /// <summary>
        /// Same monthly filtering as day2month_Dt_jagged, but the result is rectangular. An empty
        /// month copies the same month from the previous row, and row 0 uses 0. If row 3's March
        /// has no kept values, output[3,2] takes output[2,2], which may itself have been carried
        /// from row 1.
        /// </summary>
        public static double[,] day2month_jagged(double[][] arr, bool sum)
        {
            double[,] output = new double[arr.Length, 12];

            int[] daysPerMonth = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
            int[] startdayofmonth = new int[13] { 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334, 365 };

            for (int j = 0; j < arr.Length; j++)
            {
                double[] arr_1d = arr[j];

                for (int m = 0; m < 12; m++)
                {

                    double[] monthly_list = arr_1d.Where((v, i) => startdayofmonth[m] <= i & i < startdayofmonth[m + 1] & v > -99).ToArray();
                    if (monthly_list.Length > 0)
                    {
                        if (!sum)
                            output[j, m] = monthly_list.Average();
                        else
                            output[j, m] = monthly_list.Sum();
                    }
                    else
                    {
                        if (j == 0)
                            output[j, m] = 0;
                        else
                            output[j, m] = output[j - 1, m];
                    }
                }
            }
            return output;


        }
        /// <summary>
        /// Decimal twin of day2month_Dt_jagged: same j*12+m layout, -99 filter and 0 for empty
        /// months, with no conversion to or from double.
        /// </summary>
        public static decimal[] day2month_Dt_jagged1(decimal[][] arr, bool sum)
        {
            decimal[] output = new decimal[arr.Length * 12];

            int[] daysPerMonth = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
            int[] startdayofmonth = new int[13] { 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334, 365 };

            for (int j = 0; j < arr.Length; j++)
            {
                decimal[] arr_1d = arr[j];
                for (int m = 0; m < 12; m++)
                {

                    decimal[] monthly_list = arr_1d.Where((v, i) => startdayofmonth[m] <= i & i < startdayofmonth[m + 1] & v > -99).ToArray();
                    if (monthly_list.Length > 0)
                    {
                        if (!sum)
                            output[j * 12 + m] = monthly_list.Average();
                        else
                            output[j * 12 + m] = monthly_list.Sum();
                    }
                    else
                        output[j * 12 + m] = 0;
                }

            }
            return output;


        }


        /// <summary>
        /// Makes one pass over days 0..364, adding each into the current month slot cnt. Reaching
        /// startdayofmonth[cnt+1] closes that month (dividing by its length when averaging) and
        /// opens the next with the current day's value. At i = 31, January is closed, cnt becomes 1
        /// and the slot starts at arr[j,31]. December is divided at i == 364. There is no -99
        /// filter, and arr needs at least 365 columns.
        /// </summary>
        public static decimal[] day2month_daily(double[,] arr, bool sum)
        {
            decimal[] output = new decimal[arr.GetLength(0) * 12];
            int[] daysPerMonth = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
            int[] startdayofmonth = new int[13] { 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334, 365 };


            for (int j = 0; j < arr.GetLength(0); j++)
            {
                int cnt = 0;
                for (int i = 0; i < 365; i++)
                {
                    if (i < startdayofmonth[cnt + 1])
                    {
                        // The output slots start at 0 from array creation, so a month's first day
                        // can be added without initialising the slot.
                        output[j * 12 + cnt] = output[j * 12 + cnt] + Convert.ToDecimal(arr[j, i]);
                    }
                    else
                    {
                        if (!sum)
                            output[j * 12 + cnt] = output[j * 12 + cnt] / daysPerMonth[cnt];
                        cnt = cnt + 1;
                        output[j * 12 + cnt] = Convert.ToDecimal(arr[j, i]);

                    }
                    if (i == 364 && !sum)
                    {
                        output[j * 12 + cnt] = output[j * 12 + cnt] / daysPerMonth[cnt];
                    }
                }
            }
            return output;
        }
        /// <summary>
        /// Same single-pass accumulation as day2month_daily, in double, written to an n×12 grid
        /// instead of a flat array.
        /// </summary>
        public static double[,] day2month_daily1(double[,] arr, bool sum)
        {
            double[,] output = new double[arr.GetLength(0), 12];
            int[] daysPerMonth = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
            int[] startdayofmonth = new int[13] { 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334, 365 };


            for (int j = 0; j < arr.GetLength(0); j++)
            {
                int cnt = 0;
                for (int i = 0; i < 365; i++)
                {
                    if (i < startdayofmonth[cnt + 1])
                    {
                        output[j, cnt] = output[j, cnt] + arr[j, i];
                    }
                    else
                    {
                        if (!sum)
                            output[j, cnt] = output[j, cnt] / daysPerMonth[cnt];
                        cnt = cnt + 1;
                        output[j, cnt] = arr[j, i];

                    }
                    if (i == 364 && !sum)
                    {
                        output[j, cnt] = output[j, cnt] / daysPerMonth[cnt];
                    }
                }
            }
            return output;
        }

        /// <summary>
        /// Uses only the first 365 columns of each row; a mean always divides by 365, and any later
        /// columns are ignored.
        /// </summary>
        public static double[,] day2Year(double[,] arr, bool sum)
        {
            double[,] output = new double[arr.GetLength(0), 1];

            for (int j = 0; j < arr.GetLength(0); j++)
            {
                for (int i = 0; i < 365; i++)
                {
                    output[j, 0] = output[j, 0] + arr[j, i];

                }
                if (!sum)
                    output[j, 0] = output[j, 0] / 365;
            }
            return output;
        }
        /// <summary>
        /// Same as day2Year over the first 12 columns, dividing by 12 for a mean.
        /// </summary>
        public static double[,] mon2Year(double[,] arr, bool sum)
        {
            double[,] output = new double[arr.GetLength(0), 1];

            for (int j = 0; j < arr.GetLength(0); j++)
            {
                for (int i = 0; i < 12; i++)
                {
                    output[j, 0] = output[j, 0] + arr[j, i];

                }
                if (!sum)
                    output[j, 0] = output[j, 0] / 12;
            }
            return output;
        }

        /// <summary>
        /// Returns 1 − Σ(o−p)² / Σ(o−ō)². With o = {1,2,3} and p = {1,2,4}, a = 1, ō = 2 and b = 2,
        /// giving 0.5. Zip stops at the shorter array, but b always spans all of o. Constant o
        /// makes b zero, so the double division gives −Infinity, or NaN when a is also zero. An
        /// empty o makes Average throw.
        /// </summary>
        public static double nash_sutclif(decimal[] o, decimal[] p)
        {
            decimal obar = o.Average();
            double a = o.Zip(p, (v, t) => Convert.ToDouble( (v - t)*(v-t) )).ToArray().Sum();
            double b = o.Sum(v=>Convert.ToDouble((v-obar)*(v-obar)));
            return 1 - (a / b);
        }
        /// <summary>
        /// Returns 1 − Σ(o−p)² / Σ(|p−ō|+|o−ō|)². With o = {1,2,3} and p = {1,2,4}, the denominator
        /// terms are 4, 0 and 9, so b = 13 and the result is 1 − 1/13 ≈ 0.923. Differences are
        /// taken in decimal and each term is converted to double before squaring.
        /// </summary>
        public static double d_coeef(decimal[] o, decimal[] p)
        {
            decimal obar = o.Average();
            double a = o.Zip(p, (v, t) => Convert.ToDouble((v - t) * (v - t))).ToArray().Sum();
            double b = o.Zip(p, (v,t)=> Math.Pow( Convert.ToDouble( Math.Abs(v - obar)+Math.Abs(t-obar)),2)).ToArray().Sum();
     
            return 1 - (a / b);
        }
        /// <summary>
        /// Builds a DataView whose cells each hold a Ref&lt;T&gt; built from a getter and a setter
        /// closure over one cell of array; columns are named Day1, Day2 and so on. Rows are added
        /// empty first, so view[i] exists before its cells are assigned.
        /// </summary>
        public static DataView GetBindable2DArray<T>(T[,] array)
        {
            DataTable table = new DataTable();
            for (Int32 i = 0; i < array.GetLength(1); i++)
            {
                table.Columns.Add("Day" + (i + 1).ToString(), typeof(Ref<T>));
            }
            for (Int32 i = 0; i < array.GetLength(0); i++)
            {
                DataRow newRow = table.NewRow();
                table.Rows.Add(newRow);
            }

            DataView view = new DataView(table);
            for (Int32 i = 0; i < array.GetLength(0); i++)
            {
                for (Int32 j = 0; j < array.GetLength(1); j++)
                {
                    // A for loop's variables are shared by every closure made in it. Without these
                    // per-iteration copies, each lambda would read the final i and j, which are
                    // past the array bounds.
                    Int32 row = i;
                    Int32 col = j;
                    view[i][j] = new Ref<T>(() => array[row, col], z => { array[row, col] = z; });
                }
            }
            return view;
        }

        /// <summary>
        /// Flattens row-major, converting each element with Convert.ToDecimal; 2×3 input puts [1,0]
        /// at index 3.
        /// </summary>
        public static decimal[] To1Dim<T>(T[,] input)
        {
            decimal[] output = new decimal[input.GetLength(0) * input.GetLength(1)];
            for (int i = 0; i < input.GetLength(0); i++)
            {
                for (int j = 0; j < input.GetLength(1); j++)
                {
                    output[i * input.GetLength(1) + j] = Convert.ToDecimal(input[i, j]);
                }
            }
            return output;
        }
        /// <summary>
        /// Takes input[0].Length as the width of every row, so longer rows are cut short, shorter
        /// rows throw, and an empty outer array throws at input[0].
        /// </summary>
        public static decimal[] To1DimJag<T>(T[][] input)
        {
            decimal[] output = new decimal[input.Length * input[0].Length];
            for (int i = 0; i < input.Length; i++)
            {
                for (int j = 0; j < input[0].Length; j++)
                {
                    output[i * input[0].Length + j] = Convert.ToDecimal(input[i][j]);
                }
            }
            return output;
        }
        /// <summary>
        /// Generic row-major flatten with no conversion, under the same first-row width rule as
        /// To1DimJag.
        /// </summary>
        public static T[] To1DimJa<T>(T[][] input)
        {
            T[] output = new T[input.Length * input[0].Length];
            for (int i = 0; i < input.Length; i++)
            {
                for (int j = 0; j < input[0].Length; j++)
                {
                    output[i * input[0].Length + j] = input[i][j];
                }
            }
            return output;
        }
        /// <summary>
        /// Double-only version of To1DimJa, with the same first-row width rule.
        /// </summary>
        public static double[] To1DimJagD(double[][] input)
        {
            double[] output = new double[input.Length * input[0].Length];
            for (int i = 0; i < input.Length; i++)
            {
                for (int j = 0; j < input[0].Length; j++)
                {
                    output[i * input[0].Length + j] = input[i][j];
                }
            }
            return output;
        }

        /// <summary>
        /// Copies into a rectangle sized by the first row's length; the same width rule applies.
        /// </summary>
        public static T[,] jagged2Multi<T>(T[][] input)
        {
            T[,] output = new T[input.Length, input[0].Length];
            for (int i = 0; i < input.Length; i++)
            {
                for (int j = 0; j < input[0].Length; j++)
                    output[i, j] = input[i][j];
            }

            return output;

        }
        /// <summary>
        /// Each output row is a new array, so later writes to the result do not touch input.
        /// </summary>
        public static T[][] multi2Jagged<T>(T[,] input)
        {
            T[][] output = new T[input.GetLength(0)][];
            for (int i = 0; i < input.GetLength(0); i++)
            {
                output[i] = new T[input.GetLength(1)];
                for (int j = 0; j < input.GetLength(1); j++)
                    output[i][j] = input[i, j];
            }

            return output;

        }
        /// <summary>
        /// Swaps indexes, output[j][i] = input[i][j], so 2×3 becomes 3×2; all rows are assumed to
        /// match input[0] in length.
        /// </summary>
        public static T[][] TransJagged<T>(T[][] input)
        {
            T[][] output = new T[input[0].Length][];
            for (int i = 0; i < input[0].Length; i++)
                output[i] = new T[input.Length];
            for (int i = 0; i < input.Length; i++)
            {
                for (int j = 0; j < input[0].Length; j++)
                    output[j][i] = input[i][j];
            }

            return output;

        }

        /// <summary>
        /// Goes through the clipboard: it selects every cell, copies with headers as CSV, reads the
        /// clipboard text back and splits it. This replaces whatever the clipboard held, and it
        /// needs the WPF UI thread. Headers are upper-cased, and every column is a string.
        /// </summary>
        public static DataTable DataGridtoDataTable(DataGrid dg)
        {

            dg.SelectAllCells();
            dg.ClipboardCopyMode = DataGridClipboardCopyMode.IncludeHeader;
            ApplicationCommands.Copy.Execute(null, dg);
            dg.UnselectAllCells();
            String result = (String)Clipboard.GetData(DataFormats.CommaSeparatedValue);
            String[] lines = result.Split(new String[] { "\r\n", "\n" }, StringSplitOptions.None);
            String[] headers = lines[0].Split(',');
            int noOfHeader = headers.GetLength(0);
            DataTable dt = new DataTable();

            for (int i = 0; i < noOfHeader; i++)
                dt.Columns.Add(headers[i].ToUpper(), typeof(string));
            // The last split piece is never loaded; when the copied text ends with a line break,
            // that piece is empty.
            for (int i = 1; i < lines.GetLength(0) - 1; i++)
            {
                // Fields are split on every comma with no quote handling; fields past noOfHeader
                // are dropped, and a line with fewer fields throws.
                string[] row = lines[i].Split(',');
                DataRow dr = dt.NewRow();
                for (int j = 0; j < noOfHeader; j++)
                {

                    dr[j] = row[j];
                }
                dt.Rows.Add(dr);

            }
            return dt;

        }
        /// <summary>
        /// Reads Int16 values in nested order lon 0..719, lat 0..359, day 0..419, keeping the 420
        /// values for 1-based cell (lonG, latG). Each kept value is scaled by 0.1, and -99 becomes
        /// NaN. lon 719 does no reads, so 719×360×420 values are consumed. Out-of-range lonG or
        /// latG returns all zeros.
        /// </summary>
        public static double[] readbinary_Lat_Lon(string name, int latG, int lonG)
        {
            double[] db = new double[420];


            BinaryReader br = new BinaryReader(new FileStream(name, FileMode.Open));
            try
            {
                for (int lon = 0; lon < 720; lon++)
                {
                    for (int lat = 0; lat < 360; lat++)
                    {
                        for (int day = 0; day < 420; day++)
                        {
                            if (lon != 719)
                            {
                                Int16 precip = br.ReadInt16();
                                if (lon == lonG - 1 & lat == latG - 1)
                                    if (precip != -99) db[day] = precip * 0.1;
                                    else db[day] = double.NaN;
                            }
                        }
                    }
                }

                br.Close();
            }
            catch (IOException e)
            {
                MessageBox.Show(e.Message + "\n Cannot read from file.");
            }

            return db;
        }
        /// <summary>
        /// Groups monthly columns in threes: 0–2, 3–5, 6–8 and 9–11. Sums them, or divides by 3 for
        /// a mean. Input needs at least 12 columns.
        /// </summary>
        public static double[,] SeasonallyFromMonthly(double[,] input, bool sum)
        {
            double[,] output = new double[input.GetLength(0), 4];

            for (int i = 0; i < input.GetLength(0); i++)
            {
                for (int j = 0; j < 4; j++)
                    if (sum)
                        output[i, j] = input[i, j * 3] + input[i, j * 3 + 1] + input[i, j * 3 + 2];
                    else
                        output[i, j] = (input[i, j * 3] + input[i, j * 3 + 1] + input[i, j * 3 + 2])/3;

            }

            return output;
        }

        /// <summary>
        /// Treats input as a flat monthly series and writes the trailing mean of mov values to
        /// output[i/12, i%12]. With mov = 3, i = 0..2 get -999 and i = 3 gets the mean of
        /// input[1..3]. A length not divisible by 12 makes the last months overflow the rows. mov =
        /// 0 makes Average throw on the empty list.
        /// </summary>
        public static double[,] movingFromColmnMonth(decimal[] input, int mov)
        {
            double[,] output = new double[input.Length / 12, 12];
            decimal[] list = new decimal[mov];
            for (int i = 0; i < input.Length; i++)
            {
                if (i >= mov)
                {
                    for (int j = i - mov + 1; j <= i; j++)
                    {
                        list[j - (i - mov + 1)] = input[j];
                    }
                    output[i / 12, i % 12] = Convert.ToDouble(list.Average());

                }
                else
                {
                    output[i / 12, i % 12] = -999;
                }

            }


            return output;
        }
    }

}
