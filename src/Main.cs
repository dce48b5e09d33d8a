/*
 * Shows one user's spending per category for a chosen period and opens the cost entry window.
 * Picking a period stores it in the shared DataBasic state, sets a start and end time, and sums
 * the user's costs per category into labels along with a grand total. Loading the form reapplies
 * the stored period, which runs the same handler, so the labels are filled when the window
 * appears. Closing this window exits the whole application.
 */
using MySql.Data.MySqlClient;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace FinancialControl
{
    public class Main : Form
    {
        private ComboBox periodComboBox;
        private Button addingCostButton;
        private Label totalLabel;
        /// <summary>
        /// One label per category, created in InitializeComponent; index i pairs with
        /// DataBasic.categoryName[i] and categoryColor[i], so both must hold at least 8 entries.
        /// </summary>
        Label[] categoryLabels = new Label[8];
        private IContainer components = null;

        public Main()
        {
            InitializeComponent();
        }

        private void Main_Load(object sender, EventArgs e)
        {
            // The combo box starts at index -1, so this assignment fires
            // periodComboBox_SelectedIndexChanged and loads the totals.
            periodComboBox.SelectedIndex = DataBasic.selectedPeriod;
        }

        private void periodComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataBasic.selectedPeriod = periodComboBox.SelectedIndex;
            DataBasic.endingDate = DateTime.Now;
            // Day starts at today's midnight, while week, month and year count back from now; at
            // 18:00 with index 1, the window runs from 18:00 seven days earlier up to now. Any
            // index above 2 falls to a year.
            if (DataBasic.selectedPeriod == 0)
                DataBasic.beginingDate = DateTime.Today;
            else if (DataBasic.selectedPeriod == 1)
                DataBasic.beginingDate = DataBasic.endingDate.AddDays(-7);
            else if (DataBasic.selectedPeriod == 2)
                DataBasic.beginingDate = DataBasic.endingDate.AddMonths(-1);
            else
                DataBasic.beginingDate = DataBasic.endingDate.AddYears(-1);

            DB dB = new DB();

            DataTable table = new DataTable();

            MySqlDataAdapter adapter = new MySqlDataAdapter();
            MySqlCommand command = new MySqlCommand("SELECT `category`, SUM(`price`) AS `sum` FROM `costs` WHERE `userId` = @uI AND `time` BETWEEN @b AND @e GROUP BY `category`", dB.GetConnection());

            command.Parameters.Add("@uI", MySqlDbType.Int32).Value = DataBasic.userId;
            command.Parameters.Add("@b", MySqlDbType.DateTime).Value = DataBasic.beginingDate;
            command.Parameters.Add("@e", MySqlDbType.DateTime).Value = DataBasic.endingDate;

            adapter.SelectCommand = command;
            // Fill opens the closed connection itself and closes it again afterwards.
            adapter.Fill(table);

            double total = 0;
            for (int i = 0; i < 8; i++)
            {
                double sum = 0;
                foreach (DataRow row in table.Rows)
                {
                    // A category with no rows keeps 0, and rows whose category is not among the 8
                    // names never reach the total.
                    if (row["category"].ToString() == DataBasic.categoryName[i])
                        sum = Convert.ToDouble(row["sum"]);
                }
                categoryLabels[i].Text = DataBasic.categoryName[i] + ": " + sum;
                total += sum;
            }
            totalLabel.Text = "Итого: " + total;
        }

        private void addingCostButton_Click(object sender, EventArgs e)
        {
            Form addingCost = new AddingCost();
            // Main is only hidden, so FormClosed and Application.Exit are not triggered here.
            this.Hide();
            addingCost.Show();
        }

        private void Main_FormClosed(object sender, FormClosedEventArgs e)
        {
            Application.Exit();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each category label's text colour follows its background brightness, R·299 + G·587 +
        /// B·114 against 128000: pure red gives 76245, so white text; yellow gives 225930, so black
        /// text.
        /// </summary>
        private void InitializeComponent()
        {
            periodComboBox = new ComboBox();
            addingCostButton = new Button();
            totalLabel = new Label();
            SuspendLayout();

            periodComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            periodComboBox.Items.AddRange(new object[] { "День", "Неделя", "Месяц", "Год" });
            periodComboBox.Location = new Point(20, 20);
            periodComboBox.Name = "periodComboBox";
            periodComboBox.Size = new Size(250, 24);
            periodComboBox.TabIndex = 0;
            periodComboBox.SelectedIndexChanged += new EventHandler(periodComboBox_SelectedIndexChanged);

            for (int i = 0; i < 8; i++)
            {
                Color color = DataBasic.categoryColor[i];
                categoryLabels[i] = new Label();
                categoryLabels[i].Name = "categoryLabel" + i;
                categoryLabels[i].Size = new Size(250, 25);
                categoryLabels[i].Location = new Point(20, 60 + 30 * i);
                categoryLabels[i].BackColor = color;
                categoryLabels[i].ForeColor = color.R * 299 + color.G * 587 + color.B * 114 < 128000 ? Color.White : Color.Black;
                Controls.Add(categoryLabels[i]);
            }

            totalLabel.Location = new Point(20, 305);
            totalLabel.Name = "totalLabel";
            totalLabel.Size = new Size(250, 25);
            totalLabel.TabIndex = 1;

            addingCostButton.Location = new Point(20, 340);
            addingCostButton.Name = "addingCostButton";
            addingCostButton.Size = new Size(250, 44);
            addingCostButton.TabIndex = 2;
            addingCostButton.Text = "Добавить расход";
            addingCostButton.UseVisualStyleBackColor = true;
            addingCostButton.Click += new EventHandler(addingCostButton_Click);

            AutoScaleDimensions = new SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(290, 400);
            Controls.Add(addingCostButton);
            Controls.Add(totalLabel);
            Controls.Add(periodComboBox);
            Name = "Main";
            Text = "Расходы";
            Load += new EventHandler(Main_Load);
            FormClosed += new FormClosedEventHandler(Main_FormClosed);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
