using System.Security.Cryptography;
using System.Text;

namespace AlleLin.Services
{
    /// <summary>
    /// Passwords leave the device only as their SHA-512 hash.
    /// </summary>
    public static class SupportoPass
    {
        /// <summary>
        /// Lowercase hexadecimal SHA-512 of the UTF-8 bytes of the password.
        /// </summary>
        public static string ConvertPswToSHA512(string psw)
        {
            using (SHA512 sha = SHA512.Create())
            {
                StringBuilder hash = new StringBuilder();
                foreach (byte b in sha.ComputeHash(Encoding.UTF8.GetBytes(psw)))
                {
                    hash.Append(b.ToString("x2"));
                }
                return hash.ToString();
            }
        }
    }
}
