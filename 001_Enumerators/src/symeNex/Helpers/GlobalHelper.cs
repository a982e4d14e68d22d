/*
 * Converts loosely typed values, often database results where DBNull stands for null, into
 * strings, numbers, booleans, dates and enums. It also adds text, rounding and date-boundary
 * helpers. Most conversions fall back to "", 0, false, a default or DBNull instead of throwing.
 * The methods build on each other: isNullObject underlies the null checks, toString and toDecimal
 * feed the others, and left and right go through substring.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml;
using symeNex.Enumerators;
using symeNex.Models;

namespace symeNex.Helpers
{
    public static class GlobalHelper
    {
        #region Conversões
        public static bool isNullObject(this object value_)
        {
            return value_ == null || value_ is DBNull;
        }
        public static bool isEmpty(object value_)
        {
            // Empty also covers whitespace text, Guid.Empty and anything numeric equal to zero, so
            // 0, "0" and "0,00" all count as empty.
            return isNullObject(value_) || string.IsNullOrWhiteSpace(value_.ToString()) || value_.Equals(Guid.Empty) || (isNumeric(value_) && toDecimal(value_) == 0);
        }
        public static bool isNumeric(object value_)
        {
            // Commas become dots before parsing, so "1,5" is numeric.
            return !isNullObject(value_) && decimal.TryParse(value_.ToString().Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out _);
        }
        public static string toString(this object value_)
        {
            return isNullObject(value_) ? "" : value_.ToString();
        }
        public static string toString(this object value_, string default_)
        {
            return string.IsNullOrWhiteSpace(toString(value_)) ? default_ : toString(value_);
        }
        public static string toString(this object value_, int length_)
        {
            return left(toString(value_), length_);
        }
        public static string toString(this object value_, CultureInfo culture_)
        {
            return value_ is IFormattable f ? f.ToString(null, culture_) : toString(value_);
        }
        public static decimal toDecimal(this object value_)
        {
            if (isNullObject(value_)) return 0m;
            if (value_ is string s_)
            {
                // aceita "1,5" e "1.5"
                if (!s_.Contains('.')) s_ = s_.Replace(',', '.');
                // Text that fails to parse leaves d_ at 0, which is returned; when the text has a
                // dot, its commas are left as they are.
                decimal.TryParse(s_.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out decimal d_);
                return d_;
            }
            // Non-text values go through Convert, and any conversion failure gives 0.
            try { return Convert.ToDecimal(value_, CultureInfo.InvariantCulture); } catch { return 0m; }
        }
        public static int toInt(this object value_)
        {
            // The cast truncates toward zero, so "2,9" gives 2 and "-2,9" gives -2; a value beyond
            // the int range throws OverflowException.
            return (int)toDecimal(value_);
        }
        public static short toShort(this object value_)
        {
            return (short)toDecimal(value_);
        }
        public static bool toBool(this object value_)
        {
            if (value_ is bool b_) return b_;
            string s_ = toString(value_).Trim().ToUpper();
            // Text TRUE, S or SIM in any case, or a non-zero number, is true; everything else,
            // null included, is false.
            return s_ == "TRUE" || s_ == "S" || s_ == "SIM" || (isNumeric(s_) && toDecimal(s_) != 0);
        }
        public static DateTime toDateTime(this object value_)
        {
            return toDateTime(value_, DateTime.MinValue);
        }
        public static DateTime toDateTime(this object value_, DateTime default_)
        {
            if (value_ is DateTime d_) return d_;
            // Text is parsed with the current culture; anything unparseable yields default_.
            return DateTime.TryParse(toString(value_), out d_) ? d_ : default_;
        }
        /// <summary>
        /// Segundos desde 1970-01-01 (UTC) para data local
        /// </summary>
        public static DateTime toDateTime(long unixSeconds_)
        {
            // LocalDateTime converts the UTC instant to this machine's time zone, so 0 gives the
            // epoch shifted by the local offset.
            return DateTimeOffset.FromUnixTimeSeconds(unixSeconds_).LocalDateTime;
        }
        public static T toEnum<T>(this object value_, T default_ = default(T)) where T : struct, Enum
        {
            if (isNullObject(value_)) return default_;
            if (value_ is T t_) return t_;
            // Names are matched case-insensitively; numeric text skips this branch so it is
            // range-checked below like a number.
            if (value_ is string s_ && !isNumeric(s_))
                return Enum.TryParse(s_.Trim(), true, out t_) ? t_ : default_;
            object e_ = Enum.ToObject(typeof(T), toInt(value_));
            // Numbers not defined in T give default_; for Year, 2 or "2" gives YY and 3 gives
            // default_.
            return Enum.IsDefined(typeof(T), e_) ? (T)e_ : default_;
        }
        /// <summary>
        /// Valor para SqlParameter: null passa a DBNull, enum ao seu número
        /// </summary>
        public static object toDBValue(this object value_)
        {
            if (isNullObject(value_)) return DBNull.Value;
            if (value_ is Enum) return Convert.ToInt32(value_);
            return value_;
        }
        public static object toDBDateTime(this object value_)
        {
            DateTime d_ = toDateTime(value_);
            // Null, unparseable text and DateTime.MinValue all become DBNull.
            return d_ == DateTime.MinValue ? (object)DBNull.Value : d_;
        }
        #endregion

        #region Texto
        public static string left(this string str_, int length_, int start_ = 0)
        {
            return length_ <= 0 ? "" : substring(str_, start_, length_);
        }
        public static string right(this string str_, int length_, int end_ = 0)
        {
            // First end_ characters are cut from the end, then the last length_ of what remains
            // are taken; right("ABCDEF", 2, 1) gives "DE".
            str_ = left(str_, (str_ ?? "").Length - end_);
            return length_ <= 0 ? "" : substring(str_, str_.Length - length_);
        }
        /// <summary>
        /// Parte do texto desde start_; length_ 0 = até ao fim
        /// </summary>
        public static string substring(this string str_, int start_, int length_ = 0)
        {
            str_ = str_ ?? "";
            // A start past the end or a negative length gives "". A negative start is moved to 0,
            // and a length running past the end is cut at the end.
            if (start_ >= str_.Length || length_ < 0) return "";
            start_ = Math.Max(start_, 0);
            return length_ == 0 || start_ + length_ > str_.Length ? str_.Substring(start_) : str_.Substring(start_, length_);
        }
        public static string plicas(this object value_)
        {
            // Inner single quotes are doubled for an SQL literal, so d'Ouro becomes 'd''Ouro'.
            return "'" + toString(value_).Replace("'", "''") + "'";
        }
        public static string aspas(object value_)
        {
            return "\"" + toString(value_) + "\"";
        }
        public static string whenEmpty(this object value_, string default_)
        {
            return toString(value_, default_);
        }
        public static string whenNotEmpty(string value_, string result_, bool emptyIsNull_)
        {
            return string.IsNullOrWhiteSpace(value_) ? (emptyIsNull_ ? null : "") : result_;
        }
        public static string when(string value_, string match_, string result_)
        {
            return value_ == match_ ? result_ : value_;
        }
        public static string prefixo(string value_, string prefixo_)
        {
            return string.IsNullOrWhiteSpace(value_) ? "" : prefixo_ + value_.Trim();
        }
        public static string repeat(string value_, int count_)
        {
            return string.Concat(Enumerable.Repeat(value_, Math.Max(count_, 0)));
        }
        public static string mustStartstWith(this string value_, string prefixo_)
        {
            value_ = toString(value_).Trim();
            return value_.StartsWith(prefixo_, StringComparison.OrdinalIgnoreCase) ? value_ : prefixo_ + " " + value_;
        }
        public static string cantWhenStartstWith(this string value_, string prefixo_)
        {
            value_ = toString(value_).Trim();
            // Removes the prefix and the spaces after it; text without the prefix is returned
            // trimmed.
            return value_.StartsWith(prefixo_, StringComparison.OrdinalIgnoreCase) ? value_.Substring(prefixo_.Length).Trim() : value_;
        }
        public static string numbersOnly(this string value_)
        {
            return new string(toString(value_).Where(char.IsDigit).ToArray());
        }
        public static string WrapInQuotesIfContains(this string value_, string separator_)
        {
            // Quotes inside are doubled only when the text is wrapped, as in CSV fields: a;"b with
            // separator ; becomes "a;""b".
            return value_.Contains(separator_) ? "\"" + value_.Replace("\"", "\"\"") + "\"" : value_;
        }
        public static string cleanInvalidXmlChars(string value_)
        {
            return new string(toString(value_).Where(XmlConvert.IsXmlChar).ToArray());
        }
        /// <summary>
        /// "01234" com 2 decimais = "12.34"
        /// </summary>
        public static string InsertDecimals(string value_, int decimals_)
        {
            // Non-numeric text counts as 0, giving "0.00" for two decimals; the invariant culture
            // keeps the dot as the decimal mark.
            return (toDecimal(value_) / (decimal)Math.Pow(10, decimals_)).ToString("F" + decimals_, CultureInfo.InvariantCulture);
        }
        public static bool isIn<T>(T value_, T[] list_)
        {
            return list_ != null && list_.Contains(value_);
        }
        #endregion

        #region Valores
        public static decimal round(this decimal value_, int decimals_)
        {
            // Midpoints round away from zero: 2.345 gives 2.35 and -2.345 gives -2.35, where
            // banker's rounding would give 2.34.
            return Math.Round(value_, decimals_, MidpointRounding.AwayFromZero);
        }
        public static decimal positive(this decimal value_)
        {
            return Math.Abs(value_);
        }
        public static decimal whenNegative(decimal value_, decimal default_)
        {
            return value_ < 0 ? default_ : value_;
        }
        public static decimal getPercentageValue(this decimal value_, decimal percentage_, int decimals_ = 2)
        {
            // 200 at 23 gives 200 * 23 / 100 = 46.00.
            return round(value_ * percentage_ / 100m, decimals_);
        }
        /// <summary>
        /// Valor sem a taxa (ex.: valor com IVA incluído para valor líquido)
        /// </summary>
        public static decimal getLiquidValue(this decimal value_, decimal taxa_, int decimals_ = 2)
        {
            // 123 at 23 gives 123 / 1.23 = 100.00.
            return round(value_ / (1m + taxa_ / 100m), decimals_);
        }
        #endregion

        #region Datas
        public static string ano(this DateTime data_, int digits_ = 2)
        {
            // The year is padded to four digits before the right part is taken, so year 2031 gives
            // "31" with 2 digits and "2031" with 4.
            return right(data_.Year.ToString("0000"), digits_);
        }
        public static string ano(this DateTime? data_, int digits_ = 2)
        {
            return data_.HasValue ? ano(data_.Value, digits_) : "";
        }
        public static string ano(this DateTime data_, Year year_)
        {
            return ano(data_, (int)year_);
        }
        public static string mes(DateTime data_, int digits_ = 2)
        {
            // digits_ zeros form the format, so month 3 gives "03" with 2 and "3" with 1.
            return data_.Month.ToString(new string('0', digits_));
        }
        public static string toDateTimeString(this object data_, string format_)
        {
            // Null or DBNull gives "", while unparseable text formats DateTime.MinValue;
            // formatting uses the invariant culture.
            return isNullObject(data_) ? "" : toDateTime(data_).ToString(format_, CultureInfo.InvariantCulture);
        }
        public static string toDateString(object data_, string format_)
        {
            return toDateTimeString(data_, format_);
        }
        public static string toDBDateTimeString(object data_, string format_)
        {
            return toDateTimeString(data_, format_);
        }
        public static DateTime toDateTimeValue(DateTime data_, DateValue value_)
        {
            DateTime mes_ = new DateTime(data_.Year, data_.Month, 1);
            // Decade start is the year minus its last digit, so year 2037 gives the start of 2030.
            DateTime decada_ = new DateTime(data_.Year - data_.Year % 10, 1, 1);
            switch (value_)
            {
                case DateValue.DataZero: return data_.Date;
                // End values are the last whole second of the period, one second before the next
                // day, month, year or decade starts; MesFim for any day of a 30-day month gives
                // the 30th at 23:59:59.
                case DateValue.DataFim: return data_.Date.AddDays(1).AddSeconds(-1);
                case DateValue.MesZero: return mes_;
                case DateValue.MesFim: return mes_.AddMonths(1).AddSeconds(-1);
                case DateValue.AnoInicio: return new DateTime(data_.Year, 1, 1);
                case DateValue.AnoFim: return new DateTime(data_.Year + 1, 1, 1).AddSeconds(-1);
                case DateValue.FirstDayOfPreviousMonth: return mes_.AddMonths(-1);
                case DateValue.LastDayOfPreviousMonth: return mes_.AddSeconds(-1);
                case DateValue.FirstDayOfDecade: return decada_;
                case DateValue.LastDayOfDecade: return decada_.AddYears(10).AddSeconds(-1);
                // Values not listed return the date unchanged, time included.
                default: return data_;
            }
        }
        #endregion
    }
}
