/*
 * Captures a DateTime to whole-second precision and writes it as six big-endian 16-bit fields
 * (year, month, day, hour, minute, second), 12 bytes in all.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ClientPlatform
{
    public class ICC_DateTime
    {
        ushort _year;
        ushort _month;
        ushort _day;
        ushort _hour;
        ushort _minute;
        ushort _seconds;

        /// <summary>
        /// Milliseconds and the DateTime kind are dropped.
        /// </summary>
        public ICC_DateTime(DateTime dateTime)
        {
            _year = (ushort)dateTime.Year;
            _month = (ushort)dateTime.Month;
            _day = (ushort)dateTime.Day;
            _hour = (ushort)dateTime.Hour;
            _minute = (ushort)dateTime.Minute;
            _seconds = (ushort)dateTime.Second;
        }

        /// <summary>
        /// Rebuilds a DateTime whose kind is unspecified, because only the six fields are kept.
        /// </summary>
        public DateTime ToDateTime()
        {
            return new DateTime(_year, _month, _day, _hour, _minute, _seconds);
        }

        public byte[] GetBytes()
        {
            List<byte> bytes = new List<byte>();
            bytes.AddRange(BitEndianConverter.GetBytes(_year, false));
            bytes.AddRange(BitEndianConverter.GetBytes(_month, false));
            bytes.AddRange(BitEndianConverter.GetBytes(_day, false));
            bytes.AddRange(BitEndianConverter.GetBytes(_hour, false));
            bytes.AddRange(BitEndianConverter.GetBytes(_minute, false));
            bytes.AddRange(BitEndianConverter.GetBytes(_seconds, false));
            return bytes.ToArray();
        }
    }
}
