using System.Runtime.Serialization.Formatters.Binary;
using Microsoft.Win32;



namespace SmarterMailMon
{
    /// <summary>
    /// Values are numbered by position, so reordering changes their numbers.
    /// </summary>
    public enum AccountType
    {
        POP,
        IMAP
    }

    public enum MailServerType
    {
        Other,
        SmarterMail,
        Imail,
        MailEnable
    }

}
