/*
 * Shared serialiser for multi-localised Unicode tags, filled by subclasses that add TypedString
 * records to _TranslatedContent. RawTagData writes a 16-byte header, one 12-byte name record per
 * entry, and then all texts as UTF-16 big-endian with no terminators. Each name record points at
 * its text by an offset counted from the start of the tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ClientPlatform
{
    public abstract class MultiLocalizedUnicodeTagType : ICC_Tag
    {
        protected List<TypedString> TranslatedContent
        {
            get
            {
                return _TranslatedContent;
            }
        }

        protected override byte[] RawTagData()
        {
            // http://www.color.org/v4spec/ICC.1-2010-12.pdf page 122

            List<byte> tagBytes = new List<byte>();
            tagBytes.AddRange(BitEndianConverter.GetBytes(0x6D6C7563u /* 'mluc' */, false));
            tagBytes.AddRange(new byte[4]); //Reserved
            // Twelve bytes per record holds only for two-byte language and country codes: 2 + 2 +
            // 4-byte length + 4-byte offset.
            uint recordSize = 12;
            tagBytes.AddRange(BitEndianConverter.GetBytes((uint)_TranslatedContent.Count, false));
            tagBytes.AddRange(BitEndianConverter.GetBytes(recordSize, false));
            // Name record
            uint BaseOffset = (uint)(16 + recordSize * (uint)_TranslatedContent.Count);
            List<byte> nameRecords = new List<byte>();
            List<byte> unicodeStrings = new List<byte>();
            for (int iii = 0; iii < _TranslatedContent.Count; iii++)
            {
                // The offset is read before this entry's text is appended, so it points at that
                // text's first byte; e.g. two records with texts "ab" and "c" give offsets 40 and
                // 44.
                nameRecords.AddRange(GetNameRecord(_TranslatedContent[iii], (uint)(BaseOffset + unicodeStrings.Count)));
                unicodeStrings.AddRange(System.Text.Encoding.BigEndianUnicode.GetBytes(_TranslatedContent[iii].Content));
            }
            tagBytes.AddRange(nameRecords);
            tagBytes.AddRange(unicodeStrings);

            return tagBytes.ToArray();
        }

        protected byte[] GetNameRecord(TypedString content, uint offset)
        {
            byte[] LangCodeBytes = System.Text.Encoding.UTF8.GetBytes(content.LangCode);
            byte[] CountCodeBytes = System.Text.Encoding.UTF8.GetBytes(content.CountryCode);

            List<byte> nameRec = new List<byte>();
            nameRec.AddRange(LangCodeBytes);
            nameRec.AddRange(CountCodeBytes);
            // string.Length counts UTF-16 code units, so doubling it matches the BigEndianUnicode
            // byte count; a null Content throws here.
            nameRec.AddRange(BitEndianConverter.GetBytes((uint)(content.Content.Length * 2), false));
            nameRec.AddRange(BitEndianConverter.GetBytes(offset, false));

            return nameRec.ToArray();
        }


        protected List<TypedString> _TranslatedContent = new List<TypedString>();
    }
}
