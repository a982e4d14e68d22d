using System;
using System.IO;
using System.Text;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Reflection;
using System.Xml.XPath;

namespace symeNex.Helpers
{
    /// <summary>
    /// Password-derived symmetric encryption for files (Rijndael) and strings (TripleDES), MD5 hex
    /// hashing, and RSA through X509 certificates. The static TripleDES instance is shared, so
    /// StringEncrypt and StringDecrypt reassign its Key and Mode on every call before using it.
    /// </summary>
    public static class CryptografiaHelper
    {
        private const string csKey = "CHANGE_ME_KEY";
        private static Assembly exeAssembly = Assembly.GetExecutingAssembly();
        private static TripleDESCryptoServiceProvider TripleDES = new TripleDESCryptoServiceProvider();
        private static MD5CryptoServiceProvider lhMD5 = new MD5CryptoServiceProvider();

        /// <summary>
        /// The key is the first 32 bytes of SHA-512 over the password. CreateIV takes bytes 32..47
        /// of the same hash, so a given password always yields the same key/IV pair and the two
        /// never overlap. A null password throws at ToCharArray.
        /// </summary>
        private static byte[] CreateKey(string strPassword)
        {
            //Function to Create a 32 Byte Key from the Password

            //Convert Password to Char Array
            char[] password = strPassword.ToCharArray();
            //Get Byte Equivelant of Password
            byte[] bytePass = new byte[password.GetUpperBound(0) + 1];

            // Each char becomes exactly one byte. Convert.ToByte throws OverflowException for any
            // char above U+00FF, so such passwords cannot be used.
            for (int i = 0; i <= password.GetUpperBound(0); i++)
            {
                bytePass[i] = Convert.ToByte(password[i]);
            }
            //Create new SHA512 Managed
            SHA512Managed sha512 = new SHA512Managed();
            //Create Hashed Byte Array
            byte[] hash = sha512.ComputeHash(bytePass);

            //Return Byte Array from 0 to 31
            byte[] bKey = new byte[32];
            // 32 bytes gives a 256-bit Rijndael key.
            for (int intCnt = 0; intCnt <= 31; intCnt++)
            {
                bKey[intCnt] = hash[intCnt];
            }
            return bKey;
        }

        private static byte[] CreateIV(string strPassword)
        {
            //Function to Create a 16 byte IV from the Password

            //Convert Password to Char Array
            char[] password = strPassword.ToCharArray();
            //Get Byte Equivelant of Password
            byte[] bytePass = new byte[password.GetUpperBound(0) + 1];

            for (int i = 0; i <= password.GetUpperBound(0); i++)
            {
                bytePass[i] = Convert.ToByte(password[i]);
            }
            //Create new SHA512 Managed
            SHA512Managed sha512 = new SHA512Managed();
            //Create Hashed Byte Array
            byte[] hash = sha512.ComputeHash(bytePass);

            //Return Byte Array from 32 to 47
            byte[] bIV = new byte[16];
            // 16 bytes matches the 128-bit Rijndael block size, which the IV length must equal.
            for (int intCnt = 32; intCnt <= 47; intCnt++)
            {
                bIV[intCnt - 32] = hash[intCnt];
            }
            return bIV;
        }

        /// <summary>
        /// MD5 yields 16 bytes, a valid TripleDES key length. ASCII encoding turns every non-ASCII
        /// char into '?', so passwords that differ only in such chars produce the same key.
        /// </summary>
        private static byte[] GeraChave(string value)
        {
            byte[] plainByte = System.Text.ASCIIEncoding.ASCII.GetBytes(value);
            return lhMD5.ComputeHash(plainByte);
        }

        private static string GenerateKey(string value = "")
        {
            DESCryptoServiceProvider cryp = new DESCryptoServiceProvider();
            return System.Text.ASCIIEncoding.ASCII.GetString(cryp.Key);
        }

