/*
 * Converts values between types: untyped enumerables to typed lists, bools to a tri-state, version
 * strings to integers, images to and from byte arrays or Base64, and database cell values to
 * strings and numbers. For database cell values, DBNull stands for a missing value. The image
 * converters catch failures and rethrow them with the inner message appended. Only ToImage keeps
 * ArgumentException as its own type. The one shared state is the lazily built ImageConverter that
 * ToByteArray uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using nsEnums;

namespace nsCommon
{
    public static class ConvertValue
    {
        private static ImageConverter _imageConverter;

        private static ImageConverter ImageConverter
        {
            get
            {
                // Created lazily and shared; not guarded against concurrent first use.
                if (_imageConverter == null)
                    _imageConverter = new ImageConverter();

                return _imageConverter;
            }
        }

        // http://stackoverflow.com/questions/5756760/converting-ienumerable-to-listt
        public static List<T> ToList<T>(this IEnumerable enumerable)
        {
            var list = new List<T>();

            // The foreach casts each element to T, so an element of another type throws
            // InvalidCastException partway through filling the list.
            foreach (T t in enumerable)
                list.Add(t);

            return list;
        }

        public static TriState ToTriState(this bool value)
        {
            return value ? TriState.True : TriState.False;
        }

        // http://stackoverflow.com/questions/3132340/converting-a-version-string-to-something-numeric
        public static int VersionToInt32(this string version)
        {
            // Example: "1.2.3" gives 123. Only FormatException is rewrapped; a number too large
            // for an int throws OverflowException, which passes through unchanged.
            try
            {
                // Dots are simply removed, so "1.10" and "11.0" both give 110.
                return Convert.ToInt32(version.Replace(".", string.Empty));
            }
            catch (FormatException)
            {
                throw new Exception("Číslo verzie môže pozostávať iba z číslic a bodiek");
            }
        }

        public static Image ToImage(this byte[] byteArray)
        {
            try
            {
                // GDI+ needs the source stream for the image's lifetime, so this stream is left
                // open for the returned image.
                var memoryStream = new MemoryStream(byteArray);
                return Image.FromStream(memoryStream);
            }
            catch (ArgumentException ex)
            {
                // Rethrowing as ArgumentException keeps "bytes are not an image" distinguishable
                // from other failures for callers.
                throw new ArgumentException("Chyba pri konverzii poľa bytov na obrázok - pole bytov nereprezentuje obrázok\n\n" + ex.Message);
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri konverzii poľa bytov na obrázok\n\n" + ex.Message);
            }
        }

        public static byte[] ToByteArray(this Image image)
        {
            try
            {
                // The converter's object result is cast straight to byte[]; a failure in either
                // step ends in the generic catch below.
                return (byte[])ImageConverter.ConvertTo(image, typeof(byte[]));
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri konverzii obrázku na pole bytov\n\n" + ex.Message);
            }
        }

        public static string ToBase64String(this Image image, ImageFormat format)
        {
            try
            {
                using (var memoryStream = new MemoryStream())
                {
                    // The format decides the bytes that are encoded; for example, ImageFormat.Png
                    // yields PNG data, which Base64 turns into 4 characters per 3 bytes.
                    image.Save(memoryStream, format);

                    return Convert.ToBase64String(memoryStream.ToArray());
                }
            }
            catch (Exception ex)
            {
                // No separator before the inner message, unlike the other methods.
                throw new Exception("Chyba pri konverzii obrázku na Base64 formát." + ex.Message);
            }
        }


        public static string ToInvariantString(this object obj)
        {
            if (obj == null)
                return null;

            // IConvertible is tried first so numbers and dates format with invariant culture.
            if (obj is IConvertible)
                return ((IConvertible)obj).ToString(Common.DefaultCultureInfo);

            // This branch only sees types that are formattable but not convertible, such as
            // TimeSpan; a null format string means the type's default format.
            if (obj is IFormattable)
                return ((IFormattable)obj).ToString(null, Common.DefaultCultureInfo);

            // Other objects fall back to their own ToString, which ignores the invariant culture.
            return obj.ToString();
        }

        public static string ToStringDealWithDbNull(this object value)
        {
            // DBNull maps to the type's neutral value throughout: empty string, 0 or false; a
            // plain null still goes to Convert.
            if (value == DBNull.Value)
                return string.Empty;

            return Convert.ToString(value);
        }

        public static int ToInt(this object value)
        {
            if (value == DBNull.Value)
                return 0;

            // A plain null also gives 0 through Convert. A double is rounded half to even, so 2.5
            // gives 2 and 3.5 gives 4. A string is parsed with the current culture, not the
            // invariant one.
            return Convert.ToInt32(value);
        }

        public static decimal ToDecimal(this object value)
        {
            if (value == DBNull.Value)
                return 0;

            return Convert.ToDecimal(value);
        }

        public static float ToFloat(this string value)
        {
            // Unlike the other converters, this one does not handle DBNull or null; it throws on
            // bad input.
            return float.Parse(value, Common.DefaultCultureInfo.NumberFormat);
        }

        public static double ToDouble(this object value)
        {
            if (value == DBNull.Value)
                return 0;

            // Passing the invariant culture means a string "1.5" parses as 1.5 on any machine,
            // unlike ToInt, ToDecimal and ToBool, which read strings with the current culture.
            return Convert.ToDouble(value, Common.DefaultCultureInfo);
        }


        public static bool ToBool(this object value)
        {
            if (value == DBNull.Value)
                return false;

            // A string must read "True" or "False" in any letter case; a number converts to true
            // when it is non-zero.
            return Convert.ToBoolean(value);
        }

        public static TEnum ToEnum<TEnum>(this string value) where TEnum : struct, IFormattable, IConvertible, IComparable
        {
            // Parsing is case-sensitive and throws for unknown names.
            return (TEnum)Enum.Parse(typeof(TEnum), value);
        }

        public static string ToString<TKey, TValue>(this Dictionary<TKey, TValue>.KeyCollection keyCollection, string delimiter)
        {
            var result = string.Empty;

            // The delimiter goes in only once result is non-empty. Keys "a" and "b" with ", " give
            // "a, b", but keys "" and "b" give just "b".
            foreach (var key in keyCollection)
                result += (!Common.IsNullOrEmpty(result) ? delimiter : string.Empty) + key.ToString();

            return result;
        }

        public static string ToString<TKey, TValue>(this Dictionary<TKey, TValue>.ValueCollection valueCollection, string delimiter)
        {
            var result = string.Empty;

            foreach (var value in valueCollection)
                result += (!Common.IsNullOrEmpty(result) ? delimiter : string.Empty) + value.ToString();

            return result;
        }

        // http://stackoverflow.com/questions/8696972/how-to-return-a-c-sharp-dictionary-as-a-string
        public static string ToString<TKey, TValue>(this Dictionary<TKey, TValue> dictionary,
                                                    string keyValueConnector, string delimiter)
        {
            var result = string.Empty;

            // Pairs follow the dictionary's enumeration order. For example, {a:1, b:2} with "="
            // and ";" gives "a=1;b=2". A null value throws at Value.ToString().
            foreach (var kvp in dictionary)
                result += (!Common.IsNullOrEmpty(result) ? delimiter : string.Empty) + kvp.Key.ToString() + keyValueConnector
                          + kvp.Value.ToString();

            return result;
        }

        // http://stackoverflow.com/questions/4404022/how-to-clone-a-llistt
        public static Dictionary<TKey, TValue> CloneTo<TKey, TValue>(this Dictionary<TKey, TValue> original)
        {
            // Shallow copy: keys and values are shared with the original; the comparer is not
            // copied.
            return original.Select(value => value)
                            .ToDictionary(value => value.Key, value => value.Value);
        }
    }
}
