namespace M4.DataFeed
{
    /// <summary>
    /// Account update handed to DDFDataManager's accounts callback; the fund view reads the
    /// broker's funds itself (see User_Controls.CashPosition).
    /// </summary>
    public class Accounts
    {
    }
}
