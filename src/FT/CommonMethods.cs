using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace FT.TradingBL
{
    /// <summary>
    /// Methods shared by the trading pages
    /// </summary>
    public static class CommonMethods
    {
        /// <summary>
        /// The key a client shows for the user and group: HMAC-SHA256 of "UserId|GroupId|intIndex" under the SessionKey setting, upper-case hex
        /// </summary>
        public static string GetSessionId(string strUserID, string strGroupId, int intIndex)
        {
            using (HMACSHA256 hmacKey = new HMACSHA256(Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["SessionKey"])))
            {
                byte[] bytHash = hmacKey.ComputeHash(Encoding.UTF8.GetBytes(strUserID + "|" + strGroupId + "|" + intIndex));
                return BitConverter.ToString(bytHash).Replace("-", "");
            }
        }
    }
}
