/*
 * Unit tests for CipherHandler, one round trip per test: text encryption and decryption, salted
 * password encoding and salt extraction, and writing a configuration file and reading it back.
 */
using IXVEVO.Displays.Crypto.Model;
using System;
using System.IO;
using Xunit;

namespace IXVEVO.Displays.Crypto.Tests
{
    public class CipherHandlerTests
    {
        /// <summary>
        /// xUnit builds a new test class instance for every test, so tests share no handler state.
        /// </summary>
        readonly CipherHandler cipherHandler = new CipherHandler();

        [Fact]
        public void EncryptedDataDecryptsToTheSameText()
        {
            string encryptedData = cipherHandler.encryptData("Grüße, data");

            Assert.NotEqual("Grüße, data", encryptedData);
            // FromBase64String throws on malformed input, so this line asserts that the ciphertext
            // is valid Base64.
            Convert.FromBase64String(encryptedData);
            Assert.Equal("Grüße, data", cipherHandler.DecryptData(encryptedData));
        }

        [Fact]
        public void EmptyTextEncryptsAndDecryptsToEmptyText()
        {
            // Empty input is expected to map to empty output in both directions rather than to a
            // ciphertext or an exception.
            Assert.Equal(string.Empty, cipherHandler.encryptData(string.Empty));
            Assert.Equal(string.Empty, cipherHandler.DecryptData(string.Empty));
        }

        [Fact]
        public void PasswordMatchesOnlyWithItsSalt()
        {
            string encodedPassword = cipherHandler.EncodePasswordWithSalt("secret");
            byte[] salt = cipherHandler.GetSaltFromPassword(encodedPassword);

            Assert.Equal(encodedPassword, cipherHandler.EncodePasswordWithSalt("secret", salt));
            Assert.NotEqual(encodedPassword, cipherHandler.EncodePasswordWithSalt("wrong", salt));
            // A second encoding of the same password without a salt must differ, so a stored value
            // can be verified only with the salt taken from it.
            Assert.NotEqual(encodedPassword, cipherHandler.EncodePasswordWithSalt("secret"));
        }

        [Fact]
        public void ValueNoLongerThanSaltHasNoSalt()
        {
            // The eight bytes decode from a Base64 string, and the test expects null rather than a
            // salt for a value that short.
            Assert.Null(cipherHandler.GetSaltFromPassword(Convert.ToBase64String(new byte[8])));
        }

        [Fact]
        public void ConfigurationFileReadsBackAllFields()
        {
            // A Guid prefix gives each run its own temp file, so concurrent or leftover runs
            // cannot read each other's data.
            string filePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + Constants.ConfigurationFileName);
            SerializerModel serializerModel = new SerializerModel
            {
                DatabaseConfig = new DatabaseConfig
                {
                    ServerAddress = "localhost",
                    PortNumber = 5432,
                    UserId = "admin",
                    Password = "p@ss-word",
                    DatabaseName = "displays"
                }
            };

            cipherHandler.WriteConfigurationToFile(serializerModel, filePath);
            DatabaseConfig databaseConfig = cipherHandler.ReadConfigurationFromFile(filePath).DatabaseConfig;

            // The raw file text must not contain the plain password, though reading it back must
            // return it.
            Assert.DoesNotContain("p@ss-word", File.ReadAllText(filePath));
            // The file is removed before the field asserts, so a failing field check does not
            // leave it in the temp folder.
            File.Delete(filePath);
            Assert.Equal("localhost", databaseConfig.ServerAddress);
            Assert.Equal(5432, databaseConfig.PortNumber);
            Assert.Equal("admin", databaseConfig.UserId);
            Assert.Equal("p@ss-word", databaseConfig.Password);
            Assert.Equal("displays", databaseConfig.DatabaseName);
        }

        [Fact]
        public void InstallerConfigurationFileReadsBack()
        {
            string filePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + Constants.ConfigurationFileName);

            cipherHandler.WriteInstallerConfigurationToFile("db.local", 3306, "installer", "secret", "screens", filePath);
            DatabaseConfig databaseConfig = cipherHandler.ReadConfigurationFromFile(filePath).DatabaseConfig;

            File.Delete(filePath);
            Assert.Equal("db.local", databaseConfig.ServerAddress);
            Assert.Equal(3306, databaseConfig.PortNumber);
            Assert.Equal("installer", databaseConfig.UserId);
            Assert.Equal("secret", databaseConfig.Password);
            Assert.Equal("screens", databaseConfig.DatabaseName);
        }
    }
}
