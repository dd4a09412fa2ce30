/*
 * Device kinds, valued so iPad is 1 even though iPhone is declared first.
 */
namespace SharedCodeBase.Web
{
    public enum deviceType
    {
        iPhone = 2,
        iPad = 1
    }
}
