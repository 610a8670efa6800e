/*
 * One localised text with its language and country codes. The one-argument constructor defaults
 * the codes to en/US, while the parameterless one leaves all three null.
 */
namespace ClientPlatform
{
    public class TypedString
    {
        public string Content { get; set; }
        public string LangCode { get; set; }
        public string CountryCode { get; set; }

        public TypedString()
        {

        }

        public TypedString(string content)
        {
            Content = content;
            LangCode = "en";
            CountryCode = "US";
        }
    }
}
