/*
 * Reads an observed and a simulated file of daily values, one row per year with the year first. It
 * turns each into monthly means and prints the Nash-Sutcliffe efficiency and Willmott's d of
 * simulated against observed. It then writes the observed monthly means to the CSV file named by
 * the third argument.
 */
using System;
using System.Data;
using System.Linq;
namespace ID_Finder.Example
{
    class Program
    {
        // each row: the year, then its 365 daily values
        static double[][] dailyValues(DataTable table)
        {
            return table.Rows.Cast<DataRow>().Select(r => r.ItemArray.Skip(1).Select(Convert.ToDouble).ToArray()).ToArray();
        }
        static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("usage: mono example/bin/Debug/net48/ID_Finder.Example.exe OBSERVED SIMULATED MONTHLY.csv");
                return 1;
            }
            double[][] obs = dailyValues(functions.readText(args[0], " "));
            double[][] sim = dailyValues(functions.readText(args[1], " "));

            decimal[] obsMonthly = functions.day2month_Dt_jagged(obs, false);
            decimal[] simMonthly = functions.day2month_Dt_jagged(sim, false);
            Console.WriteLine("Nash-Sutcliffe efficiency: " + functions.nash_sutclif(obsMonthly, simMonthly));
            Console.WriteLine("Willmott's d: " + functions.d_coeef(obsMonthly, simMonthly));

            functions.exportToCSV(functions.array2dt(functions.day2month_jagged(obs, false)), args[2]);
            Console.WriteLine("monthly means written to " + args[2]);
            return 0;
        }
    }
}
