/*
 * Runs the login, registration, cost entry and summary windows end to end as a user would, through
 * the Ui helpers and a live MySQL database. Each test gets a fresh visible Autorization window
 * from the constructor, and Dispose disposes every open form afterwards so no window carries into
 * the next test. Parallel runs are disabled because the tests share Application.OpenForms and the
 * static DataBasic fields. GUID-based logins keep repeated runs from colliding with rows already
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FinancialControl.Tests
{
    public class WindowTests : IDisposable
    {
        Autorization autorization = new Autorization();

        public WindowTests()
        {
            autorization.Show();
        }

        public void Dispose()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                form.Dispose();
        }

        static string NewLogin()
        {
            return "test" + Guid.NewGuid().ToString("N");
        }

        List<string> LogIn(string login, string password)
        {
            Ui.Find<TextBox>(autorization, "loginTextBox").Text = login;
            Ui.Find<TextBox>(autorization, "passwordTextBox").Text = password;
            // Returns the texts of the message boxes the click produced.
            return Ui.Messages(() => Ui.Click(autorization, "autorizationButton"));
        }

        int NewUserLoggedIn()
        {
            string login = NewLogin();
            Register(login, "secret");
            // Login sets DataBasic.userId, which callers use to query their own rows.
            Assert.Equal(new[] { "Успешная авторизация" }, LogIn(login, "secret"));
            return DataBasic.userId;
        }

        List<string> Register(string login, string password)
        {
            Ui.Click(autorization, "registrationButton");
            Registration registration = Ui.Shown<Registration>();
            Ui.Find<TextBox>(registration, "loginTextBox").Text = login;
            Ui.Find<TextBox>(registration, "passwordTextBox").Text = password;
            return Ui.Messages(() => Ui.Click(registration, "registrationButton"));
        }

        static AddingCost OpenAddingCost()
        {
            Ui.Click(Ui.Shown<Main>(), "addingCostButton");
            return Ui.Shown<AddingCost>();
        }

        static void ChooseCategory(AddingCost addingCost, int category)
        {
            // Takes the Panel at the given position among the form's direct controls and its first
            // PictureBox, then calls the protected OnMouseClick by reflection to simulate choosing
            // that category.
            PictureBox tile = addingCost.Controls.OfType<Panel>().ElementAt(category).Controls.OfType<PictureBox>().First();
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(tile, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 20, 20, 0) });
        }

        static List<string> AddCost(AddingCost addingCost, string price, string description)
        {
            Ui.Find<TextBox>(addingCost, "priceField").Text = price;
            Ui.Find<TextBox>(addingCost, "descriptionField").Text = description;
            return Ui.Messages(() => Ui.Click(addingCost, "addingButton"));
        }

        [Fact]
        public void LogInOpensMainOnlyWithTheRightPassword()
        {
            string login = NewLogin();
            Register(login, "secret");

            // Only the letter case differs here, and login is refused with no Main window shown.
            Assert.Equal(new[] { "Неверный логин или пароль" }, LogIn(login, "Secret"));
            Assert.Null(Ui.Shown<Main>());

            Assert.Equal(new[] { "Успешная авторизация" }, LogIn(login, "secret"));
            Assert.Equal(Ui.Sql("SELECT `userId` FROM `Users` WHERE `login` = @0", login), DataBasic.userId);
            Assert.NotNull(Ui.Shown<Main>());
            Assert.False(autorization.Visible);
        }

        [Fact]
        public void RegistrationWritesOneUserWhoThenLogsIn()
        {
            string login = NewLogin();

            Assert.Equal(new[] { "Введите логин и пароль" }, Register(login, ""));
            // Closing the registration window shows the login window again through
            // Registration_FormClosed.
            Ui.Shown<Registration>().Close();
            Assert.True(autorization.Visible);
            Assert.Equal(new[] { "Аккаунт создан" }, Register(login, "secret"));
            Assert.Null(Ui.Shown<Registration>());
            Assert.True(autorization.Visible);
            Assert.Equal(new[] { "Этот логин уже занят" }, Register(login, "other"));
            Ui.Shown<Registration>().Close();
            // COUNT(*) comes back as a long, hence 1L; the duplicate attempt must not add a second
            // row.
            Assert.Equal(1L, Ui.Sql("SELECT COUNT(*) FROM `Users` WHERE `login` = @0", login));
            // The stored password is not the typed text.
            Assert.NotEqual("secret", Ui.Sql("SELECT `password` FROM `Users` WHERE `login` = @0", login));

            Assert.Equal(new[] { "Успешная авторизация" }, LogIn(login, "secret"));
        }

        [Fact]
        public void AddingCostWritesTheChosenCategoryAndOpensMain()
        {
            int userId = NewUserLoggedIn();
            AddingCost addingCost = OpenAddingCost();

            // Adding before any category is chosen is refused with a message.
            Assert.Equal(new[] { "Выберите категорию" }, AddCost(addingCost, "120", "такси"));
            ChooseCategory(addingCost, 2);
            Assert.Equal(new[] { "Введите цену" }, AddCost(addingCost, "", "такси"));
            // Setting Text directly skips the key filter, so the button itself must reject a
            // non-numeric price; the count below confirms nothing was written.
            Assert.Equal(new[] { "Введите цену" }, AddCost(addingCost, "12a", "такси"));
            Assert.Equal(0L, Ui.Sql("SELECT COUNT(*) FROM `costs` WHERE `userId` = @0", userId));

            var letter = new KeyPressEventArgs('a');
            var digit = new KeyPressEventArgs('7');
            var backspace = new KeyPressEventArgs('\b');
            // OnKeyPress is protected, so it is invoked by reflection; Handled true means the key
            // is dropped from priceField.
            MethodInfo keyPress = typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (var key in new[] { letter, digit, backspace })
                keyPress.Invoke(Ui.Find<TextBox>(addingCost, "priceField"), new object[] { key });
            Assert.True(letter.Handled);
            Assert.False(digit.Handled || backspace.Handled);

            // A successful add shows no message box and writes category name, price and
            // description as one row.
            Assert.Empty(AddCost(addingCost, "120", "такси"));
            Assert.Equal(DataBasic.categoryName[2] + "|120|такси", Ui.Sql(
                "SELECT CONCAT(`category`, '|', `price`, '|', `description`) FROM `costs` WHERE `userId` = @0", userId));
            Assert.False(addingCost.Visible);
            Assert.NotNull(Ui.Shown<Main>());
        }

        [Fact]
        public void MainSumsTheUsersCostsOverTheChosenPeriod()
        {
            // Set before login so Main opens on the day period.
            DataBasic.selectedPeriod = 0;
            int userId = NewUserLoggedIn();
            string food = DataBasic.categoryName[0];
            // A cost three days old falls outside the day but inside the week; VALUES has no
            // column list, so it depends on the column order of costs.
            Ui.Sql("INSERT INTO `costs` VALUES(@0, @1, 1000, @2, '')", userId, food, DateTime.Now.AddDays(-3));
            // A cost of user 0 in the same category, which must never reach this user's sums.
            Ui.Sql("INSERT INTO `costs` VALUES(0, @0, 1, @1, '')", food, DateTime.Now);

            // Category 0 gets 100 + 50 = 150 and category 1 gets 30, so today's total is 180.
            foreach (var cost in new[] { Tuple.Create(0, "100"), Tuple.Create(0, "50"), Tuple.Create(1, "30") })
            {
                AddingCost addingCost = OpenAddingCost();
                ChooseCategory(addingCost, cost.Item1);
                AddCost(addingCost, cost.Item2, "");
            }

            Main main = Ui.Shown<Main>();
            Assert.Equal(food + ": 150", Ui.Find<Label>(main, "categoryLabel0").Text);
            Assert.Equal(DataBasic.categoryName[1] + ": 30", Ui.Find<Label>(main, "categoryLabel1").Text);
            Assert.Equal("Итого: 180", Ui.Find<Label>(main, "totalLabel").Text);

            // Setting SelectedIndex runs the change handler; the week window adds the 1000 from
            // three days ago, giving 1150 and 1180, and stores the period back in DataBasic.
            Ui.Find<ComboBox>(main, "periodComboBox").SelectedIndex = 1;
            Assert.Equal(food + ": 1150", Ui.Find<Label>(main, "categoryLabel0").Text);
            Assert.Equal("Итого: 1180", Ui.Find<Label>(main, "totalLabel").Text);
            Assert.Equal(1, DataBasic.selectedPeriod);
        }
    }
}
