/*
 * Gives each instance its own MySQL connection, with open and close helpers that act only in the
 * matching state. A static helper derives password hashes for sign-in.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using System.Windows.Forms;
using MySql.Data.MySqlClient;

namespace FinancialControl
{
    class DB
    {
        MySqlConnection connection = new MySqlConnection("server=localhost;port=3307;username=root;password=YOUR_DB_PASSWORD;database=costControl");

        public void openConnection()
        {
            // Open is called only from the Closed state, so calling this when the connection is
            // already open does nothing.
            if(connection.State == System.Data.ConnectionState.Closed)
            connection.Open();
        }

        public void closeConnection()
        {
            if (connection.State == System.Data.ConnectionState.Open)
                connection.Close();
        }

        public MySqlConnection GetConnection()
        {
            return connection;
        }

        // A password is kept only as its PBKDF2 hash with the user's own random salt.
        public static string HashPassword(string password, byte[] salt)
        {
            // Runs 600,000 iterations of PBKDF2 with SHA-256 and takes 32 bytes, which become a
            // 44-character Base64 string.
            using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(password, salt, 600000, HashAlgorithmName.SHA256))
                return Convert.ToBase64String(pbkdf2.GetBytes(32));
        }
    }
}
