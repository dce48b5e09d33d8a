/*
 * Records one expense for the signed-in user. When the form loads, it builds a 4×2 grid of
 * category tiles from the shared category lists in DataBasic. Clicking a tile stores its index in
 * selectedCategory and highlights that tile. The add button checks the category and the price,
 * inserts a row into the costs table through DB, then closes this form and shows Main.
 */
using MySql.Data.MySqlClient;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FinancialControl
{
    public class AddingCost : Form
    {
        /// <summary>
        /// Holds -1 while no tile is chosen; otherwise it holds 0–7, which indexes both panel and
        /// the DataBasic category lists.
        /// </summary>
        int selectedCategory;
        private Button addingButton;
        private TextBox descriptionField;
        private TextBox priceField;
        /// <summary>
        /// These are the tiles, one per category, filled in by AddingCost_Load. The click handler
        /// reaches them through selectedCategory to switch the highlight.
        /// </summary>
        Panel[] panel = new Panel[8];
        private IContainer components = null;

        public AddingCost()
        {
            InitializeComponent();
        }

        private void AddingCost_Load(object sender, EventArgs e)
        {
            PictureBox[] pictureBoxes = new PictureBox[8];
            Label[] labels = new Label[8];
            for (int i = 0; i < 8; i++)
            {
                panel[i] = new Panel();
                panel[i].Size = new Size(80, 100);
                // i % 4 picks the column and i / 4 picks the row. For example, i = 5 gives column
                // 1 and row 1, so the tile sits at (280, 200).
                panel[i].Location = new Point(200 + 80 * (i % 4), 100 + 100 * (i / 4));
                panel[i].BackColor = SystemColors.Control;
                panel[i].BorderStyle = BorderStyle.FixedSingle;
                panel[i].Visible = true;
                Controls.Add(panel[i]);

                pictureBoxes[i] = new PictureBox();
                pictureBoxes[i].Size = new Size(40, 40);
                pictureBoxes[i].Location = new Point(20, 20);
                pictureBoxes[i].Visible = true;
                pictureBoxes[i].Image = DataBasic.categoryImage[i];
                pictureBoxes[i].SizeMode = PictureBoxSizeMode.StretchImage;
                // The category index is kept here; the click handler tells tiles apart by
                // comparing Tag.ToString() with "0" through "7".
                pictureBoxes[i].Tag = i;
                pictureBoxes[i].MouseClick += new MouseEventHandler(PictureBoxes_Click);

                labels[i] = new Label();
                labels[i].Size = new Size(60, 15);
                labels[i].Location = new Point(10, 65);
                labels[i].BackColor = Color.Gray;
                labels[i].Text = DataBasic.categoryName[i];

                panel[i].Controls.Add(pictureBoxes[i]);
                panel[i].Controls.Add(labels[i]);
                // Starting at -1 tells the first click that there is no earlier tile to reset.
                selectedCategory = -1;
            }
        }

        private void PictureBoxes_Click(object sender, EventArgs e)
        {
            // The previous tile is reset before the new one is coloured, so at most one tile is
            // highlighted at a time.
            if(selectedCategory > -1)
            {
                panel[selectedCategory].BackColor = SystemColors.Control;
            }
            
            // Each branch colours the clicked tile with the entry in DataBasic.categoryColor that
            // has the same index.
            if(((PictureBox)sender).Tag.ToString() == "0")
            {
                panel[0].BackColor = Color.Blue;
                selectedCategory = 0;
            }
            else if (((PictureBox)sender).Tag.ToString() == "1")
            {
                panel[1].BackColor = Color.FromArgb(255, 128, 0);
                selectedCategory = 1;
            }
            else if (((PictureBox)sender).Tag.ToString() == "2")
            {
                panel[2].BackColor = Color.FromArgb(255, 0, 0);
                selectedCategory = 2;
            }
            else if (((PictureBox)sender).Tag.ToString() == "3")
            {
                panel[3].BackColor = Color.FromArgb(0, 255, 0);
                selectedCategory = 3;
            }
            else if (((PictureBox)sender).Tag.ToString() == "4")
            {
                panel[4].BackColor = Color.FromArgb(0, 255, 255);
                selectedCategory = 4;
            }
            else if (((PictureBox)sender).Tag.ToString() == "5")
            {
                panel[5].BackColor = Color.FromArgb(255, 0, 255);
                selectedCategory = 5;
            }
            else if (((PictureBox)sender).Tag.ToString() == "6")
            {
                panel[6].BackColor = Color.FromArgb(255, 255, 0);
                selectedCategory = 6;
            }
            else if (((PictureBox)sender).Tag.ToString() == "7")
            {
                panel[7].BackColor = Color.FromArgb(0, 0, 0);
                selectedCategory = 7;
            }
        }

        private void priceField_KeyPress(object sender, KeyPressEventArgs e)
        {
            char currentSymbol = e.KeyChar;
            // Setting Handled drops the keystroke, so only digits and backspace can be typed. A
            // typed price therefore has no decimal separator.
            if (!Char.IsDigit(currentSymbol) && currentSymbol != '\b')
            {
                e.Handled = true;
            }
        }

        private void addingButton_Click(object sender, EventArgs e)
        {
            // The category is checked before the price. An empty price box fails TryParse and
            // shows the price message.
            if (selectedCategory == -1)
                MessageBox.Show("Выберите категорию");

            else if (!float.TryParse(priceField.Text, out float price))
                MessageBox.Show("Введите цену");
            else
            {
                DB dB = new DB();

                // Parameters carry every user-entered value, so none of it is spliced into the SQL
                // text.
                MySqlCommand command = new MySqlCommand("INSERT INTO `costs`(userId, category, price, time, description) VALUES(@uI, @c, @p, @t, @d) ", dB.GetConnection());
                
                command.Parameters.Add("@uI", MySqlDbType.Int32).Value = DataBasic.userId;
                // The category is stored by its name, not by its index.
                command.Parameters.Add("@c", MySqlDbType.VarChar).Value = DataBasic.categoryName[selectedCategory];
                command.Parameters.Add("@p", MySqlDbType.Float).Value = price;
                command.Parameters.Add("@t", MySqlDbType.DateTime).Value = DateTime.Now;
                command.Parameters.Add("@d", MySqlDbType.VarChar).Value = descriptionField.Text;

                // The connection stays open only for this single insert.
                dB.openConnection();

                command.ExecuteNonQuery();

                dB.closeConnection();
                // Main is created before this form closes and is shown right after.
                Form main = new Main();
                Close();
                main.Show();
            }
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
        /// Creates the three fixed controls and wires the click, key-press and Load handlers. The
        /// category tiles are not created here; AddingCost_Load adds them later.
        /// </summary>
        private void InitializeComponent()
        {
            addingButton = new Button();
            descriptionField = new TextBox();
            priceField = new TextBox();
            SuspendLayout();

            addingButton.Location = new Point(281, 440);
            addingButton.Name = "addingButton";
            addingButton.Size = new Size(254, 44);
            addingButton.TabIndex = 0;
            addingButton.Text = "Добавить";
            addingButton.UseVisualStyleBackColor = true;
            addingButton.Click += new EventHandler(addingButton_Click);

            descriptionField.Location = new Point(281, 323);
            descriptionField.Multiline = true;
            descriptionField.Name = "descriptionField";
            descriptionField.Size = new Size(254, 72);
            descriptionField.TabIndex = 1;

            priceField.Location = new Point(281, 72);
            priceField.Name = "priceField";
            priceField.Size = new Size(254, 22);
            priceField.TabIndex = 2;
            priceField.KeyPress += new KeyPressEventHandler(priceField_KeyPress);

            AutoScaleDimensions = new SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(982, 527);
            Controls.Add(priceField);
            Controls.Add(descriptionField);
            Controls.Add(addingButton);
            Name = "AddingCost";
            Text = "AddingCost";
            Load += new EventHandler(AddingCost_Load);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
