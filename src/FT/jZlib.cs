using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace FT.iNetNet
{
    /// <summary>
    /// Unpacks the values that clients send compressed
    /// </summary>
    public static class jZlib
    {
        /// <summary>
        /// Base64 text of a zlib stream to the UTF-8 text it holds
        /// </summary>
        public static string UnCompressDataJZLib(string strData)
        {
            byte[] bytData = Convert.FromBase64String(strData);
            using (StreamReader srText = new StreamReader(new DeflateStream(new MemoryStream(bytData, 2, bytData.Length - 2), CompressionMode.Decompress), Encoding.UTF8))
            {
                return srText.ReadToEnd();
            }
        }
    }
}
