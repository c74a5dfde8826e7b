namespace Services.Controllers
{
    public enum InvoiceDtlActions
    {
        UpdateAmount, InsertInvoiceDtl
    }

    public enum Sample3Actions
    {
        Approved, Special
    }

    /// <summary>
    /// CheckOut's action enum; the code names no action.
    /// </summary>
    public enum CheckOutActions
    {
    }
}
