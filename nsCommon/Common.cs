/*
 * Static helpers, mostly extension methods, used across the program: text hashing, TripleDES
 * encryption of byte arrays, XML serialization to strings and files, conversion between byte
 * arrays and separated number lists, string cleanup and validation, random names, a file-lock
 * probe, expression evaluation and opening a file in its default program. The methods are
 * independent, except for three chains: ComputeNumericHash builds on ComputeHash, ComputeHash
 * relies on IsRegularCharacter and IsRegularDigit, and RemoveAllProhibitedCharsForVariableName
 * chains the two removal methods. Every call shares two static instances: one symmetric algorithm
 * for Encrypt and Decrypt, and one DataTable for Evaluate. Many methods rethrow failures as a
 * plain Exception with the inner message appended.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using nsEnums;

namespace nsCommon
{
    public static class Common
    {
        /// <summary>
        /// Shared by Encrypt and Decrypt; each call hands its own key and vector to CreateEncryptor
        /// or CreateDecryptor.
        /// </summary>
        private static SymmetricAlgorithm _symmetricCryptoService = new TripleDESCryptoServiceProvider();
        /// <summary>
        /// An empty table kept only so Evaluate can call its Compute method; nothing here fills it.
        /// </summary>
        private static DataTable _evaluator = new DataTable();
        /// <summary>
        /// UTF-8 is used for the hashing input and for every XML string and file below.
        /// </summary>
        public static Encoding DefaultEncoding => System.Text.Encoding.UTF8;

        /// <summary>
        /// IsNumber parses strings with this culture, so '.' is the decimal point and ',' the group
        /// separator whatever the user's locale.
        /// </summary>
        public static CultureInfo DefaultCultureInfo => CultureInfo.InvariantCulture;

        /// <summary>
        /// Returns outputLength characters of the Base64 form of a hash of the UTF-8 text, using
        /// the smallest algorithm whose output is long enough, with characters rewritten so the
        /// result holds only ASCII letters and digits and starts with a letter.
        /// </summary>
        public static string ComputeHash(this string text, int outputLength)
        {
            try
            {
                var inputBytes = DefaultEncoding.GetBytes(text);

                HashAlgorithm hashAlgorithm;

                // Each threshold is the Base64 length of that digest: MD5's 16 bytes give 24
                // characters, SHA-1's 20 give 28, SHA-256's 32 give 44, SHA-384's 48 give 64 and
                // SHA-512's 64 give 88, so the Substring below has enough characters for any
                // non-negative length.
                if (outputLength <= 24)
                    hashAlgorithm = new MD5CryptoServiceProvider();
                else if (outputLength <= 28)
                    hashAlgorithm = new SHA1Managed();
                else if (outputLength <= 44)
                    hashAlgorithm = new SHA256Managed();
                else if (outputLength <= 64)
                    hashAlgorithm = new SHA384Managed();
                else if (outputLength <= 88)
                    hashAlgorithm = new SHA512Managed();
                else
                    throw new Exception("Výpočet hash-hodnoty dĺžky väčšej ako 88 znakov nie je implementovaný");

                var outputBytes = hashAlgorithm.ComputeHash(inputBytes);

                var computedHash = Convert.ToBase64String(outputBytes).ToCharArray();

                for (var i = 0; i < computedHash.Length; ++i)
                {
                    // Raises the character code by 26 until it is an ASCII letter, or a digit at
                    // any position but the first: '+' (43) becomes 'E' (69), '/' (47) becomes 'I',
                    // '=' padding (61) becomes 'W', and a leading '0' (48) becomes 'J'.
                    while (!computedHash[i].IsRegularCharacter() && !(i > 0 && computedHash[i].IsRegularDigit()))
                        computedHash[i] += (char)26;
                }

                // A negative outputLength makes Substring throw, which comes out through the catch
                // below.
                return new string(computedHash).Substring(0, outputLength);
            }
            catch (Exception ex)
            {
                // Wraps every failure, including the over-88 check above, keeping only the inner
                // message text.
                throw new Exception("Chyba pri vypočítavaní hash-hodnoty\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// With int.MaxValue as the bound, ten digits minus one gives a nine-digit value from 0 to
        /// 999999999, leading zeros allowed.
        /// </summary>
        public static int ComputeNumericHash(this string text)
        {
            return ComputeNumericHash(text, int.MaxValue);
        }

        /// <summary>
        /// Turns ComputeHash into a non-negative number that has one digit fewer than
        /// maxHashNumber, so a bound of 1000 yields three digits and a value from 0 to 999.
        /// </summary>
        public static int ComputeNumericHash(this string text, int maxHashNumber)
        {
            try
            {
                // A bound from 0 to 9 has one digit, so zero characters are hashed and
                // Convert.ToInt64 below fails on the empty string, reaching the caller wrapped.
                var computedHash = ComputeHash(text, maxHashNumber.ToString().Length - 1).ToCharArray();

                for (var i = 0; i < computedHash.Length; ++i)
                {
                    // Letters are pushed up by 10 until they are digits; char addition wraps past
                    // 0xFFFF back to small codes, and because the step equals the width of the '0'
                    // to '9' range, the sequence cannot skip over it, so the loop ends.
                    while (!computedHash[i].IsRegularDigit())
                        computedHash[i] += (char)10;
                }

                var computedHashNumber = Convert.ToInt64(new string(computedHash));

                // Brings the value below int.MaxValue by repeated subtraction; for the default
                // bound the nine-digit value is already below it.
                for (; computedHashNumber > 2147483647L; computedHashNumber -= 2147483647L)
                { }

                if (computedHashNumber > maxHashNumber)
                    throw new Exception("Vygenerovaná hodnota je väčšia, ako zadaná maximálna hodnota");

                if (computedHashNumber < 0)
                    throw new Exception("Vygenerovaná hodnota je menšia ako nula");

                return (int)computedHashNumber;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri vypočítavaní číselnej hash-hodnoty\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// TripleDES takes a 16- or 24-byte key and an 8-byte vector; CreateEncryptor checks them
        /// before SymmetricTransform's try, so bad sizes raise the library's own exception, not the
        /// wrapped one.
        /// </summary>
        public static byte[] Encrypt(this byte[] input, byte[] key, byte[] vector)
        {
            return SymmetricTransform(input, _symmetricCryptoService.CreateEncryptor(key, vector));
        }

        /// <summary>
        /// Gives back the plaintext only with the same key and vector used by Encrypt; a wrong key
        /// typically shows up as a padding error reported by SymmetricTransform's catch.
        /// </summary>
        public static byte[] Decrypt(this byte[] input, byte[] key, byte[] vector)
        {
            return SymmetricTransform(input, _symmetricCryptoService.CreateDecryptor(key, vector));
        }

        /// <summary>
        /// Pushes the whole input through the transform into memory; with the default padding,
        /// encrypting 5 bytes yields 8 and encrypting 8 yields 16.
        /// </summary>
        private static byte[] SymmetricTransform(this byte[] input, ICryptoTransform cryptoTransform)
        {
            try
            {
                using (var memoryStream = new MemoryStream())
                using (var cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
                {
                    cryptoStream.Write(input, 0, input.Length);
                    // Writes the final padded block; without it the last block would be missing
                    // from what ToArray returns.
                    cryptoStream.FlushFinalBlock();

                    return memoryStream.ToArray();
                }
            }
            catch (Exception)
            {
                // The inner exception's message is dropped here, unlike in the other wrapping
                // methods.
                throw new Exception("Chyba pri kryptovaní alebo dekryptovaní zadanej hodnoty");
            }
        }

        /// <summary>
        /// Serializes with an XmlSerializer for the runtime type of obj; a null obj fails on
        /// GetType and comes out through the catch.
        /// </summary>
        public static string WriteToXmlString(this object obj)
        {
            try
            {
                var xmlSerializer = new XmlSerializer(obj.GetType());

                using (var memoryStream = new MemoryStream())
                using (TextWriter streamWriter = new StreamWriter(memoryStream, DefaultEncoding))
                {
                    xmlSerializer.Serialize(streamWriter, obj);
                    // Closing flushes the writer's buffered text into memoryStream before ToArray
                    // reads it; ToArray still works on a closed MemoryStream.
                    streamWriter.Close();

                    // Encoding.UTF8 makes the writer emit a byte-order mark, so the returned
                    // string begins with U+FEFF; ReadFromXmlString re-encodes it as the leading
                    // bytes the XML reader accepts as a mark.
                    return DefaultEncoding.GetString(memoryStream.ToArray());
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri zapisovaní objektu do XML reťazca.\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Reads back text such as WriteToXmlString produces; the root element must match what
        /// XmlSerializer expects for T.
        /// </summary>
        public static T ReadFromXmlString<T>(this string xmlString)
        {
            try
            {
                var xmlSerializer = new XmlSerializer(typeof(T));

                using (var memoryStream = new MemoryStream(DefaultEncoding.GetBytes(xmlString)))
                {
                    return (T)xmlSerializer.Deserialize(memoryStream);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri čítaní objektu z XML reťazca\n\n" + ex.Message);
            }
        }

        public static void WriteToXmlFile(this object obj, string xmlFileName)
        {
            try
            {
                var xmlSerializer = new XmlSerializer(obj.GetType());

                // Passing false for append creates or overwrites the file.
                using (TextWriter streamWriter = new StreamWriter(xmlFileName, false, DefaultEncoding))
                {
                    xmlSerializer.Serialize(streamWriter, obj);
                    streamWriter.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri zapisovaní objektu do XML súboru\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Not an extension method; T must match the type that was serialized into the file.
        /// </summary>
        public static T ReadFromXmlFile<T>(string xmlFileName)
        {
            try
            {
                var xmlSerializer = new XmlSerializer(typeof(T));

                using (TextReader streamReader = new StreamReader(xmlFileName, DefaultEncoding))
                {
                    var obj = (T)xmlSerializer.Deserialize(streamReader);
                    streamReader.Close();

                    return obj;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri čítaní objektu z XML súboru\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Parses a separated list of decimal bytes, so "10, 20,255" with ',' gives {10, 20, 255};
        /// items are trimmed, and an empty string, an empty item or a value outside 0 to 255 fails
        /// through the catch.
        /// </summary>
        public static byte[] GetBytesFromNumbersInString(this string input, char separator)
        {
            try
            {
                var ret = new List<byte>();

                foreach (var byteString in input.Split(separator))
                {
                    var val = Convert.ToInt32(byteString.Trim());

                    if (val < 0 || val > 255)
                        throw new Exception("Číslo musí mať hodnotu v intervale 0 - 255");

                    ret.Add((byte)val);
                }

                return ret.ToArray();
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri parsovaní reťazca s číslami do poľa bytov\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Writes the form the parser above reads back: {1, 2, 3} with ',' gives "1, 2, 3", and an
        /// empty array gives an empty string.
        /// </summary>
        public static string GetNumbersInStringFromBytes(this byte[] input, char separator)
        {
            try
            {
                var ret = string.Empty;

                // The separator and a space go before every item but the first, which is spotted
                // by ret still being empty.
                foreach (var val in input)
                    ret += (ret == string.Empty ? string.Empty : separator + " ") + val.ToString();

                return ret;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri parsovaní poľa bytov do reťazca s číslami\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Only ASCII letters count, so accented letters return false.
        /// </summary>
        public static bool IsRegularCharacter(this char c)
        {
            return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z');
        }

        /// <summary>
        /// Only ASCII '0' to '9'; other Unicode digits return false.
        /// </summary>
        public static bool IsRegularDigit(this char c)
        {
            return c >= '0' && c <= '9';
        }

        public static string RemoveDiacritism(this string text)
        {
            try
            {
                // diacritism was suggested to be removed in Stackoverflow question
                // http://stackoverflow.com/questions/8077420/how-to-remove-diacritical-accents-characters-eg-%C7%BD-%C5%A1-%C7%8E-%C4%83-%C3%AE-%C4%95-with-c
                var normalizedString = text.Normalize(NormalizationForm.FormD);
                // FormD splits a letter such as 'č' into 'c' plus a combining mark; the marks are
                // dropped and FormC recomposes the rest, so "Číslo" becomes "Cislo".
                var stringBuilder = new StringBuilder();

                for (var i = 0; i < normalizedString.Length; i++)
                {
                    if (CharUnicodeInfo.GetUnicodeCategory(normalizedString[i]) != UnicodeCategory.NonSpacingMark)
                        stringBuilder.Append(normalizedString[i]);
                }

                return stringBuilder.ToString().Normalize(NormalizationForm.FormC);
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri odstraňovaní diakritiky z reťazca.\n\n" + ex.Message);
            }
        }

        public static string RemoveNonAlphanumericChars(this string Text)
        {
            try
            {
                // Keeps ASCII letters, digits, underscore and hyphen; the hyphen is literal
                // because it stands last in the class.
                var regex = new Regex(@"[^a-zA-Z0-9_-]");

                return regex.Replace(Text, "");
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri odstraňovaní ne-alfanumerických znakov z reťazca.\n\n" + ex.Message);
            }
        }

        public static string RemoveAllProhibitedCharsForVariableName(this string Text)
        {
            // Diacritics go first so accented letters survive as their base letter: "Číslo 1"
            // yields "Cislo1", whereas the reverse order would give "slo1".
            return Text.RemoveDiacritism().RemoveNonAlphanumericChars();
        }

        // http://en.dotnet-snippets.com/snippet/generate-a-random-string/85
        public static string GenerateRandomString(int length)
        {
            // Seeded from the clock's tick count.
            var seed = new Random((int)DateTime.Now.Ticks);
            var generatedText = new StringBuilder();
            char newCharacter;

            for (var i = 0; i < length; i++)
            {
                // 26 * NextDouble() + 65 lies in [65, 91), so the floor is 65 to 90, the codes of
                // 'A' to 'Z'.
                newCharacter = Convert.ToChar(Convert.ToInt32(Math.Floor(26 * seed.NextDouble() + 65)));
                generatedText.Append(newCharacter);
            }

            // string is converted to lowercase because there is a bug in sqlite in case of agregating tables
            // having a name beginning with a number - the agregation does not work correctly
            // agregated table then contains only name of the newly created table without its column's names
            // and column's types
            return generatedText.ToString().ToLower();
        }

        // http://stackoverflow.com/questions/876473/is-there-a-way-to-check-if-a-file-is-in-use
        public static bool IsFileLocked(string fileName)
        {
            // Returns true when the file exists but cannot be opened for reading and writing with
            // no sharing, and false for a missing file.
            FileStream fileStream = null;

            try
            {
                if (!File.Exists(fileName))
                    return false;

                // FileShare.None fails while any other handle is open on the file, which is the
                // signal this probe uses.
                fileStream = File.Open(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
                // the file is unavailable because it is:
                // still being written to
                // or being processed by another thread
                // or does not exist (has already been processed)
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return true;
            }
            finally
            {
                // The probe's own stream is closed at once so the check itself does not leave the
                // file locked.
                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream.Dispose();
                }
            }

            return false;
        }

        // http://stackoverflow.com/questions/314955/mathematical-expression-parsing-in-net-c
        // with protection against divide by zero
        public static object Evaluate(this string expression)
        {
            // DataTable.Compute on the shared table evaluates the text, so "2 * (3 + 4)" gives 14;
            // only DivideByZeroException becomes null, and other evaluation errors reach the
            // caller unwrapped.
            try
            {
                return _evaluator.Compute(expression, null);
            }
            catch (DivideByZeroException)
            {
                return null;
            }
        }

        public static bool IsNullOrEmpty(this string text)
        {
            return string.IsNullOrEmpty(text);
        }

        public static bool IsNullOrWhiteSpace(this string text)
        {
            return string.IsNullOrWhiteSpace(text);
        }

        // http://stackoverflow.com/questions/1749966/c-sharp-how-to-determine-whether-a-type-is-a-number
        public static bool IsNumber(this object value)
        {
            // True for any boxed built-in numeric type, or for a string that parses with
            // NumberStyles.Number in the invariant culture: "-1,234.5" passes, "1e5" and "1 234"
            // do not, and null or a char gives false.
            double tmpDouble;

            return value is sbyte
                || value is byte
                || value is short
                || value is ushort
                || value is int
                || value is uint
                || value is long
                || value is ulong
                || value is float
                || value is double
                || value is decimal
                || value is string && double.TryParse((string)value,
                                                      NumberStyles.Number,
                                                      DefaultCultureInfo,
                                                      out tmpDouble);
        }

        /// <summary>
        /// Works on the type's full name.
        /// </summary>
        public static string ShortElementType(this Type type) => ShortElementType(type.ToString());

        /// <summary>
        /// Keeps the text after the last dot, or all of it when there is none, then removes one
        /// leading "Meta": "App.MetaButton" gives "Button" and "Metadata" gives "data".
        /// </summary>
        public static string ShortElementType(this string type) => Regex.Replace(type.Substring(type.LastIndexOf('.') + 1), @"^Meta", string.Empty);

        // these methods are not in BaseControl, because they must be accessible without creation of BaseControl objects
        public static void ExportToExcel(this DataTable dataTable, string filePath) => ExcelFiles.CreateExcelDocument(dataTable, filePath);

        public static bool IsValidEmail(this string email)
        {
            return Regex.IsMatch(email, @"^[\w!#$%&'*+\-/=?\^_`{|}~]+(\.[\w!#$%&'*+\-/=?\^_`{|}~]+)*@((([\-\w]+\.)+[a-zA-Z]{2,4})|(([0-9]{1,3}\.){3}[0-9]{1,3}))$");
        }

        /// <summary>
        /// Drops each character in the platform's invalid file-name set, which is larger on Windows
        /// than on Unix.
        /// </summary>
        public static string RemoveInvalidCharsFromFileName(this string filename) => new string(filename.Where(c => !Path.GetInvalidFileNameChars().Contains(c)).ToArray());

        /// <summary>
        /// Starts the file in its associated program and returns the Process; the handler is
        /// attached before Start, so even a quick exit raises it.
        /// </summary>
        public static System.Diagnostics.Process OpenFileUsingSystemDefaultProgram(this string filename, EventHandler processExitedEventHandler = null)
        {
            var process = new System.Diagnostics.Process();
            process.StartInfo.FileName = filename;
            // Shows the system error dialog if the file cannot be opened.
            process.StartInfo.ErrorDialog = true;
            // Mono (6.8) looks up xdg-open for a document that is no program but does not start it ("Access
            // denied"): off Windows the file is handed to the desktop's opener itself, with the path's
            // backslashes as the slashes MONO_IOMAP reads them as.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                // The returned Process and its Exited event then belong to xdg-open, not to the
                // program it hands the file to.
                process.StartInfo.FileName = "xdg-open";
                // Quotes keep a path with spaces as one argument.
                process.StartInfo.Arguments = "\"" + filename.Replace('\\', '/') + "\"";
                process.StartInfo.UseShellExecute = false;
            }

            if (processExitedEventHandler != null)
            {
                // Exited is raised only while EnableRaisingEvents is true.
                process.EnableRaisingEvents = true;
                process.Exited += processExitedEventHandler;
            }

            process.Start();

            return process;
        }
    }
}
