/*
 * Holds the five database connection settings that CipherHandler stores in the encrypted
 * configuration file, each public property serialized as an XML element of the same name.
 */
using System;

namespace IXVEVO.Displays.Crypto.Model
{
    [Serializable]
    public class DatabaseConfig
    {
        public string ServerAddress
        {
            get;
            set;
        }
        public int PortNumber
        {
            get;
            set;
        }
        public string UserId
        {
            get;
            set;
        }
        public string Password
        {
            get;
            set;
        }
        public string DatabaseName
        {
            get;
            set;
        }
    }
}
