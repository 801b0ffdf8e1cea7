using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Common.Web.Models
{
    /// <summary>
    /// Makes a machine's identifier from its hardware's serial numbers: a hash, so that the same
    /// hardware always gives the same identifier and no serial number is shown.
    /// </summary>
    public class HardwareIDGeneratorV3
    {
        public string Generate(IEnumerable<string> hardwareSerials)
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(string.Join("|", hardwareSerials)));
            return Convert.ToHexString(hash, 0, 16);
        }
    }
}
