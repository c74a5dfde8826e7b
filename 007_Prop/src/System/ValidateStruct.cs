using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Services.Models;

namespace System
{
    public delegate bool CheckValidateHandler(object value);

    /// <summary>
    /// One validation rule, built by VU. HasValueChecked: a missing (null) value fails, otherwise it
    /// passes untested. ServerRegex must match the value's text and every CheckValidate handler must
    /// return true. ClientScript is the rule's JavaScript regex for the page.
    /// </summary>
    public class ValidateStruct
    {
        public bool HasValueChecked { get; set; }
        public string ServerRegex { get; set; }
        public string ClientScript { get; set; }
        public string Message { get; set; }
        public event CheckValidateHandler CheckValidate;

        public bool IsValid(object value)
        {
            if (value == null) return !HasValueChecked;
            if (!string.IsNullOrEmpty(ServerRegex) && !Regex.IsMatch(value.ToString(), ServerRegex)) return false;
            return CheckValidate == null || CheckValidate.GetInvocationList().All(h => ((CheckValidateHandler)h)(value));
        }
    }

    public static class ValidateExtentions
    {
        /// <summary>
        /// rules: an object whose members are named after model's properties, each a ValidateStruct
        /// or a list of them (VU.Multi). Gives one ValidateItem per failed rule; empty when valid.
        /// </summary>
        public static List<ValidateItem> Validate<T>(this T model, object rules)
        {
            var result = new List<ValidateItem>();
            foreach (var rule in rules.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var property = model.GetType().GetProperty(rule.Name);
                var value = property == null ? null : property.GetValue(model);
                var checks = rule.GetValue(rules) as IEnumerable<ValidateStruct> ?? new[] { (ValidateStruct)rule.GetValue(rules) };
                foreach (var check in checks.Where(x => x != null && !x.IsValid(value)))
                    result.Add(new ValidateItem { Name = rule.Name, Message = check.Message });
            }
            return result;
        }
    }
}
