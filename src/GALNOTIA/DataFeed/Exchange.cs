/*
 * Declares an enum of exchange identifiers whose values start at one.
 */
namespace GALNOTIA.DataFeed
{
    /// <summary>
    /// NSE is fixed at 1, so BFO becomes 7, and the default value 0 matches no member.
    /// </summary>
    public enum Exchange { NSE = 1, NFO, CDS, MCX, MCXSX, BSE, BFO };
}
