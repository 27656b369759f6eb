/*
 * One text row holding a language id, name and value, plus integer Severity and UsageType codes.
 */
namespace JalviLor.Models.DB
{
    public class Strings
    {
        public int LangId { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }

        public int Severity { get; set; }

        public int UsageType { get; set; }
    }
}
