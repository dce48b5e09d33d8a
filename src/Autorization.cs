/*
 * Signs a user in. It reads the stored salt for the entered login and hashes the typed password
 * with that salt through DB.HashPassword. It then looks for a Users row that matches both the
 * login and the hash. On a match, it saves the user id in DataBasic.userId, hides itself and shows
 * Main. The registration button hides it and shows Registration instead.
 */
using MySql.Data.MySqlClient;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace FinancialControl
{
    public class Autorization : Form
    {
        private TextBox loginTextBox;
        private TextBox passwordTextBox;
        private PictureBox loginPictureBox;
        private PictureBox passwordPictureBox;
        private Button autorizationButton;
        private Button registrationButton;
        private IContainer components = null;

        public Autorization()
        {
            InitializeComponent();    
        }

        private void autorizationButton_Click(object sender, EventArgs e)
        {
            string loginUser = loginTextBox.Text;
            string passwordUser = passwordTextBox.Text;

            DB dB = new DB();

            // The salt has to be fetched first, because the hash compared below depends on it.
            MySqlCommand saltCommand = new MySqlCommand("SELECT `salt` FROM `Users` WHERE `login` = @uL", dB.GetConnection());
            saltCommand.Parameters.Add("@uL", MySqlDbType.VarChar).Value = loginUser;
            dB.openConnection();
            // For an unknown login, ExecuteScalar returns null. The ?? fallback supplies a 16-byte
            // array instead, so hashing still runs and the second query decides the result.
            passwordUser = DB.HashPassword(passwordUser, saltCommand.ExecuteScalar() as byte[] ?? new byte[16]);
            dB.closeConnection();

            DataTable table = new DataTable();

            MySqlDataAdapter adapter = new MySqlDataAdapter();
            // This query is never opened explicitly; the adapter's Fill opens the closed
            // connection itself and closes it again afterwards.
            MySqlCommand command = new MySqlCommand("SELECT * FROM `Users` WHERE `login` = @uL AND `password` = @uP", dB.GetConnection());

            command.Parameters.Add("@uL", MySqlDbType.VarChar).Value = loginUser;
            command.Parameters.Add("@uP", MySqlDbType.VarChar).Value = passwordUser;

            adapter.SelectCommand = command;
            adapter.Fill(table);

            // Only exactly one matching row counts as success; zero rows or several rows both show
            // the error message.
            if (table.Rows.Count == 1)
            {
                MessageBox.Show("Успешная авторизация");

                // AddingCost reads this static id when it inserts a cost.
                DataBasic.userId = Convert.ToInt32(table.Rows[0]["userId"]);
                Form main = new Main();
                // The form is hidden, not closed, so it stays alive behind Main.
                this.Hide();
                main.Show();
            }
            else
            {
                MessageBox.Show("Неверный логин или пароль");
            }
        }

        private void registrationButton_Click(object sender, EventArgs e)
        {
            Form registration = new Registration();
            this.Hide();
            registration.Show();
        }

        private void Autorization_Load(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            loginTextBox = new TextBox();
            passwordTextBox = new TextBox();
            loginPictureBox = new PictureBox();
            passwordPictureBox = new PictureBox();
            autorizationButton = new Button();
            registrationButton = new Button();
            ((ISupportInitialize)loginPictureBox).BeginInit();
            ((ISupportInitialize)passwordPictureBox).BeginInit();
            SuspendLayout();

            loginTextBox.Location = new Point(123, 109);
            loginTextBox.Name = "loginTextBox";
            loginTextBox.Size = new Size(100, 22);
            loginTextBox.TabIndex = 0;

            passwordTextBox.Location = new Point(123, 162);
            passwordTextBox.Name = "passwordTextBox";
            passwordTextBox.Size = new Size(100, 22);
            passwordTextBox.TabIndex = 1;

            loginPictureBox.Location = new Point(17, 81);
            loginPictureBox.Name = "loginPictureBox";
            loginPictureBox.Size = new Size(100, 50);
            loginPictureBox.TabIndex = 2;
            loginPictureBox.TabStop = false;

            passwordPictureBox.Location = new Point(12, 162);
            passwordPictureBox.Name = "passwordPictureBox";
            passwordPictureBox.Size = new Size(100, 50);
            passwordPictureBox.TabIndex = 3;
            passwordPictureBox.TabStop = false;

            autorizationButton.Location = new Point(178, 265);
            autorizationButton.Name = "autorizationButton";
            autorizationButton.Size = new Size(75, 23);
            autorizationButton.TabIndex = 4;
            autorizationButton.Text = "autorizationButton";
            autorizationButton.UseVisualStyleBackColor = true;
            autorizationButton.Click += new EventHandler(autorizationButton_Click);

            registrationButton.Location = new Point(178, 310);
            registrationButton.Name = "registrationButton";
            registrationButton.Size = new Size(75, 23);
            registrationButton.TabIndex = 5;
            registrationButton.Text = "registrationButton";
            registrationButton.UseVisualStyleBackColor = true;
            registrationButton.Click += new EventHandler(registrationButton_Click);

            AutoScaleDimensions = new SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(382, 353);
            Controls.Add(registrationButton);
            Controls.Add(autorizationButton);
            Controls.Add(passwordPictureBox);
            Controls.Add(loginPictureBox);
            Controls.Add(passwordTextBox);
            Controls.Add(loginTextBox);
            Name = "Autorization";
            Text = "Авторизация";
            Load += new EventHandler(Autorization_Load);
            ((ISupportInitialize)loginPictureBox).EndInit();
            ((ISupportInitialize)passwordPictureBox).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