        /// <summary>
        /// Besides the codes listed below, any exception while opening, reading or encrypting also
        /// returns -1.
        /// </summary>
        public static int FileEncrypt(string sInputFilename, string sOutputFilename = "", string sKey  = csKey)
        {
            // Returns: -1 : Output file already uses this File Type (Already Encrypted)
            //           0 : Input File either not found / could not be opened or either argument empty
            //           1 : Sucessfully Encrypted

            //Set up file streams for input and Output
            int resultado = 0;

            FileInfo oFI = new FileInfo(sInputFilename);
            if ((string.IsNullOrEmpty(sInputFilename)) || (!oFI.Exists))
            {
                resultado = 0;
                return resultado;
            }

            if (string.IsNullOrEmpty(sOutputFilename))
            {
                // This check only runs when no output name is given, and it is case-sensitive, so
                // ".IFX" passes.
                if (Path.GetExtension(sInputFilename) == ".ifx")
                {
                    resultado = -1;
                    return resultado;
                }

                // The output keeps the folder and base name and drops the original extension, e.g.
                // C:\data\report.pdf becomes C:\data\report.ifx. FileDecrypt defaults its output
                // to .txt, so the original extension is not restored.
                sOutputFilename = Path.Combine(oFI.DirectoryName, Path.GetFileNameWithoutExtension(oFI.FullName) + ".ifx");
            }

            try
            {
                FileStream fsInFile = new FileStream(sInputFilename, FileMode.Open, FileAccess.Read);
                // OpenOrCreate followed by SetLength(0) truncates an existing file, so no stale
                // bytes from a longer previous file remain after the new data.
                FileStream fsOutFile = new FileStream(sOutputFilename, FileMode.OpenOrCreate,
                FileAccess.Write);
                fsOutFile.SetLength(0);

                //Declare variables for encryption
                byte[] bin = new byte[4097];   //This is intermediate storage for the encryption.
                long rdlen = 0;                //This is the total number of bytes written.
                long totlen = fsInFile.Length;	//This is the total length of the input file.

                //Create variables to help with read and write.
                int len = 0;                   //This is the number of bytes to be written at a time.
                CryptoStream encStream = null;

                //Creates the default implementation, which is RijndaelManaged.
                RijndaelManaged rmCrypto = new RijndaelManaged();
                //Encrypt file to the output stream.
                encStream = new CryptoStream(fsOutFile, rmCrypto.CreateEncryptor(CreateKey(sKey), CreateIV(sKey)),
                CryptoStreamMode.Write);

                //Read from the input file, then encrypt and write to the output file.
                while (rdlen < totlen)
                {
                    // Reads at most 4096 bytes per pass. The loop stops once the byte count
                    // measured at the start has been consumed.
                    len = fsInFile.Read(bin, 0, 4096);
                    encStream.Write(bin, 0, len);
                    rdlen = rdlen + Convert.ToInt64(len);
                }

                //Close all data streams
                encStream.Close();
                // encStream.Close above writes the final padded block and also closes fsOutFile.
                // With the default PKCS7 padding, output is the input rounded up to the next
                // multiple of 16, plus a full block when already aligned: 10 bytes become 16, and
                // 4096 become 4112.
                fsInFile.Close();
                fsOutFile.Close();

                resultado = 1;
            }
            catch (System.Exception)
            {
                resultado = -1;
            }

            return resultado;
        }

