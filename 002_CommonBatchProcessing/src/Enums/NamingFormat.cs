/*
 * Declares the naming enums. They cover which naming option is meant, the letter case
 * SetLetterCase applies, the segment types that AddSegmentValue and IncrementCounter act on, and
 * four date orders.
 */
namespace Common.BatchProcessing.Enums
{
    public enum NamingFormat
    {
        Prefix,
        Base,
        Suffix,
        LetterCase,
        Directory,
        None
    }

    public enum NamingLetterCase
    {
        LeaveAsIs,
        LowerCase,
        UpperCase
    }

    public enum NamingType
    {
        None,
        Counter,
        CustomText,
        FileName,
        Timestamp
    }

    public enum TimestampFormat
    {
        ddmmyyyy,
        mmddyyyy,
        dd_mm_yyyy,
        mm_dd_yyyy,
    }
}
