using System;

namespace ClientPlatform
{
    // http://www.color.org/v4spec/ICC.1-2010-12.pdf page 120

    internal class CopyrightTagV4 : MultiLocalizedUnicodeTagType
    {
        public CopyrightTagV4()
        {
            _TagSignature = 0x63707274; // 'cprt'
            string content = "PelmeZa Inc, " + DateTime.Now.Year;
            _TranslatedContent.Add(new TypedString()
            {
                Content = content,
                LangCode = "en",
                CountryCode = "US"
            });
        }
    }
}