        /// <summary>
        /// Requires the same sKey that was used for FileEncrypt. A wrong key or an input whose
        /// length is not a multiple of 16 throws when the stream is closed, and the method then
        /// returns -1, a code not listed below.
        /// </summary>
        public static int FileDecrypt(string sInputFilename, string sOutputFilename = "", string sKey  = csKey)
        {
            // Returns: 0 : Input File either not found / could not be opened or either argument empty
            //          1 : Sucessfully Decrypted

            //Set up file streams for the input and output
            int resultado = 0;

            FileInfo oFI = new FileInfo(sInputFilename);
            if ((string.IsNullOrEmpty(sInputFilename)) || (!oFI.Exists))
            {
                resultado = 0;
                return resultado;
            }

            if (string.IsNullOrEmpty(sOutputFilename))
            {
                sOutputFilename = Path.Combine(oFI.DirectoryName, Path.GetFileNameWithoutExtension(oFI.FullName) + ".txt");
            }

            try
            {
                FileStream fsInFile = new FileStream(sInputFilename, FileMode.Open, FileAccess.Read);
                FileStream fsOutFile = new FileStream(sOutputFilename, FileMode.OpenOrCreate,
                FileAccess.Write);
                // Truncates an existing output file, as in FileEncrypt.
                fsOutFile.SetLength(0);

                //Declare variables for decryption
                byte[] bin = new byte[4097];   //This is intermediate storage for the decryption.
                long rdlen = 0;                //This is the total number of bytes written.
                long totlen = fsInFile.Length;	//This is the total length of the input file.

                //Create variables to help with read and write.
                int len = 0;                   //This is the number of bytes to be written at a time.
                CryptoStream encStream = null;

                //Creates the default implementation, which is RijndaelManaged.
                RijndaelManaged rmCrypto = new RijndaelManaged();
                //Decrypt file to the output stream.
                encStream = new CryptoStream(fsOutFile, rmCrypto.CreateDecryptor(CreateKey(sKey), CreateIV(sKey)),
                CryptoStreamMode.Write);

                //Read from the input file, then decrypt and write to the output file.
                while (rdlen < totlen)
                {
                    len = fsInFile.Read(bin, 0, 4096);
                    encStream.Write(bin, 0, len);
                    rdlen = rdlen + Convert.ToInt64(len);
                }

                //Close all data streams
                encStream.Close();
                fsInFile.Close();
                fsOutFile.Close();

                resultado = 1;
            }
            catch (System.Exception)
            {
                resultado = -1;
            }

            return resultado;
        }

        /// <summary>
        /// Null or empty input returns null. Output is deterministic: the same text, encoding and
        /// password always give the same string. With ECB and PKCS7, 5 plain bytes become 8 cipher
        /// bytes (12 Base64 chars), and 8 bytes become 16 (24 chars).
        /// </summary>
        public static string StringEncrypt(string stringToEncrypt, System.Text.Encoding asciiEncoding = null, string sPwd = csKey)
        {
            // Encrypts String (EncText) using TripleDES and returns Base64 String
            if (!string.IsNullOrEmpty(stringToEncrypt))
            {
                TripleDES.Key = GeraChave(sPwd);
                TripleDES.Mode = System.Security.Cryptography.CipherMode.ECB;

                // Convert Unencrypted String To Unencrypted Byte() Array
                byte[] bytUnencrypted;
                // This is a reference comparison against the static Encoding.ASCII and
                // Encoding.Unicode instances. Null or any other Encoding object, including a new
                // UnicodeEncoding(), falls through to UTF-8. Decrypt with the same encoding
                // choice.
                if (asciiEncoding == System.Text.ASCIIEncoding.ASCII)
                    bytUnencrypted = System.Text.ASCIIEncoding.ASCII.GetBytes(stringToEncrypt);
                else if (asciiEncoding == System.Text.ASCIIEncoding.Unicode)
                    bytUnencrypted = System.Text.ASCIIEncoding.Unicode.GetBytes(stringToEncrypt);
                else
                    bytUnencrypted = System.Text.ASCIIEncoding.UTF8.GetBytes(stringToEncrypt);

                // Convert Encrypted() Byte Array To Base64 String and Return
                return System.Convert.ToBase64String(TripleDES.CreateEncryptor().TransformFinalBlock(bytUnencrypted, 0, bytUnencrypted.Length));
            }
            else
                return null;
        }

