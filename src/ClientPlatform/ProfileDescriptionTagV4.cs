/*
 * Version-4 description tag: an mluc tag signed 'desc', seeded with one en/US record holding a
 * fixed default text, which Description reads and replaces.
 */
namespace ClientPlatform
{
    internal class ProfileDescriptionTagV4 : MultiLocalizedUnicodeTagType, IDescription_Tag
    {
        public ProfileDescriptionTagV4()
        {
            _TagSignature = 0x64657363; // 'desc'

            string content = "PelmeZa ICC Profile";
            _TranslatedContent.Add(new TypedString()
            {
                Content = content,
                LangCode = "en",
                CountryCode = "US"
            });
        }

        public string Description
        {
            get
            {
                // Relies on the record added by the constructor; if _TranslatedContent is emptied,
                // index 0 throws.
                return _TranslatedContent[0].Content;
            }
            set
            {
                if (value == null)
                    value = "";
                _TranslatedContent[0].Content = value;
            }
        }
    }
}
