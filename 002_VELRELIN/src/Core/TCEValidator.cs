namespace VELRELIN.Core
{
    public class TCEValidator
    {
    }
}