        /// <summary>
        /// Empty or null input returns string.Empty rather than null. Invalid Base64 throws
        /// FormatException, and a wrong password usually throws CryptographicException on padding.
        /// </summary>
        public static string StringDecrypt(string encryptedString, System.Text.Encoding asciiEncoding = null, string sPwd = csKey)
        {
            // Decrypts String (Base64EncodedString) using TripleDES
            if (!string.IsNullOrEmpty(encryptedString))
            {
                TripleDES.Key = GeraChave(sPwd);
                TripleDES.Mode = System.Security.Cryptography.CipherMode.ECB;

                // Convert Base64() Encoded String To Encrypted Byte() Array
                byte[] bytEncrypted = System.Convert.FromBase64String(encryptedString);

                // Convert Unencrypted String To Unencrypted Byte() Array and Return
                if (asciiEncoding == System.Text.ASCIIEncoding.ASCII)
                    return System.Text.ASCIIEncoding.ASCII.GetString(TripleDES.CreateDecryptor().TransformFinalBlock(bytEncrypted, 0, bytEncrypted.Length));
                else if (asciiEncoding == System.Text.ASCIIEncoding.Unicode)
                    return System.Text.ASCIIEncoding.Unicode.GetString(TripleDES.CreateDecryptor().TransformFinalBlock(bytEncrypted, 0, bytEncrypted.Length));
                else
                    return System.Text.ASCIIEncoding.UTF8.GetString(TripleDES.CreateDecryptor().TransformFinalBlock(bytEncrypted, 0, bytEncrypted.Length));
            }
            else
                return string.Empty;
        }

        //--------------------------
        // Hash MD5
        //--------------------------

        public static string ToMD5(string input) 
        {
            // A null input throws here. The result is 32 uppercase hex chars, two per byte, e.g.
            // 0x0A becomes "0A".
            byte[] btTextoOriginal = System.Text.Encoding.UTF8.GetBytes(input);
                    
            System.Security.Cryptography.MD5CryptoServiceProvider hashMD5Cript = new System.Security.Cryptography.MD5CryptoServiceProvider();
                       
            byte[] btHashMD5 = hashMD5Cript.ComputeHash(btTextoOriginal);
                    
            System.Text.StringBuilder sTxMd5 = new System.Text.StringBuilder();
            for (int intCont = 0; intCont < btHashMD5.Length; intCont++)
            {
                sTxMd5.Append(btHashMD5[intCont].ToString("X2"));
            }

            return sTxMd5.ToString();
        }

        //--------------------------
        // Criptografar/Descriptografar com certificado X509
        //--------------------------

        public static byte[] X509Encrypt(byte[] data, string certificateFile)
        {
            // The certificate's public key must be RSA, or the cast throws InvalidCastException.
            // OAEP (true) with SHA-1 limits data to key bytes minus 42, e.g. 214 bytes for a
            // 2048-bit key, and produces 256 bytes of ciphertext.
            X509Certificate2 cert = new X509Certificate2(X509Certificate.CreateFromCertFile(certificateFile));

            using (RSACryptoServiceProvider rsa = (RSACryptoServiceProvider)cert.PublicKey.Key)
            {
                return rsa.Encrypt(data, true);
            }
        }

        /// <summary>
        /// The file must carry a private key that the password unlocks, e.g. a PFX. A null password
        /// throws at ToCharArray. The OAEP flag must match X509Encrypt.
        /// </summary>
        public static byte[] X509Decrypt(byte[] data, string certificateFile, string password)
        {
            using (SecureString securePassword = new SecureString())
            {
                foreach (char c in password.ToCharArray())
                {
                    securePassword.AppendChar(c);
                }

                X509Certificate2 cert = new X509Certificate2(certificateFile, securePassword);

                // Without a private key the cast yields null and Decrypt throws
                // NullReferenceException.
                using (RSACryptoServiceProvider rsa = (RSACryptoServiceProvider)cert.PrivateKey)
                {
                    return rsa.Decrypt(data, true);
                }
            }
        }

        /// <summary>
        /// The text limit is measured in UTF-8 bytes, so non-ASCII chars use up the OAEP limit
        /// faster.
        /// </summary>
        public static string X509EncryptString(this string data, string certificateFile)
        {
            return Convert.ToBase64String(X509Encrypt(Encoding.UTF8.GetBytes(data), certificateFile));
        }

        public static string X509DecryptString(this string data, string certificateFile, string password)
        {
            byte[] decryptedBytes = X509Decrypt(Convert.FromBase64String(data), certificateFile, password);
            return Encoding.UTF8.GetString(decryptedBytes);
        }
    }
}
