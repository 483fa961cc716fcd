/*
 * Enum codes for Alchemy license kinds and for the kinds of web request this namespace's code can
 * issue.
 */
namespace Alchemy
{
    public enum auLicense
    {
        Search = 0,
        Build = 1,
        IndexStation = 2,
        MailStore = 3,
    }

    public enum auWebRequest
    {
        Getrepositorylist = 0,
        Validaterepositorycredentials = 1,
        Getrepositoryschema = 2,
        Getrepositoryschemalong = 3,
        Search = 4,
        Getrepositoryitem = 5,
        GetChildren = 6,
        Extract = 7,
        AddItem = 8,
    }
}
