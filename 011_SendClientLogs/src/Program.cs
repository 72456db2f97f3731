/*
 * The program's start. Given a start day on the command line (yyMMdd, then an optional end day
 * and folder for the zip file), it runs the mail page's console form: the logs of those days are
 * collected and zipped without windows, and the days stand as the date page's selection, which
 * names the zip file. Otherwise it runs the wizard with its pages in their order.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.SystemCenter.Zeus.CustomUI.Wizards;

namespace SendClientLogs
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            if (args.Length > 0)
            {
                string endDate = args.Length > 1 ? args[1] : null;
                SendClientLogsDatePage.m_selectedDates = new SelectionRange(
                    DateTime.ParseExact(args[0], "yyMMdd", CultureInfo.InvariantCulture),
                    DateTime.ParseExact(string.IsNullOrEmpty(endDate) ? args[0] : endDate, "yyMMdd", CultureInfo.InvariantCulture));
                new SendClientLogsMailPage(true).FromConsoleZipAndMail(args[0], endDate, args.Length > 2 ? args[2] : null);
                return;
            }

            Application.EnableVisualStyles();
            Application.Run(new SetupWizard(new SendClientLogsDatePage(), new SendClientLogsMailPage(), new SendClientLogsFinishPage()));
        }
    }
}
