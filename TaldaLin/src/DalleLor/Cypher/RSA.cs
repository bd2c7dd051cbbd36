using System;
using System.Security.Cryptography;
using System.Text;

namespace DalleLor.Cypher
{
    public static class RSA
    {
        public static void testBryan()
        {
        }
        /// <summary>
        /// Encrypt a string using RSA assimentric Cryptography.
        /// </summary>
        /// <param name="publicKey">The public Key to Encrypt with.</param>
        /// <param name="data">Data to Encrypt.</param>
        /// <returns>The encrypted string</returns>
        public static string Encrypt(string publicKey, string data)
        {
            try
            {
                if (string.IsNullOrEmpty(data))
                    return "";
                // Provider type 1 selects the RSA full provider, which accepts the CSP blob format
                // that ImportCspBlob reads below.
                using RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(2048, new CspParameters() { ProviderType = 1 }) ;
                rsa.ImportCspBlob(Convert.FromBase64String(publicKey));
                // PKCS#1 v1.5 padding is used because the flag is false; with a 2048-bit key the
                // UTF-8 data can be at most 245 bytes or Encrypt throws.
                return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(data), false));
            }
            catch (Exception ex)
            {
                // Any failure, including data that is too long, is reported under this key message
                // with the inner text appended.
                throw new Exception("Crypto RSA:Not a valid Public Key: " + ex.Message);
            }
        }

        /// <summary>
        /// Decrypt a Base64 encoded (RSA encrypted) string
        /// </summary>
        /// <param name="privateKey">The Private Key to Decrypt with</param>
        /// <param name="data">The encrypted data</param>
        /// <returns>The original string</returns>
        public static string Decrypt(string privateKey, string data)
        {
            try
            {
                // Empty input gives an empty string without touching the key, matching Encrypt's
                // output for empty data.
                if (string.IsNullOrEmpty(data))
                    return "";
                using RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(2048, new CspParameters() { ProviderType = 1 });
                rsa.ImportCspBlob(Convert.FromBase64String(privateKey));
                byte[] output = rsa.Decrypt(Convert.FromBase64String(data), false);
                return Encoding.UTF8.GetString(output,0,output.Length);
            }
            catch (Exception)
            {
                // The cause is dropped, so a bad key and bad ciphertext both surface as this same
                // message.
                throw new Exception("Crypto RSA:Invalid Encrypted data");
            }
        }

        /// <summary>
        /// Encrypt a string using RSA assimentric Cryptography.
        /// </summary>
        /// <param name="publicKey">The public Key to Encrypt with.</param>
        /// <param name="data">Data to Encrypt.</param>
        /// <returns>The encrypted string</returns>
        public static string EncryptXML(string publicKey, string data)
        {
            try
            {
                if (string.IsNullOrEmpty(data))
                    return "";
                // The 1024 size is replaced by whatever key FromXmlString loads; padding limits
                // then follow that key's modulus.
                using RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024);
                rsa.FromXmlString(publicKey);
                byte[] encryptedData = Encoding.UTF8.GetBytes(data);
                encryptedData = rsa.Encrypt(encryptedData, false);
                return Convert.ToBase64String(encryptedData);
            }
            catch (Exception ex)
            {
                throw new Exception("Crypto RSA:Not a valid Public Key: " + ex.Message);
            }
        }

        /// <summary>
        /// Decrypt a Base64 encoded (RSA encrypted) string
        /// </summary>
        /// <param name="privKey">The Private Key to Decrypt with</param>
        /// <param name="data">The encrypted data</param>
        /// <returns>The original string</returns>
        public static string DecryptXML(string privKey, string data)
        {
            try
            {
                if (string.IsNullOrEmpty(data))
                    return "";
                using RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024);
                rsa.FromXmlString(privKey);
                byte[] decryptedData = Convert.FromBase64String(data);
                decryptedData = rsa.Decrypt(decryptedData, false);
                return Encoding.UTF8.GetString(decryptedData,0,decryptedData.Length);
            }
            catch (Exception ex)
            {
                // Only the message survives; the original exception type and stack trace are lost.
                throw new Exception(ex.Message);
            }
        }

    }
}
