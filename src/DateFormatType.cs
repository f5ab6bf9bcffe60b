/*
 * Lists three date formatting styles: no separator, slash-separated, and JapaneseSaparate.
 */
namespace TORMETO.Pay.ClTools
{
    public enum DateFormatType
    {
        NoneSeparate,
        SlashSeparate,
        JapaneseSaparate
    }
}
