/*
 * Starts the message loop with the Autorization window as the first form.
 */
using System;
using System.Windows.Forms;

namespace FinancialControl
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new Autorization());
        }
    }
}
