using System;
using System.Security.Cryptography;
using System.Text;
using Common.Infrastructure.ApplicationEnvironment;

namespace Common.Web.Helpers.Hardware
{
    public class HardwareHelper : IHardwareHelper
    {
        /// <summary>
        /// A hash of the machine and user names, so the same user on the same machine always gets
        /// the same identifier and no name leaves the machine.
        /// </summary>
        public string GetUserHID()
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "\\" + Environment.UserName));
            return Convert.ToHexString(hash, 0, 16);
        }
    }
}
