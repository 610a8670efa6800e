/*
 * Version-4 text description: an mluc tag under a signature chosen by the caller (ICCV4 passes
 * 'dmnd' and 'dmdd'). It is seeded with one en/US record with empty text, so until Description is
 * set it serialises to 28 bytes: the header plus one name record with length 0 and offset 28.
 */
namespace ClientPlatform
{
    // defines the text ICC descriptions.
    public class TextDescriptionTagV4 : MultiLocalizedUnicodeTagType, IDescription_Tag
    {
        public TextDescriptionTagV4(uint tagSignature)
        {
            _TagSignature = tagSignature;

            string content = "";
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
                return _TranslatedContent[0].Content;
            }
            set
            {
                // Null becomes the empty string, so this setter never stores a null Content.
                if (value == null)
                    value = "";
                _TranslatedContent[0].Content = value;
            }
        }
    }
}
