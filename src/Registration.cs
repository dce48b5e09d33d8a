/*
 * Creates an account from a login and password once the login is found to be free. On success it
 * stores the login, a salted hash from DB.HashPassword and a new random 16-byte salt in Users,
 * then closes itself. Closing the window by any path shows the Autorization form again.
 */
using MySql.Data.MySqlClient;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace FinancialControl
{
    public class Registration : Form
    {
        private TextBox loginTextBox;
        private TextBox passwordTextBox;
        private Label loginLabel;
        private Label passwordLabel;
        private Button registrationButton;
        private IContainer components = null;

        public Registration()
        {
            InitializeComponent();
        }

        private void registrationButton_Click(object sender, EventArgs e)
        {
            string loginUser = loginTextBox.Text;
            string passwordUser = passwordTextBox.Text;

            // Only exactly empty fields are refused; a login or password made of spaces passes.
            if (loginUser == "" || passwordUser == "")
            {
                MessageBox.Show("Введите логин и пароль");
                return;
            }

            DB dB = new DB();

            MySqlCommand command = new MySqlCommand("SELECT COUNT(*) FROM `Users` WHERE `login` = @uL", dB.GetConnection());
            command.Parameters.Add("@uL", MySqlDbType.VarChar).Value = loginUser;

            // The duplicate check and the insert both use this one connection, opened here and
            // closed at the end of the handler.
            dB.openConnection();

            if (Convert.ToInt32(command.ExecuteScalar()) > 0)
                MessageBox.Show("Этот логин уже занят");
            else
            {
                // Each account gets its own salt from the cryptographic generator, so equal
                // passwords give different stored hashes.
                byte[] salt = new byte[16];
                using (RandomNumberGenerator random = RandomNumberGenerator.Create())
                    random.GetBytes(salt);

                command = new MySqlCommand("INSERT INTO `Users`(`login`, `password`, `salt`) VALUES(@uL, @uP, @s)", dB.GetConnection());
                command.Parameters.Add("@uL", MySqlDbType.VarChar).Value = loginUser;
                command.Parameters.Add("@uP", MySqlDbType.VarChar).Value = DB.HashPassword(passwordUser, salt);
                command.Parameters.Add("@s", MySqlDbType.VarBinary).Value = salt;
                command.ExecuteNonQuery();

                MessageBox.Show("Аккаунт создан");
                // Close raises FormClosed, which shows the login window before this handler goes
                // on.
                Close();
            }

            dB.closeConnection();
        }

        private void Registration_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Finds the form by its Name, so a form named Autorization must still be open.
            Application.OpenForms["Autorization"].Show();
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
            loginLabel = new Label();
            passwordLabel = new Label();
            registrationButton = new Button();
            SuspendLayout();

            loginLabel.Location = new Point(17, 109);
            loginLabel.Name = "loginLabel";
            loginLabel.Size = new Size(100, 22);
            loginLabel.Text = "Логин";

            loginTextBox.Location = new Point(123, 109);
            loginTextBox.Name = "loginTextBox";
            loginTextBox.Size = new Size(200, 22);
            loginTextBox.TabIndex = 0;

            passwordLabel.Location = new Point(17, 162);
            passwordLabel.Name = "passwordLabel";
            passwordLabel.Size = new Size(100, 22);
            passwordLabel.Text = "Пароль";

            passwordTextBox.Location = new Point(123, 162);
            passwordTextBox.Name = "passwordTextBox";
            passwordTextBox.Size = new Size(200, 22);
            passwordTextBox.TabIndex = 1;

            registrationButton.Location = new Point(123, 265);
            registrationButton.Name = "registrationButton";
            registrationButton.Size = new Size(200, 30);
            registrationButton.TabIndex = 2;
            registrationButton.Text = "Зарегистрироваться";
            registrationButton.UseVisualStyleBackColor = true;
            registrationButton.Click += new EventHandler(registrationButton_Click);

            AutoScaleDimensions = new SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(382, 353);
            Controls.Add(registrationButton);
            Controls.Add(passwordTextBox);
            Controls.Add(passwordLabel);
            Controls.Add(loginTextBox);
            Controls.Add(loginLabel);
            Name = "Registration";
            Text = "Регистрация";
            FormClosed += new FormClosedEventHandler(Registration_FormClosed);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
