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
        public static List<string> categoryName = new List<string>();
        public static List<Color> categoryColor = new List<Color>();
        public static List<Image> categoryImage = new List<Image>();

        public static DateTime beginingDate { get; set; }
        public static DateTime endingDate { get; set; }

        public static int selectedPeriod { get; set; }
    }
}
