// Stand-in for SecondLanguage's TranslatorFormatCallback: the signature of the formatter a Translator applies
// (string.Format or SpecialFormatters.C).
namespace SecondLanguage
{
    public delegate string TranslatorFormatCallback(string format, params object[] args);
}
