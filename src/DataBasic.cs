/*
 * Holds application-wide static state: the signed-in user's id, period bounds, a selected period,
 * and three parallel category lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MySql.Data.MySqlClient;
using System.Windows.Forms;

namespace FinancialControl
{
    class DataBasic
    {
        public static int userId { get; set; }
        /// <summary>
        /// The three lists are parallel, so index i in each refers to the same category. AddingCost
        /// relies on indexes 0–7.
        /// </summary>
        public static List<string> categoryName = new List<string>();
        public static List<Color> categoryColor = new List<Color>();
        public static List<Image> categoryImage = new List<Image>();

        public static DateTime beginingDate { get; set; }
        public static DateTime endingDate { get; set; }

        public static int selectedPeriod { get; set; }

        /// <summary>
        /// The static constructor runs once, before DataBasic is first used. It adds eight names,
        /// eight colours and eight new empty 40×40 bitmaps.
        /// </summary>
        static DataBasic()
        {
            string[] names = { "Еда", "Жильё", "Проезд", "Здоровье", "Одежда", "Отдых", "Связь", "Прочее" };
            Color[] colors = { Color.Blue, Color.FromArgb(255, 128, 0), Color.FromArgb(255, 0, 0), Color.FromArgb(0, 255, 0),
                Color.FromArgb(0, 255, 255), Color.FromArgb(255, 0, 255), Color.FromArgb(255, 255, 0), Color.FromArgb(0, 0, 0) };
            for (int i = 0; i < 8; i++)
            {
                categoryName.Add(names[i]);
                categoryColor.Add(colors[i]);
                categoryImage.Add(new Bitmap(40, 40));
            }
        }
    }
}
