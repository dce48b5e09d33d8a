using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace FinancialControl.Tests
{
    // Drives the windows as a user would: fields by name, clicks, message boxes, and the database.
    static class Ui
    {
        public static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        public static void Click(Form form, string button)
        {
            Find<Button>(form, button).PerformClick();
        }

        // The newest visible window of a type, as the user sees it.
        public static T Shown<T>() where T : Form
        {
            return Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible);
        }

        // Runs act while a timer closes every message box that it shows; returns their texts.
        public static List<string> Messages(Action act)
        {
            var texts = new List<string>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    box.Close();
                }
            };
            timer.Start();
            try { act(); }
            finally { timer.Stop(); }
            return texts;
        }

        public static object Sql(string sql, params object[] values)
        {
            DB dB = new DB();
            MySqlCommand command = new MySqlCommand(sql, dB.GetConnection());
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("@" + i, values[i]);
            dB.openConnection();
            try { return command.ExecuteScalar(); }
            finally { dB.closeConnection(); }
        }
    }
}
