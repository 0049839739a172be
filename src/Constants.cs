namespace IXVEVO.Displays.Crypto
{
    /// <summary>
    /// KeySize sets the AES key size and, divided by 8, the 32-byte PBKDF2 output. SaltBytesSize
    /// fixes both the length of a generated salt and the trailing bytes GetSaltFromPassword reads.
    /// Changing IterationCount, KeySize or SaltBytesSize stops stored password strings from being
    /// reproduced. BlockSize of 128 bits matches the 16-byte IV.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// The encryption key.
        /// </summary>
        public const string EncryptionKey = "{00000000-0000-0000-0000-000000000000}";

        /// <summary>
        /// The configuration file name.
        /// </summary>
        public const string ConfigurationFileName = "DatabaseConfiguration.cr";

        /// <summary>
        /// The database server field name.
        /// </summary>
        public const string DbServerField = "server";

        /// <summary>
        /// The database port field name.
        /// </summary>
        public const string DbPortField = "port";

        /// <summary>
        /// The database database field name.
        /// </summary>
        public const string DbDatabaseField = "database";

        /// <summary>
        /// The database user field name.
        /// </summary>
        public const string DbUserIdField = "userid";

        /// <summary>
        /// The database password field name.
        /// </summary>
        public const string DbPasswordField = "password";

        /// <summary>
        /// The persist security information templete.
        /// </summary>
        public const string PersistSecurityInfo = "PersistSecurityInfo=False";

        /// <summary>
        /// The equal.
        /// </summary>
        public const char Equal = '=';

        /// <summary>
        /// The semi column.
        /// </summary>
        public const char SemiColumn = ';';

        /// <summary>
        /// The column.
        /// </summary>
        public const char Column = ':';

        /// <summary>
        /// The slash.
        /// </summary>
        public const char Slash = '/';

        /// <summary>
        /// The iteration count used in PBKDF2 password-base key derivation method.
        /// </summary>
        internal const int IterationCount = 10000;

        /// <summary>
        /// The key size in bits used in the encryption.
        /// </summary>
        internal const int KeySize = 256;

        /// <summary>
        /// The block size in bits used in the encryption.
        /// </summary>
        internal const int BlockSize = 128;

        /// <summary>
        /// The salt bytes size (8 Bytes).
        /// </summary>
        internal const int SaltBytesSize = 8;

        /// <summary>
        /// The start byte position.
        /// </summary>
        internal const int StartByte = 0;
    }
}
