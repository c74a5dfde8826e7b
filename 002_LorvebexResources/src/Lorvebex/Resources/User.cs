/*
 * Holds a user's personal and company details, account flags, an int bon count and two optional
 * Location key values. It reaches comments, invoices, invoice state rows and payments through
 * collections that start as empty sets. It refers to locations through Location and Location1, but
 * the class does not declare which of the two location keys each one uses.
 */
namespace Lorvebex.Resources
{
    using System;
    using System.Collections.Generic;
    
    public partial class User
    {
        /// <summary>
        /// Each collection starts empty, so a new User can be given comments, invoices or payments
        /// without first creating the sets.
        /// </summary>
        public User()
        {
            this.Comments = new HashSet<Comment>();
            this.CommentUsers = new HashSet<CommentUser>();
            this.Invoices = new HashSet<Invoice>();
            this.InvoiceStateDtls = new HashSet<InvoiceStateDtl>();
            this.Payments = new HashSet<Payment>();
        }
    
        public long User_ID { get; set; }
        public string User_FirstName { get; set; }
        public string User_LastName { get; set; }
        public string User_Email { get; set; }
        /// <summary>
        /// This is a bool, so it has exactly two states and no unset value.
        /// </summary>
        public bool User_Gender { get; set; }
        public string User_MobileNumber { get; set; }
        public string User_Password { get; set; }
        public string User_Phone { get; set; }
        /// <summary>
        /// This is stored as a string rather than a date, so the class itself applies no format
        /// check.
        /// </summary>
        public string User_Birthday { get; set; }
        public Nullable<long> User_Location_Ref { get; set; }
        public string User_Address { get; set; }
        public string User_PostalCode { get; set; }
        public bool User_Legalnfo { get; set; }
        public string User_Company { get; set; }
        public string User_EconomicCode { get; set; }
        public string User_NationalID { get; set; }
        public string User_RegistrationNumber { get; set; }
        public string User_CompanyPhone { get; set; }
        /// <summary>
        /// This key is nullable like User_Location_Ref; the company location and the personal
        /// location are kept as separate keys.
        /// </summary>
        public Nullable<long> User_LocationCompany_Ref { get; set; }
        public string User_CompanyAddress { get; set; }
        public string User_CompanyPostalCode { get; set; }
        public bool User_IsGuest { get; set; }
        public bool User_IsSingIn { get; set; }
        public string User_ClientKey { get; set; }
        public bool User_IsCompleteInfo { get; set; }
        public int User_Bon { get; set; }
        public bool User_Confirm { get; set; }
        public string User_TxtMsg { get; set; }
    
        public virtual ICollection<Comment> Comments { get; set; }
        public virtual ICollection<CommentUser> CommentUsers { get; set; }
        public virtual ICollection<Invoice> Invoices { get; set; }
        public virtual ICollection<InvoiceStateDtl> InvoiceStateDtls { get; set; }
        public virtual Location Location { get; set; }
        public virtual Location Location1 { get; set; }
        public virtual ICollection<Payment> Payments { get; set; }
    }
}
