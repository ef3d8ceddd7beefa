/*
 * Keeps a license record and a run counter at fixed byte offsets inside a hidden copy of a file
 * from the program's base directory, placed under the common application data folder. SetLicense
 * and GetLicense create that copy on first use through PrepareLicenseStorage, which seeds a 30-day
 * evaluation record and a zero counter. Records are seven pipe-separated fields, encrypted with
 * AES in CBC mode, or Triple DES when AES throws, and stored as Base64.
 * LicenseValidateAndIncrement reads the record, checks run count and expiry, and bumps the
 * counter, while the static licenseChecked flag lets later checks return at once.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using SytaNix;
using Microsoft.Win32;

namespace SytaNix
{
    public static class License
    {
        /// <summary>
        /// Only the first character of field 5 is compared with this value, and a record passes
        /// only when that digit is larger, so "2" and "25" both pass as 2 while "1" fails.
        /// </summary>
        private static float Version = 1.0f;
        /// <summary>
        /// Thrown when the source file is missing; its first 29 characters, the text before " not
        /// found!", are also the storage file name in every path built below.
        /// </summary>
        private static readonly string error = "ProtectIt.CryptoLicensing.dll not found!";

        /// <summary>
        /// Process-wide and never cleared here: once true, SetSessionLicense and
        /// LicenseValidateAndIncrement return true without reading or counting anything.
        /// </summary>
        private static bool licenseChecked = false;

        #region Encryption/Decryption of licenses

        /// <summary>
        /// Used as ASCII bytes for the 128-bit AES key and as UTF-8 bytes for the Triple DES key,
        /// so it and iv must stay 16 single-byte characters.
        /// </summary>
        private static string key = "KEY_PLACEHOLDER_";
        private static string iv = "IV_PLACEHOLDER__";

        /// <summary>
        /// Builds the evaluation record: name, run limit 1000000, expiry 30 days from now, type, a
        /// zeroed code, version digit 2 and today's date. The limit of 1000000 makes
        /// LicenseValidateAndIncrement skip counting, so only the expiry bounds it, and the digit 2
        /// passes the Version check.
        /// </summary>
        private static string GenerateDemoLicense()
        {
            string expirationDateInString;
            var expiration = DateTime.Now;
            expiration = expiration.AddDays(30);
            expirationDateInString = expiration.ToString("yyyy-MM-dd");

            return Encrypt("Not Registered|" + 1000000 + "|" + expirationDateInString + "|Evaluation|0000-0000-0000-0000-0000|2|" + DateTime.Now.ToString("yyyy-MM-dd"));
        }

        /// <summary>
        /// Tests only that the hidden copy exists; its contents are not checked.
        /// </summary>
        internal static bool LicenseStorageExists()
        {
            return File.Exists($@"{Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)}\SytaNix\{error.Substring(0, 29)}");
        }
        /// <summary>
        /// Copies the source file into the SytaNix folder, overwriting any earlier copy, gives it
        /// the source's timestamps and the Hidden attribute, then writes a demo record and a zero
        /// counter. Callers report any failure here as needing an administrative account.
        /// </summary>
        internal static void PrepareLicenseStorage()
        {
            try
            {
                var directory = $@"{Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)}\SytaNix\";
                Directory.CreateDirectory(directory);
                var currentFile = new FileInfo(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + @"\" +
                                               error.Substring(0, 29));
                currentFile.CopyTo(directory + error.Substring(0, 29), true);
                var newFile = new FileInfo(directory + error.Substring(0, 29));
                newFile.CreationTime = currentFile.CreationTime;
                newFile.LastWriteTime = currentFile.LastWriteTime;
                newFile.LastAccessTime = currentFile.LastAccessTime;
                var di = new DirectoryInfo(directory + error.Substring(0, 29));
                File.SetAttributes(newFile.FullName, FileAttributes.Hidden);
                // The copy exists by now, so SetLicense skips its preparation branch and does not
                // re-enter this method.
                SetLicense(GenerateDemoLicense());
                SetExecutionCount(0);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Validates a pasted code and, when it passes, stores it and restarts the run counter. Any
        /// failure, including a missing source file or a rejected code, returns false and leaves
        /// its message in license_error.txt in the current working directory.
        /// </summary>
        public static bool SetLicense(string licenseCode)
        {
            try
            {
                if (!LicenseStorageExists())
                {
                    if (!File.Exists(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + @"\" +
                                     error.Substring(0, 29)))
                    {
                        throw new Exception(error);
                    }
                    else
                    {
                        try
                        {
                            PrepareLicenseStorage();
                        }
                        catch
                        {
                            throw new Exception("Cannot register software. Please run under administrative account to register for the first time use");
                        }
                    }
                }
                licenseCode = licenseCode.Replace("\n", "").Replace("\r", "").Replace(" ", "");
                var licenseInfo = Decrypt(licenseCode);
                // Counting removed pipes gives the separator count: a record such as
                // "a|b|c|d|e|f|g" has 6, meaning seven fields. Decrypt uses the same test.
                if (licenseInfo.Length - licenseInfo.Replace("|", "").Length != 6)
                {
                    throw new Exception("invalid license code");
                }

                if (float.Parse(licenseInfo.Split('|')[5].Substring(0, 1)) <= Version)
                {
                    throw new Exception("license code is for another version of SytaNix");
                }

                // Field 6 is an issue date; adding a year and comparing with PdfParser.ReleaseDate
                // rejects codes issued more than a year before that release. Parsing follows the
                // current culture.
                if (DateTime.Parse(licenseInfo.Split('|')[6]).AddYears(1) < PdfParser.ReleaseDate)
                {
                    throw new Exception("license code is not valid for this version of SytaNix");
                }

                // The re-encrypted Base64 text is sized to the fixed 1024-byte slot; shorter text
                // gets zero padding that GetLicense trims.
                var encodedLicenseInfo = Encoding.UTF8.GetBytes(Encrypt(licenseInfo));
                Array.Resize(ref encodedLicenseInfo, 1024);
                WriteLicense(encodedLicenseInfo);
                SetExecutionCount(0);
                return true;
            }
            catch (Exception ex)
            {
                File.WriteAllText("license_error.txt", "Error: " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Accepts a bulk code for this process only, without touching stored data. After the same
        /// format, version and issue-date checks as SetLicense, it needs type oem, enterprise or
        /// server in any letter case and an expiry after now; success sets licenseChecked. Every
        /// failure, parse errors included, returns false.
        /// </summary>
        public static bool SetSessionLicense(string licenseCode)
        {
            try
            {
                if (licenseChecked)
                    return true;
                licenseCode = licenseCode.Replace("\n", "").Replace("\r", "").Replace(" ", "");
                var licenseInfo = Decrypt(licenseCode);
                if (licenseInfo.Length - licenseInfo.Replace("|", "").Length != 6)
                {
                    return false;
                }

                if (float.Parse(licenseInfo.Split('|')[5].Substring(0, 1)) <= Version)
                {
                    return false;
                }

                DateTime releaseDate = DateTime.Parse(licenseInfo.Split('|')[6]);
                if (releaseDate.AddYears(1) < PdfParser.ReleaseDate)
                {
                    return false;
                }

                var licenseArray = licenseInfo.Split('|');
                var licenseType = licenseArray[3];

                // Check if this is a bulk license
                if (licenseType.ToLower() != "oem" && licenseType.ToLower() != "enterprise" && licenseType.ToLower() != "server")
                {
                    return false;
                }

                // Expiry must match yyyy-MM-dd exactly under the invariant culture. It parses to
                // midnight, so the code stops passing at the start of the expiry day.
                DateTime expiryDate = DateTime.ParseExact(licenseArray[2], "yyyy-MM-dd", CultureInfo.InvariantCulture);
                if (DateTime.Now < expiryDate)
                {
                    licenseChecked = true;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Returns the decrypted stored record, preparing storage first when missing. On failure it
        /// returns a plain message with no pipes, so LicenseValidateAndIncrement fails when
        /// indexing its fields and returns false.
        /// </summary>
        internal static string GetLicense()
        {
            try
            {
                if (!LicenseStorageExists())
                {
                    try
                    {
                        PrepareLicenseStorage();
                    }
                    catch
                    {
                        return "Cannot register software. Please run under administrative account to register for the first time use";
                    }
                }
                var encodedLicenseInfo = ReadLicense();
                // Walks back past the zero padding to the last non-zero byte; the resize keeps
                // everything up to it.
                var lastByte = encodedLicenseInfo.Length - 1;
                for (; lastByte >= 0; lastByte--)
                {
                    if (encodedLicenseInfo[lastByte] != 0)
                        break;
                }
                Array.Resize(ref encodedLicenseInfo, lastByte + 1);
                return Decrypt(Encoding.Default.GetString(encodedLicenseInfo));
            }
            catch
            {
                return "Could not get license information";
            }
        }
        /// <summary>
        /// Fields 1 and 2 give the run limit and expiry. A run passes while the stored count is
        /// below the limit and now is before expiry. Limits under 1000000 are counted: with limit 5
        /// and count 4 the call passes and stores 5, and the next fails because 5 &lt; 5 is false.
        /// Limits of 1000000 or more are not counted and set licenseChecked instead.
        /// </summary>
        internal static bool LicenseValidateAndIncrement()
        {
            try
            {
                if (licenseChecked)
                    return true;
                var licenseInfo = GetLicense();
                var licenseArray = licenseInfo.Split('|');
                int licenseCounter = int.Parse(licenseArray[1]);
                DateTime licenseDate = DateTime.ParseExact(licenseArray[2], "yyyy-MM-dd", CultureInfo.InvariantCulture);
                int executions = GetExecutionCount();

                if (executions < licenseCounter && DateTime.Now < licenseDate)
                {
                    if (licenseCounter < 1000000)
                    {
                        SetExecutionCount(executions + 1);
                    }
                    else
                    {
                        licenseChecked = true;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Reads the counter in machine byte order, as SetExecutionCount writes it; bytes missing
        /// past the file's end stay zero, so a short file reads as 0.
        /// </summary>
        internal static int GetExecutionCount()
        {
            return BitConverter.ToInt32(ReadCount(), 0);
        }
        private static void SetExecutionCount(int count)
        {
            WriteCount(BitConverter.GetBytes(count));
        }
        private static void WriteLicense(byte[] data)
        {
            // Open needs the file to exist; the record slot spans bytes 11736 to 12759, well
            // before the counter at 27894, and ReadLicense uses the same offset.
            using (Stream stream = new FileStream($@"{Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)}\SytaNix\{error.Substring(0, 29)}", FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
            {
                stream.Seek(11736, SeekOrigin.Begin);
                stream.Write(data, 0, data.Length);
            }
        }
        private static byte[] ReadLicense()
        {
            using (Stream stream = new FileStream($@"{Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)}\SytaNix\{error.Substring(0, 29)}", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Seek(11736, SeekOrigin.Begin);
                var data = new byte[1024];
                // Any tail the file cannot fill stays zero and is trimmed in GetLicense.
                stream.Read(data, 0, data.Length);
                return data;
            }
        }
        private static void WriteCount(byte[] data)
        {
            // OpenOrCreate makes the file if needed, and seeking past the end extends it so the
            // counter lands where ReadCount looks.
            using (Stream stream = new FileStream($@"{Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)}\SytaNix\{error.Substring(0, 29)}", FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
            {
                stream.Seek(27894, SeekOrigin.Begin);
                stream.Write(data, 0, data.Length);
            }
        }
        private static byte[] ReadCount()
        {
            using (Stream stream = new FileStream($@"{Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)}\SytaNix\{error.Substring(0, 29)}", FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Seek(27894, SeekOrigin.Begin);
                var data = new byte[4];
                stream.Read(data, 0, data.Length);
                return data;
            }
        }

        /// <summary>
        /// AES comes first; if it throws, as RijndaelManaged does under an enforced FIPS policy,
        /// Triple DES is used. Decrypt falls back the same way, so both paths must share the key.
        /// </summary>
        private static string Encrypt(string text)
        {
            try
            {
                return EncryptNonFips(text);
            }
            catch
            {
                return EncryptFips(text);
            }
        }

        private static string EncryptNonFips(string text)
        {
            byte[] encrypted;

            using (MemoryStream msEncrypt = new MemoryStream())
            {
                using (RijndaelManaged aes = new RijndaelManaged())
                {
                    aes.KeySize = 128;
                    aes.BlockSize = 128;
                    // Zero padding leaves trailing NUL bytes after decryption, which
                    // DecryptNonFips trims.
                    aes.Padding = PaddingMode.Zeros;
                    aes.Mode = CipherMode.CBC;
                    aes.IV = Encoding.ASCII.GetBytes(iv);
                    using (ICryptoTransform encryptor = aes.CreateEncryptor(Encoding.ASCII.GetBytes(key), aes.IV))
                    {
                        byte[] data = Encoding.UTF8.GetBytes(text);

                        using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                        {
                            csEncrypt.Write(data, 0, data.Length);
                            csEncrypt.FlushFinalBlock();
                            encrypted = msEncrypt.ToArray();
                        }
                    }
                }
            }
            return Convert.ToBase64String(encrypted);
        }

        private static string EncryptFips(string text)
        {
            byte[] encrypted;
            byte[] inputBuffer = Encoding.UTF8.GetBytes(text);
            var keyArray = Encoding.UTF8.GetBytes(key);
            using (TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider()
            {
                Key = keyArray,
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7,
            })
            {
                using (ICryptoTransform cTransform = tdes.CreateEncryptor())
                {
                    encrypted = cTransform.TransformFinalBlock(inputBuffer, 0, inputBuffer.Length);
                    tdes.Clear();
                    return Convert.ToBase64String(encrypted, 0, encrypted.Length);
                }
            }
        }
        private static string DecryptFips(string text)
        {
            try
            {
                byte[] decrypted;
                byte[] inputBuffer = Convert.FromBase64String(text);
                var keyArray = Encoding.UTF8.GetBytes(key);
                using (TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider()
                {
                    Key = keyArray,
                    Mode = CipherMode.ECB,
                    Padding = PaddingMode.PKCS7,
                })
                {
                    using (ICryptoTransform cTransform = tdes.CreateDecryptor())
                    {
                        decrypted = cTransform.TransformFinalBlock(inputBuffer, 0, inputBuffer.Length);
                        tdes.Clear();
                        return Encoding.UTF8.GetString(decrypted).Trim('\0');
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Checks the AES result for six pipes, because a wrong key under zero padding usually
        /// yields garbage rather than an exception. On failure, codes with the fixed prefix below
        /// keep the AES text, others go to Triple DES; an AES exception also falls to Triple DES,
        /// whose own exceptions reach the caller.
        /// </summary>
        private static string Decrypt(string text)
        {
            string decryptedLicense = "";
            try
            {
                decryptedLicense = DecryptNonFips(text);
                if (decryptedLicense.Length - decryptedLicense.Replace("|", "").Length != 6)
                {
                    if (text.StartsWith("5spJ5wbn/JFJLS4KDP79eYsfPAZpKhxXlJeJghCvrUBbkVFGk++A/ZBMQDzbk4Rx1S5SrR5DcQR"))
                    {
                        // A "01-01-2100" date becomes "2100-01-01" to fit the yyyy-MM-dd parsing
                        // elsewhere, and today's date is appended, so a record with five pipes
                        // gains its sixth.
                        decryptedLicense = decryptedLicense.Replace("01-01-2100", "2100-01-01") + "|" + DateTime.Now.ToString("yyyy-MM-dd");

                    }
                    else
                    {
                        decryptedLicense = DecryptFips(text);
                    }
                }
            }
            catch (Exception ex)
            {
                decryptedLicense = DecryptFips(text);
            }
            return decryptedLicense;
        }
        private static string DecryptNonFips(string text)
        {
            try
            {
                byte[] data;
                int decryptedByteCount = 0;
                using (MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(text)))
                {
                    using (RijndaelManaged aes = new RijndaelManaged())
                    {
                        aes.KeySize = 128;
                        aes.BlockSize = 128;
                        aes.Padding = PaddingMode.Zeros;
                        aes.Mode = CipherMode.CBC;
                        using (ICryptoTransform decryptor = aes.CreateDecryptor(Encoding.ASCII.GetBytes($@"{key}"), Encoding.ASCII.GetBytes($@"{iv}")))
                        {
                            using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                            {
                                data = new byte[memoryStream.Length];
                                decryptedByteCount = cryptoStream.Read(data, 0, data.Length);
                                return Encoding.UTF8.GetString(data, 0, decryptedByteCount).Trim('\0');
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        #endregion
    }
}
