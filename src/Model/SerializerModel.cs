/*
 * Root object of the encrypted configuration XML, wrapping one DatabaseConfig.
 */
using System;

namespace IXVEVO.Displays.Crypto.Model
{
    [Serializable]
    public class SerializerModel
    {
        public DatabaseConfig DatabaseConfig
        {
            get;
            set;
        }
    }
}
