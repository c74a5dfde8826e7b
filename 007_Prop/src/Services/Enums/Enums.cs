using System.ComponentModel;

namespace Services.Enums
{
    /// <summary>
    /// Rows of table InvoiceState; the code names only Start (the open, unpaid cart).
    /// </summary>
    public enum InvoiceStates
    {
        [Description("شروع")]
        Start = 1
    }

    /// <summary>
    /// Rows of table PaymentType (ids 2 to 4 are order payments); the code only casts ids to it.
    /// </summary>
    public enum PaymentType
    {
    }

    /// <summary>
    /// Values of Invoice_PostType; the code only casts them to it.
    /// </summary>
    public enum PostKind
    {
    }

    /// <summary>
    /// Columns of the single Settings row, read by SettingFetcher.GetAmountOfField.
    /// </summary>
    public enum Setting
    {
        ValueAddedTax
    }

    public enum UserAction
    {
        IsLogin, LogOut, Insert, Login, Loginmobile
    }

    public enum InvoiceActions
    {
        AddDtls, RemoveDtl, ChangeState, Delivery, UpdateAmount
    }
}
