/*
 * Encrypts label files with AES-256 in CBC mode with PKCS7 padding, and turns them back into XML.
 * GetEncryptFile writes a marker byte, a length byte n, n seed bytes and then the ciphertext.
 * GetDecryptFile reads n from byte 1, turns the seed back into lowercase hex, and derives the same
 * key and IV from it. The key is the 32-character lowercase MD5 hex of that seed text, used as 32
 * UTF-8 bytes; the IV is the key's first and last eight characters. Decryption saves the XML into
 * a cache folder and repoints the caller's path at it.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace NorviTra.Hepler
{
    public class EncryptionAssistant
    {
        #region 解密
        /// <summary>
        /// 获取prt文件
        /// </summary>
        /// <param name="filepath"></param>
        /// <returns></returns>
        public static bool GetDecryptFile(ref string filepath)
        {
            string guid = Guid.NewGuid().ToString();
            string dateStamp = System.DateTime.Now.ToString("yyyyMMdd");
            byte[] fileArr = ReadFileBytes(filepath);
            // A null read leaves filepath untouched and returns true. After a successful decrypt
            // the method returns false.
            if (fileArr == null)
            {
                return true;
            }
            // Byte 1 gives the seed length, 0 to 255, and byte 0 is never read. A file shorter
            // than 2 plus that length makes Array.Copy throw.
            int key=fileArr[1] ;
           
            byte[] encryptKey = new byte[key];
            Array.Copy(fileArr, 2, encryptKey, 0, key);

            // The seed bytes become lowercase hex again. For a file from GetEncryptFile this is
            // the exact 40-character SHA-1 text it started from, so the MD5 key matches.
            string hex = GetHexString(encryptKey);
            string password = GetDecryptPassword(hex);
            string iv = GetIV(password);

            // The ciphertext is everything after the seed. A 134-byte file with n=20 leaves 112
            // bytes, which is seven AES blocks.
            byte[] encryptedBytes = new byte[fileArr.Length - key - 2];
            Array.Copy(fileArr, key+2, encryptedBytes, 0, encryptedBytes.Length);

            string mm = DecryptAESString(encryptedBytes, password, iv);

            // A wrong key or damaged data usually fails the PKCS7 padding check and throws
            // CryptographicException, which reaches the caller.
            byte[] descryptedBytes = DecryptAES(encryptedBytes, password, iv);

            // Only the file name is kept, so same-named files from different folders share one
            // cache path and the later one overwrites it. CreateDirectory does nothing if the
            // folder already exists.
            string outPath=AppDomain.CurrentDomain.BaseDirectory+ "Encryption22Cache\\";
            Directory.CreateDirectory(outPath);
            string outfilePath = outPath+System.IO.Path.GetFileName(filepath);
            WriteXml(outfilePath, descryptedBytes);

            filepath = outfilePath;
            return false;
        }
        #endregion
        #region 加密
        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="outfilePath"></param>
        /// <param name="isDelete"></param>
        public static bool GetEncryptFile(string filePath,string outfilePath, bool isDelete = true)
        {
            byte[] fileArr = ReadFileBytes(filePath);
            if (fileArr == null)
            {
                return false;
            }
            // The 40-character SHA-1 hex text is the seed. Its MD5 hex supplies both key and IV,
            // so storing the seed in the header lets decryption rebuild them.
            string password = GetPassword();
            string _password = GetDecryptPassword(password);
            string iv = GetIV(_password);
            byte[] encryptByteArray = EncryptAES(fileArr, _password, iv);
            byte[] pwdByteArray = GetHex(password);
            // For a 40-character seed, Length / 2 is 20. That gives 2 header bytes plus 20 seed
            // bytes before the ciphertext.
            byte[] byteArray = new byte[encryptByteArray.Length + 2 + password.Length / 2];

            // Fixed first byte; decryption skips it.
            byteArray[0] = 0x1A;
            byteArray[1] = (byte)(password.Length / 2);
            Array.Copy(pwdByteArray, 0, byteArray, 2, pwdByteArray.Length);
            Array.Copy(encryptByteArray, 0, byteArray, 2 + pwdByteArray.Length, encryptByteArray.Length);

            WriteBytes(outfilePath, byteArray);
            // By default the plain source is deleted only after the encrypted copy has been
            // written.
            if (isDelete)
                File.Delete(filePath);
            return true;
        }
        #endregion
        /// <summary>
        /// AES加密
        /// </summary>
        /// <param name="plain"></param>
        /// <param name="password"></param>
        /// <param name="iv"></param>
        /// <returns></returns>
        public static byte[] EncryptAES(byte[] plain, string password, string iv)
        {
            byte[] plainBytes = plain;
            byte[] pwdBytes = Encoding.UTF8.GetBytes(password);//密钥  
            byte[] ivBytes = Encoding.UTF8.GetBytes(iv);//向量

            using (Aes aes = Aes.Create())
            {
                // The Key needs 32 bytes and the IV 16. A 32-character MD5 hex and GetIV's 16
                // characters supply exactly that. Padding always adds 1 to 16 bytes, so 100 plain
                // bytes become 112, and so do 96.
                aes.KeySize = 256;
                aes.BlockSize = 128;
                aes.Padding = PaddingMode.PKCS7;
                aes.Mode = CipherMode.CBC;
                aes.Key = pwdBytes;
                aes.IV = ivBytes;
                ICryptoTransform transform = aes.CreateEncryptor(aes.Key, aes.IV);
                byte[] encryptedBytes = transform.TransformFinalBlock(plainBytes, 0, plainBytes.Length);
                return encryptedBytes;
            }
        }
        /// <summary>
        /// 验证码
        /// </summary>
        /// <returns></returns>
        public static string GetPassword()
        {
            // Milliseconds since the Unix epoch, as decimal text, hashed to 40 lowercase hex
            // characters. Two calls within the same millisecond return the same value.
            var ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            long ms = Convert.ToInt64(ts.TotalMilliseconds);
            string str = ms.ToString();
            return Sha1Signature(str);
        }
        /// <summary>
        /// sha1签名算法
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string Sha1Signature(string str)
        {
            return Sha1Encrypt(str, Encoding.UTF8);
        }
        /// <summary>
        /// sha1加密算法
        /// </summary>
        /// <param name="source"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static string Sha1Encrypt(string source, Encoding encoding = null)
        {
            SHA1 sha = SHA1.Create();
            // A null encoding falls back to UTF-8.
            byte[] bytes_in = (encoding ?? Encoding.UTF8).GetBytes(source);
            byte[] bytes_out = sha.ComputeHash(bytes_in);
            // Convert the hashed value .
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < bytes_out.Length; i++) sb.Append(bytes_out[i].ToString("x2"));
            sha.Clear();
            return sb.ToString();
        }

        /// <summary>
        /// AES解密成string
        /// </summary>
        /// <param name="encryptedByte"></param>
        /// <param name="password"></param>
        /// <param name="iv"></param>
        /// <returns></returns>
        public static string DecryptAESString(byte[] encryptedByte, string password, string iv)
        {
            byte[] plainBytes = DecryptAES(encryptedByte, password, iv);
            return System.Text.Encoding.UTF8.GetString(plainBytes);
        }
        /// <summary>
        /// AES解密
        /// </summary>
        /// <param name="encryptedByte"></param>
        /// <param name="password"></param>
        /// <param name="iv"></param>
        /// <returns></returns>
        public static byte[] DecryptAES(byte[] encryptedByte, string password, string iv)
        {
            byte[] cipherBytes = encryptedByte;
            byte[] pwdBytes = Encoding.UTF8.GetBytes(password); //密钥  
            byte[] ivBytes = Encoding.UTF8.GetBytes(iv);//向量
            using (Aes aes = Aes.Create())
            {
                aes.KeySize = 256;
                aes.BlockSize = 128;
                aes.Padding = PaddingMode.PKCS7;
                aes.Mode = CipherMode.CBC;
                aes.Key = pwdBytes;
                aes.IV = ivBytes;
                ICryptoTransform transform = aes.CreateDecryptor(aes.Key, aes.IV);
                byte[] plainBytes = transform.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length);
                return plainBytes;
            }
        }
        /// <summary>
        /// 获取IV 方法
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string GetIV(string input)
        {
            // For a 32-character MD5 hex this takes characters 0-7 and 24-31, 16 in all. Input
            // shorter than 8 characters throws.
            return input.Substring(0, 8) + input.Substring(input.Length - 8, 8);
        }
        /// <summary>
        /// 获取MD5
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string GetMD5HashByLower(string input)
        {
            // The 16 hash bytes become 32 lowercase hex characters, the length a 256-bit AES key
            // needs as UTF-8.
            using (MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(input);
                byte[] hash = md5.ComputeHash(inputBytes);

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hash.Length; i++)
                {
                    sb.Append(hash[i].ToString("x2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// 密钥获取
        /// </summary>
        /// <returns></returns>
        public static string GetDecryptPassword(string password)
        {
            string pd = GetMD5HashByLower(password);
            return pd;
        }

        /// <summary>
        /// 十六进制字符串转十六进制字节数组(十六进制转byte)
        /// 说明：
        /// hexString是16进制的字符串，它的个数不一定是偶数，但经过处理后一定是偶数。
        /// 因为十六进制之间都是2个分为一组，表示一个数值。
        /// 如果出现奇数个的字符串 比如 hexStr = "E5C"，那么处理后就变为 hexStr = "0E5C"，因为第一个2分组不够2个，在左侧添0就可以。
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static byte[] GetHex(string hexString)
        {
            // An odd length gets one leading zero. Convert.ToByte throws FormatException on any
            // non-hex pair.
            hexString = hexString.PadLeft(hexString.Length + hexString.Length % 2, '0');
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < hexString.Length; i += 2)
            {
                returnBytes[i / 2] = Convert.ToByte(hexString.Substring(i, 2), 16);
            }
            return returnBytes;
        }

        /// <summary>
        /// 获取16进制
        /// </summary>
        /// <param name="byteArray"></param>
        /// <returns></returns>
        public static string GetHexString(byte[] byteArray)
        {
            StringBuilder sb = new StringBuilder(byteArray.Length * 2);
            foreach (byte b in byteArray)
            {
                sb.Append(b.ToString("x2"));
            }
            string hexString = sb.ToString();
            return hexString;
        }

        #region 文件操作
        /// <summary>
        /// 得到文件字节
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static byte[] ReadFileBytes(string filePath)
        {
            // File.ReadAllBytes throws for a missing or unreadable file.
            return File.ReadAllBytes(filePath);
        }

        /// <summary>
        /// 写入文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="byteArray"></param>
        public static void WriteBytes(string filePath, byte[] byteArray)
        {
            // FileMode.Create replaces any existing file.
            using (FileStream fileStream = new FileStream(filePath, FileMode.Create))
            {
                using (BinaryWriter writer = new BinaryWriter(fileStream))
                {
                    writer.Write(byteArray);
                }
            }
        }
        public static void WriteXml(string filePath, byte[] byteArray)
        {
            using (var stream= new MemoryStream(byteArray))
            {
                using (XmlReader reader = XmlReader.Create(stream))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // The bytes are parsed as XML first, so plaintext that is not well-formed
                    // throws before anything is saved. The file receives the re-serialized
                    // document, not the raw bytes.
                    xmlDoc.Load(reader);
                    xmlDoc.Save(filePath);
                }
            }
            
        }
        #endregion
    }
}
