namespace Services.Controllers
{
    public enum InvoiceDtlActions
    {
        UpdateAmount, InsertInvoiceDtl
    }

    public enum Sactions
    {
        Approved, Special
    }

    /// <summary>
    /// CheckOut's action enum; the code names no action.
    /// </summary>
    public enum Actions
    {
    }
}
