namespace Services.Models
{
    /// <summary>
    /// One failed rule of Validate(): the model property it was checked on and the rule's message.
    /// </summary>
    public class ValidateItem
    {
        public string Name { get; set; }
        public string Message { get; set; }
    }
}
