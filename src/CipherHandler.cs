/*
 * Keeps a database configuration in a file by serializing it to XML, encrypting that text with
 * AES-CBC under one class-wide key and IV, and writing the result as Base64; reading reverses
 * these steps. encryptData and DecryptData expose the same AES routine for any string. Separately,
 * it builds salted PBKDF2 password hashes as Base64 of the hash followed by the salt. It can also
 * take the salt back from that string's tail, and hashing the same password with that salt
 * reproduces the same string. The class holds no instance state.
 */
using IXVEVO.Displays.Crypto.Model;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace IXVEVO.Displays.Crypto
{
    [Serializable]
    public class CipherHandler
    {
        /// <summary>
        /// The 32-byte length matches the 256-bit KeySize set in CreateAes; encryption and
        /// decryption both read this one static array, so changing it leaves previously written
        /// files unreadable.
        /// </summary>
        static readonly byte[] aesKey = new byte[32];
        /// <summary>
        /// 16 bytes is the AES block size that CBC needs for the IV; every call uses this same IV.
        /// </summary>
        static readonly byte[] aesIv = new byte[16];

        /// <summary>
        /// This method is for encrypting the data.
        /// </summary>
        /// <param name="data"></param>
        /// <returns>data as encrypted format.</returns>
        public string encryptData(string data)
        {
            return EncryptWithAes(data);
        }

        /// <summary>
        /// This method is for Decrypting the data.
        /// </summary>
        /// <param name="data"></param>
        /// <returns>data as Decrypted format.</returns>
        public string DecryptData(string data)
        {
            return DecryptWithAes(data);
        }
        /// <summary>
        /// Returns Base64 of a 32-byte PBKDF2-SHA256 hash (10000 iterations) followed by the salt;
        /// with the default 8-byte salt that is 40 bytes, or 56 Base64 characters. A
        /// caller-supplied salt of another length changes the layout GetSaltFromPassword expects.
        /// </summary>
        public string EncodePasswordWithSalt(string clearTextPassword, byte[] salt = null)
        {
            byte[] hashBytes = null;
            byte[] saltedHashBytes = null;
            string base64Password = string.Empty;

            // Verifying that if salt value 
            // has not been supplied by the user 
            // a random salt value gets generated 
            // using the RandomNumberGenerator class.
            if (salt == null)
            {
                using (var rng = RandomNumberGenerator.Create())
                {
                    salt = new byte[Constants.SaltBytesSize];
                    rng.GetBytes(salt);
                }
            }

            // Deriving a 32-Byte Key from Rfc2898DeriveBytes class 
            // and uses the password and the salt to derive the key.
            using (var rfc2898DeriveBytes = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(clearTextPassword), salt, Constants.IterationCount, HashAlgorithmName.SHA256))
            {
                // KeySize / 8 = 256 / 8 = 32 bytes of derived output.
                hashBytes = rfc2898DeriveBytes.GetBytes(Constants.KeySize / 8);
            }

            // Creating Salted Hashed as byte array
            // to contain 32-bytes of password hashed bytes and the salt bytes.
            if (hashBytes != null)
            {
                saltedHashBytes = new byte[hashBytes.Length + salt.Length];

                // Copying the hashed password back to the salted password byte array 
                // from Position Start, i.e. 0 until the Hashed Bytes Length that is 32-Bytes.
                Buffer.BlockCopy(hashBytes, 0, saltedHashBytes, 0, hashBytes.Length);

                // Copying the salt back to the salted password byte array
                // starting from Length of Hashed Password Bytes i.e. 32-Bytes and Ending 
                // to Length of Salt.
                Buffer.BlockCopy(salt, 0, saltedHashBytes, hashBytes.Length, salt.Length);

                base64Password = Convert.ToBase64String(saltedHashBytes);
            }

            return base64Password;
        }
        /// <summary>
        /// Relies on the EncodePasswordWithSalt layout with an 8-byte salt: the salt is the last 8
        /// bytes, so for 40 decoded bytes it is copied from offset 32. Returns null when the
        /// decoded value is 8 bytes or shorter; invalid Base64 throws FormatException.
        /// </summary>
        public byte[] GetSaltFromPassword(string encodedPassword)
        {
            byte[] salt = null;
            byte[] encodedHashBytes = Convert.FromBase64String(encodedPassword);

            if (encodedHashBytes != null && encodedHashBytes.Length > Constants.SaltBytesSize)
            {
                salt = new byte[Constants.SaltBytesSize];
                Buffer.BlockCopy(encodedHashBytes, encodedHashBytes.Length - salt.Length, salt, Constants.StartByte, salt.Length);
            }

            return salt;
        }
        public SerializerModel ReadConfigurationFromFile(string filePath)
        {
            // The whole file must be one Base64 string produced by GetEncryptedData.
            string encryptedData = File.ReadAllText(filePath);
            return GetSerializerModel(encryptedData);
        }
        public void WriteConfigurationToFile(SerializerModel serializerModel, string filePath)
        {
            string encryptedData = GetEncryptedData(serializerModel);
            // WriteAllText replaces any existing file.
            File.WriteAllText(filePath, encryptedData);
        }
        /// <summary>
        /// Only DatabaseConfig is set on the model, which then follows the same serialize, encrypt
        /// and write path as WriteConfigurationToFile.
        /// </summary>
        public void WriteInstallerConfigurationToFile(string serverAddress, int portNumber, string userId, string password, string databaseName, string filePath)
        {
            SerializerModel serializerModel = new SerializerModel();

            serializerModel.DatabaseConfig = new DatabaseConfig()
            {
                ServerAddress = serverAddress,
                PortNumber = portNumber,
                UserId = userId,
                Password = password,
                DatabaseName = databaseName
            };

            string encryptedData = GetEncryptedData(serializerModel);

            File.WriteAllText(filePath, encryptedData);
        }

        private SerializerModel GetSerializerModel(string encryptedData)
        {
            string decryptedData = DecryptWithAes(encryptedData);
            return DeserializeData<SerializerModel>(decryptedData);
        }
        private string GetEncryptedData(SerializerModel serializerModel)
        {
            string data = SerializeData(serializerModel);
            return EncryptWithAes(data);
        }
        /// <summary>
        /// Key and IV are assigned after CreateAes returns because setting KeySize there replaces
        /// any key already on the instance.
        /// </summary>
        private string EncryptWithAes(string data)
        {
            string encryptedData = string.Empty;

            using (var aes = CreateAes())
            {
                aes.Key = aesKey;
                aes.IV = aesIv;

                using (var encryptor = aes.CreateEncryptor())
                {
                    using (var msEncrypt = new MemoryStream())
                    {
                        using (var cs = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                        {
                            var dataBytes = Encoding.UTF8.GetBytes(data);

                            // Empty input skips the cipher and returns string.Empty rather than an
                            // encrypted padding block.
                            if (dataBytes != null && dataBytes.Length > 0)
                            {
                                cs.Write(dataBytes, 0, dataBytes.Length);
                                // FlushFinalBlock writes the PKCS7-padded last block, which would
                                // be missing from msEncrypt otherwise. Padding rounds up to the
                                // next 16 bytes: 20 input bytes give 32 cipher bytes and 44 Base64
                                // characters, and exactly 16 bytes also give 32.
                                cs.FlushFinalBlock();
                                encryptedData = Convert.ToBase64String(msEncrypt.ToArray());
                            }
                        }
                    }
                }
            }

            return encryptedData;
        }
        /// <summary>
        /// Uses the same static key and IV as EncryptWithAes; StreamReader decodes as UTF-8 by
        /// default, matching the encryption side. A wrong key or damaged data usually throws
        /// CryptographicException from the padding check.
        /// </summary>
        private string DecryptWithAes(string encryptedData)
        {
            var encryptedBytes = Convert.FromBase64String(encryptedData);

            using (var aes = CreateAes())
            {
                aes.Key = aesKey;
                aes.IV = aesIv;

                using (var decryptor = aes.CreateDecryptor())
                {
                    using (var msDecrypt = new MemoryStream(encryptedBytes))
                    {
                        using (var cs = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                        {
                            using (StreamReader srDecrypt = new StreamReader(cs))
                            {
                                return srDecrypt.ReadToEnd();
                            }
                        }
                    }
                }
            }
        }
        static Aes CreateAes()
        {
            var aes = Aes.Create();

            if (aes != null)
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.KeySize = Constants.KeySize;
            }

            return aes;
        }
        /// <summary>
        /// StringWriter reports UTF-16, so the XML declaration names utf-16 although EncryptWithAes
        /// stores UTF-8 bytes; the round trip works because DeserializeData parses the decrypted
        /// text as a string.
        /// </summary>
        private string SerializeData<T>(T data)
        {
            StringBuilder sb = new StringBuilder();

            XmlSerializer serializer = new XmlSerializer(typeof(T));

            using (StringWriter writer = new StringWriter(sb))
            {
                serializer.Serialize(writer, data);
            }

            return sb.ToString();
        }
        /// <summary>
        /// The root element must match what XmlSerializer expects for T, or Deserialize throws
        /// InvalidOperationException; malformed text throws XmlException from LoadXml.
        /// </summary>
        private T DeserializeData<T>(string dataXml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(dataXml);

            XmlNodeReader nodeReader = new XmlNodeReader(document.DocumentElement);

            XmlSerializer serializer = new XmlSerializer(typeof(T));

            return (T)serializer.Deserialize(nodeReader);
        }
    }
}
