using System.Security.Cryptography;
using System.Text;

namespace StreamingAssistant.Util
{
    /// <summary>
    /// Encrypts strings for the current user with the data protection API, so stored credentials can
    /// be read back only by the same user.
    /// </summary>
    class StringProtector
    {
        public byte[] Protect(string text)
        {
            return ProtectedData.Protect(Encoding.UTF8.GetBytes(text ?? ""), null, DataProtectionScope.CurrentUser);
        }

        public string Unprotect(byte[] data)
        {
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(data, null, DataProtectionScope.CurrentUser));
        }
    }
}
