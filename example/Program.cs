/*
 * Exercises CipherHandler end to end and prints the results to the console: a database
 * configuration is written to a file in the temp folder and read back, a string is encrypted and
 * decrypted, and a password is encoded with a salt and then checked against the stored value.
 */
using IXVEVO.Displays.Crypto.Model;
using System;
using System.IO;

namespace IXVEVO.Displays.Crypto.Example
{
    class Program
    {
        static void Main()
        {
            CipherHandler cipherHandler = new CipherHandler();
            // The file name is fixed, so each run overwrites the same temp file.
            string filePath = Path.Combine(Path.GetTempPath(), Constants.ConfigurationFileName);

            cipherHandler.WriteInstallerConfigurationToFile("localhost", 5432, "admin", "secret", "displays", filePath);
            DatabaseConfig databaseConfig = cipherHandler.ReadConfigurationFromFile(filePath).DatabaseConfig;

            Console.WriteLine("Configuration read back from " + filePath + ":");
            Console.WriteLine("  Server address: " + databaseConfig.ServerAddress);
            Console.WriteLine("  Port number: " + databaseConfig.PortNumber);
            Console.WriteLine("  User id: " + databaseConfig.UserId);
            Console.WriteLine("  Password: " + databaseConfig.Password);
            Console.WriteLine("  Database name: " + databaseConfig.DatabaseName);

            string encryptedData = cipherHandler.encryptData("Hello, displays");
            Console.WriteLine("Encrypted: " + encryptedData);
            Console.WriteLine("Decrypted: " + cipherHandler.DecryptData(encryptedData));

            string encodedPassword = cipherHandler.EncodePasswordWithSalt("secret");
            // The salt is taken from the encoded value itself, so only that string needs storing;
            // a password is checked by re-encoding it with this salt and comparing strings.
            byte[] salt = cipherHandler.GetSaltFromPassword(encodedPassword);
            Console.WriteLine("Encoded password: " + encodedPassword);
            Console.WriteLine("Right password matches: " + (cipherHandler.EncodePasswordWithSalt("secret", salt) == encodedPassword));
            Console.WriteLine("Wrong password matches: " + (cipherHandler.EncodePasswordWithSalt("wrong", salt) == encodedPassword));
        }
    }
}
