/*
 * Builds an RSA-encrypted token that is stored together with a server address. The four-argument
 * constructor serializes a SoftwareTokeRF holding the password, timestamp and mail to JSON and
 * encrypts it with RSA.Encrypt. decrypt reverses both steps with RSA.Decrypt and a JSON read.
 */
using System;

namespace DalleLor.TokenRF
{
    public class checkSumDataRF
    {
        public string encripted;
        public string serverAddr;

        public checkSumDataRF() //ctor targhe client
        {
            encripted = "";
            serverAddr = "";
        }

        public checkSumDataRF(string serverAddr, string renderFarmKey, string internalPassword,string mail)//ctor privato
        {

            // The ':' in the format is the culture's time separator, so the Replace restores
            // colons in cultures that use '.'; K appends the local offset.
            string dateTimeUTC = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ssK");

            dateTimeUTC = dateTimeUTC.Replace(".", ":");
            SoftwareTokeRF token = new SoftwareTokeRF(internalPassword, dateTimeUTC,mail);

            encripted = Cypher.RSA.Encrypt(renderFarmKey, C2Json.ToJSON(token));
            this.serverAddr = serverAddr;
        }

        public SoftwareTokeRF decrypt(string publicKey)
        {
            string decrypted = Cypher.RSA.Decrypt(publicKey, encripted);
            if (!String.IsNullOrEmpty(decrypted))
            {
                return C2Json.ToObject<SoftwareTokeRF>(decrypted);
            }
            // Reached when encripted is empty, because RSA.Decrypt then returns an empty string; a
            // key or data that fails to decrypt throws from RSA.Decrypt instead.
            return null;

        }
    }

    public class SoftwareTokeRF
    {
        public string dateTimeUTC;
        public string internalPassword;
        public string mail;
        public SoftwareTokeRF(string _internalPassword, string timeNow,string _mail)
        {
            //timestamp in checksum
            internalPassword = _internalPassword;
            dateTimeUTC = timeNow;
            mail = _mail;
        }
        public SoftwareTokeRF() { }
    }

}
