/*
 * Maps database tables onto Entity Framework 6 entity classes and exposes them through a single
 * DbContext, ProductsEntities. Each partial class is a row type: value-typed properties are
 * required columns, Nullable<T> and string properties can hold null, and virtual navigation
 * properties let EF substitute lazy-loading proxies that fetch related rows on first access.
 * Classes with collection navigations fill them with empty HashSets in their constructors, so a
 * new entity can collect children before it is added to a set. ProductsEntities resolves its
 * connection by configuration name and refuses code-first model building, so the model must come
 * from mapping metadata. Besides one DbSet per entity, it offers two methods that run function
 * imports and return typed result rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Core.Objects;
using System.Collections;
using System.Linq.Expressions;


namespace Lorvebex.Resources
{
using System;
    using System.Collections.Generic;

public partial class Calendar
{

    /// <summary>
    /// Starts ShiftsDtls empty, so detail rows can be added to a new Calendar before it is attached
    /// to a context. EF can still replace the collection when it loads or proxies the entity.
    /// </summary>
    public Calendar()
    {

        this.ShiftsDtls = new HashSet<ShiftsDtl>();

    }


    public  int Calendar_ID { get; set; }

    public  string Calendar_Day { get; set; }

    /// <summary>
    /// Calendar_Date is a non-nullable DateTime, so a Calendar that is never given a date carries
    /// DateTime.MinValue rather than null.
    /// </summary>
    public  System.DateTime Calendar_Date { get; set; }



    /// <summary>
    /// Virtual, so a lazy-loading proxy loads the related ShiftsDtl rows the first time this is
    /// read on an entity still tracked by a live context. After disposal the read throws instead,
    /// so use Include when the data must outlive the context.
    /// </summary>
    public virtual ICollection<ShiftsDtl> ShiftsDtls { get; set; }

}

public partial class Comment
{

    /// <summary>
    /// Both collections start empty so replies and CommentUser links can be attached to a new
    /// Comment directly; saving the parent then inserts the children too.
    /// </summary>
    public Comment()
    {

        this.Comments1 = new HashSet<Comment>();

        this.CommentUsers = new HashSet<CommentUser>();

    }


    public long Comment_ID { get; set; }

    public long Comment_Products_Ref { get; set; }

    /// <summary>
    /// The user reference is nullable, so a Comment can exist without a linked User. The User
    /// navigation is then null after loading, and callers must check it before dereferencing.
    /// </summary>
    public Nullable<long> Comment_Users_Ref { get; set; }

    /// <summary>
    /// A non-nullable bool, so an unset value saves as false rather than as null.
    /// </summary>
    public  bool Comment_Type { get; set; }

    /// <summary>
    /// Nullable, so a comment need not point to another comment. The type holds both a Comment
    /// collection (Comments1) and a single Comment (Comment1), which means comments can link to
    /// other comments of the same table.
    /// </summary>
    public Nullable<long> Comment_Comments_Ref { get; set; }

    public Nullable<System.DateTime> Comment_RegDate { get; set; }

    public  string Comment_Comment { get; set; }

    public  string Commnet_Email { get; set; }

    /// <summary>
    /// Three-valued: true, false or null. Queries that filter only on true or only on false leave
    /// out rows whose value is null.
    /// </summary>
    public Nullable<bool> Commnet_IsOK { get; set; }

    /// <summary>
    /// The rate counters are Nullable&lt;int&gt;, so adding one to a null value gives null in C#;
    /// use GetValueOrDefault() when incrementing, for example null becomes 0 and then 1.
    /// </summary>
    public Nullable<int> Comment_Rate_Positive { get; set; }

    public Nullable<int> Comment_Rate_Negative { get; set; }

    public Nullable<int> Comment_Product_Rate { get; set; }



    /// <summary>
    /// Holds the comments on the many side of the self-relation, while Comment1 below holds the
    /// single one. Removing a comment that others reference can fail if the database keeps that
    /// relation.
    /// </summary>
    public virtual ICollection<Comment> Comments1 { get; set; }

    public virtual Comment Comment1 { get; set; }

    public virtual Product Product { get; set; }

    public virtual User User { get; set; }

    public virtual ICollection<CommentUser> CommentUsers { get; set; }

}

public partial class CommentUser
{

    /// <summary>
    /// Unlike the long keys of Comment and User, this identifier is an int.
    /// </summary>
    public  int CommentUser1 { get; set; }

    public  long CommentUser_Comment_Ref { get; set; }

    public  long CommentUser_User_Ref { get; set; }



    public virtual Comment Comment { get; set; }

    public virtual User User { get; set; }

}

public partial class DynamicText
{

    /// <summary>
    /// Every property is a scalar with no navigation, so rows are read and written on their own,
    /// each holding a pair of texts together with an enum name string.
    /// </summary>
    public  int DynamicText_Id { get; set; }

    public  string DynamicText_Farsi { get; set; }

    public  string DynamicText_English { get; set; }

    public  string DynamicText_EnumName { get; set; }

}

public partial class Geometry
{

    /// <summary>
    /// Starts GeometryMaterials empty, so material links can be built on a new Geometry before it
    /// is saved.
    /// </summary>
    public Geometry()
    {

        this.GeometryMaterials = new HashSet<GeometryMaterial>();

    }


    public  long GeometryId { get; set; }

    public  string Reference { get; set; }

    public  string Command { get; set; }

    public  string Name { get; set; }

    /// <summary>
    /// Vertices, Faces and Uvs are plain strings, so EF stores and returns whatever text is
    /// assigned without parsing it. Any structure in them must be built and read by the callers.
    /// </summary>
    public  string Vertices { get; set; }

    public  string Faces { get; set; }

    public  string Uvs { get; set; }

    /// <summary>
    /// A non-nullable DateTime; if never assigned, it holds DateTime.MinValue when saved.
    /// </summary>
    public  System.DateTime Date { get; set; }

    public  string GroupName { get; set; }



    public virtual ICollection<GeometryMaterial> GeometryMaterials { get; set; }

}

public partial class GeometryMaterial
{

    /// <summary>
    /// Links one Geometry to one Material through two required long references, while PubObject_Ref
    /// and Position_Ref are optional.
    /// </summary>
    public  long GeometryMaterialId { get; set; }

    public  long GeometryId { get; set; }

    public  long MaterialId { get; set; }

    /// <summary>
    /// Nullable, like the two references after it, so any of them may be absent on a given link
    /// row. The matching navigations are null when their reference is null.
    /// </summary>
    public Nullable<long> Iden { get; set; }

    public Nullable<long> PubObject_Ref { get; set; }

    public Nullable<long> Position_Ref { get; set; }



    public virtual Geometry Geometry { get; set; }

    public virtual Material Material { get; set; }

    public virtual Position Position { get; set; }

    public virtual PubObject PubObject { get; set; }

}

public partial class GiftProduct
{

    /// <summary>
    /// Both ProductDtl references are required longs, so every GiftProduct row ties two ProductDtl
    /// rows together.
    /// </summary>
    public  long GiftProduct_ID { get; set; }

    public  long GiftProduct_DestinationProductDtls_Ref { get; set; }

    public  long GiftProduct_LinkedProductDtls_Ref { get; set; }



    /// <summary>
    /// ProductDtl and ProductDtl1 are two navigations to the same type, one per reference column.
    /// The shown code does not say which property pairs with which column, so check the mapping
    /// before relying on either.
    /// </summary>
    public virtual ProductDtl ProductDtl { get; set; }

    public virtual ProductDtl ProductDtl1 { get; set; }

}

public partial class GiftType
{

    /// <summary>
    /// Starts Invoices empty, so invoices can be added through a new GiftType before it is saved.
    /// </summary>
    public GiftType()
    {

        this.Invoices = new HashSet<Invoice>();

    }


    public  long GiftType_ID { get; set; }

    public  string GiftType_Name { get; set; }

    public  string GiftType_PicPath { get; set; }



    public virtual ICollection<Invoice> Invoices { get; set; }

}

public partial class Group
{

    /// <summary>
    /// Fills all six collections with empty sets, which covers the self-relation (Groups1) and the
    /// link tables, so none of them is null on a new Group.
    /// </summary>
    public Group()
    {

        this.GroupDtls = new HashSet<GroupDtl>();

        this.Groups1 = new HashSet<Group>();

        this.GroupTags = new HashSet<GroupTag>();

        this.Products = new HashSet<Product>();

        this.PropertyGroups = new HashSet<PropertyGroup>();

        this.PubObjectDtls = new HashSet<PubObjectDtl>();

    }


    public  long Group_ID { get; set; }

    /// <summary>
    /// Nullable, so a group may have no parent reference; the Group1 navigation is then null. A
    /// root group can be found by testing this column for null.
    /// </summary>
    public Nullable<long> Group_Groups_Ref { get; set; }

    public  string Group_Title { get; set; }

    public  string Group_Title_En { get; set; }



    public virtual ICollection<GroupDtl> GroupDtls { get; set; }

    /// <summary>
    /// Groups1 is the collection side and Group1 the single side of the Group-to-Group relation.
    /// Walking up through Group1 repeats until a group with a null reference is reached; with lazy
    /// loading, each step can issue one more query.
    /// </summary>
    public virtual ICollection<Group> Groups1 { get; set; }

    public virtual Group Group1 { get; set; }

    public virtual ICollection<GroupTag> GroupTags { get; set; }

    /// <summary>
    /// Group has two paths to Product: this direct collection and the GroupDtls link rows. Product
    /// carries both a required Product_Groups_Ref and its own GroupDtls collection.
    /// </summary>
    public virtual ICollection<Product> Products { get; set; }

    public virtual ICollection<PropertyGroup> PropertyGroups { get; set; }

    public virtual ICollection<PubObjectDtl> PubObjectDtls { get; set; }

}

public partial class GroupDtl
{

    public  long GroupDtl_ID { get; set; }

    public  long GroupDtl_Groups_Ref { get; set; }

    public  long GroupDtl_Products_Ref { get; set; }



    public virtual Group Group { get; set; }

    public virtual Product Product { get; set; }

}

public partial class GroupTag
{

    public  long GroupTag_ID { get; set; }

    public  long GroupTag_Groups_Ref { get; set; }

    public  long GroupTag_Tags_Ref { get; set; }



    public virtual Group Group { get; set; }

    public virtual Tag Tag { get; set; }

}

public partial class Grp_RelationData
{

    /// <summary>
    /// No property here follows the Xxx_ID pattern used by the other classes, so the key EF uses
    /// for this type is set by the mapping and not by a naming convention.
    /// </summary>
    public  string RelationData_MasterTable { get; set; }

    public  int RelationData_Record_ID { get; set; }

    public  string RelationData_Table_Name { get; set; }

    public  string RelationData_Column_Name { get; set; }

}

public partial class Invoice
{

    /// <summary>
    /// Starts the three child collections empty so invoice lines, state entries and payments can be
    /// added to a new Invoice and saved in one SaveChanges call.
    /// </summary>
    public Invoice()
    {

        this.InvoiceDtls = new HashSet<InvoiceDtl>();

        this.InvoiceStateDtls = new HashSet<InvoiceStateDtl>();

        this.Payments = new HashSet<Payment>();

    }


    public  long Invoice_ID { get; set; }

    /// <summary>
    /// Nullable, so an invoice can be saved without a User; the buyer's contact and name fields
    /// below are stored on the invoice itself.
    /// </summary>
    public Nullable<long> Invoice_Users_Ref { get; set; }

    public Nullable<int> Invoice_PostType { get; set; }

    /// <summary>
    /// A non-nullable double, so an unset discount saves as 0.
    /// </summary>
    public  double Invoice_Discount { get; set; }

    public  string Invoice_MobileNumber { get; set; }

    public  string Invoice_Phone { get; set; }

    public  string Invoice_Email { get; set; }

    public Nullable<long> Invoice_Location_Ref { get; set; }

    public  string Invoice_Address { get; set; }

    public  string Invoice_PostalCode { get; set; }

    public Nullable<bool> Invoice_LegalInfo { get; set; }

    public  string Invoice_Company { get; set; }

    public  string Invoice_EconomicCode { get; set; }

    public  string Invoice_NationalID { get; set; }

    public  string Invoice_RegistrationNumber { get; set; }

    public Nullable<long> Invoice_GiftTypesPaper_Ref { get; set; }

    /// <summary>
    /// A required bool, so an unset value saves as false.
    /// </summary>
    public  bool Invoice_ActionType { get; set; }

    public  double Invoice_Imposition { get; set; }

    public Nullable<int> Invoice_RoundedOff { get; set; }

    public Nullable<double> Invoice_PostPrice { get; set; }

    public  string Invoice_Description { get; set; }

    /// <summary>
    /// Holds an int reference even though most references in this model are long, to match the
    /// ShiftsDtl navigation below.
    /// </summary>
    public Nullable<int> Invoice_ShiftDtls_Ref { get; set; }

    public Nullable<bool> Invoice_IsGift { get; set; }

    public  string Invoice_TrackingCode { get; set; }

    public Nullable<int> Invoice_InvoiceNo { get; set; }

    public Nullable<bool> Invoice_SendFactor { get; set; }

    public  string Invoice_FirstName { get; set; }

    public  string Invoice_LastName { get; set; }

    public  string Invoice_CompanyPhone { get; set; }

    /// <summary>
    /// Nullable, unlike the non-nullable dates elsewhere, so an invoice can be saved without a
    /// date.
    /// </summary>
    public Nullable<System.DateTime> Invoice_Date { get; set; }



    public virtual GiftType GiftType { get; set; }

    /// <summary>
    /// Virtual collection of lines; each time an invoice is loaded, lazy loading issues a separate
    /// query per invoice, so Include(i =&gt; i.InvoiceDtls) avoids one extra query per row in a
    /// list.
    /// </summary>
    public virtual ICollection<InvoiceDtl> InvoiceDtls { get; set; }

    public virtual Location Location { get; set; }

    public virtual ShiftsDtl ShiftsDtl { get; set; }

    public virtual User User { get; set; }

    public virtual ICollection<InvoiceStateDtl> InvoiceStateDtls { get; set; }

    public virtual ICollection<Payment> Payments { get; set; }

}

public partial class InvoiceDtl
{

    /// <summary>
    /// Starts InvoiceDtls1 empty, so child lines can be attached to a new line before saving.
    /// </summary>
    public InvoiceDtl()
    {

        this.InvoiceDtls1 = new HashSet<InvoiceDtl>();

    }


    public  long InvoiceDtl_ID { get; set; }

    public  long InvoiceDtl_Invoices_Ref { get; set; }

    public  long InvoiceDtl_ProductDtls_Ref { get; set; }

    /// <summary>
    /// Amount, discounts, price and imposition are all non-nullable doubles, so each defaults to 0
    /// when not set.
    /// </summary>
    public  double InvoiceDtl_Amount { get; set; }

    public  double InvoiceDtl_Discount { get; set; }

    public  double InvoiceDtl_Price { get; set; }

    public  double InvoiceDtl_DiscountBon { get; set; }

    public  double InvoiceDtl_Imposition { get; set; }

    /// <summary>
    /// Nullable reference to another InvoiceDtl; a line with null here has no line above it, and
    /// InvoiceDtl1 is then null.
    /// </summary>
    public Nullable<long> InvoiceDtl_InvoiceDtls_Ref { get; set; }



    public virtual ICollection<InvoiceDtl> InvoiceDtls1 { get; set; }

    public virtual InvoiceDtl InvoiceDtl1 { get; set; }

    public virtual Invoice Invoice { get; set; }

    public virtual ProductDtl ProductDtl { get; set; }

}

public partial class InvoiceState
{

    /// <summary>
    /// Starts InvoiceStateDtls empty, so state entries can be added through a new InvoiceState.
    /// </summary>
    public InvoiceState()
    {

        this.InvoiceStateDtls = new HashSet<InvoiceStateDtl>();

    }


    public  long InvoiceState_ID { get; set; }

    public  string InvoiceState_Name { get; set; }

    public  string InvoiceState_Name_En { get; set; }



    public virtual ICollection<InvoiceStateDtl> InvoiceStateDtls { get; set; }

}

public partial class InvoiceStateDtl
{

    /// <summary>
    /// Links an Invoice, an InvoiceState and a User with three required long references, so none of
    /// them can be left unset without saving 0.
    /// </summary>
    public  long InvoiceStateDtl_ID { get; set; }

    public  long InvoiceStateDtl_Invoices_Ref { get; set; }

    public  long InvoiceStateDtl_InvoiceStates_Ref { get; set; }

    public  long InvoiceStateDtl_Users_Ref { get; set; }

    /// <summary>
    /// As with ProductDtl_CreateDate, an unset value is DateTime.MinValue, and saving it fails against
    /// a SQL datetime column.
    /// </summary>
    public  System.DateTime InvoiceStateDtl_CreatedOn { get; set; }



    public virtual Invoice Invoice { get; set; }

    public virtual InvoiceState InvoiceState { get; set; }

    public virtual User User { get; set; }

}

public partial class Location
{

    /// <summary>
    /// Fills all four collections; Users and Users1 are separate sets of the same type, each for
    /// its own relation from User to Location.
    /// </summary>
    public Location()
    {

        this.Invoices = new HashSet<Invoice>();

        this.Locations1 = new HashSet<Location>();

        this.Users = new HashSet<User>();

        this.Users1 = new HashSet<User>();

    }


    public  long Location_ID { get; set; }

    public  string Location_Name { get; set; }

    public  string Location_Name_En { get; set; }

    /// <summary>
    /// Required, so each Location refers to a LocationType, whereas the parent reference further
    /// below is optional.
    /// </summary>
    public  long Location_LocationTypes_Ref { get; set; }

    public Nullable<bool> Location_PostKind { get; set; }

    public Nullable<short> Location_ProvienceType { get; set; }

    public Nullable<bool> Location_TIPAX { get; set; }

    /// <summary>
    /// Nullable parent reference; Locations1 holds the locations on the many side and Location1 the
    /// single side of this self-relation.
    /// </summary>
    public Nullable<long> Location_Locations_Ref { get; set; }



    public virtual ICollection<Invoice> Invoices { get; set; }

    public virtual ICollection<Location> Locations1 { get; set; }

    public virtual Location Location1 { get; set; }

    public virtual LocationType LocationType { get; set; }

    /// <summary>
    /// Users and Users1 are two collections of User for two different relations; the shown code
    /// does not say which User column feeds which, so check the mapping before relying on either.
    /// </summary>
    public virtual ICollection<User> Users { get; set; }

    public virtual ICollection<User> Users1 { get; set; }

}

public partial class LocationType
{

    public LocationType()
    {

        this.Locations = new HashSet<Location>();

    }


    public  long LocationType_ID { get; set; }

    public  string LocationType_Name { get; set; }

    public  string LocationType_Name_En { get; set; }



    public virtual ICollection<Location> Locations { get; set; }

}

public partial class Material
{

    /// <summary>
    /// Starts both link collections empty, for geometry links and for texture links.
    /// </summary>
    public Material()
    {

        this.GeometryMaterials = new HashSet<GeometryMaterial>();

        this.MaterialTextures = new HashSet<MaterialTexture>();

    }


    public  long MaterialId { get; set; }

    public  string Name { get; set; }

    public  string EashStruct { get; set; }

    public  string Template { get; set; }

    public  string GroupName { get; set; }



    public virtual ICollection<GeometryMaterial> GeometryMaterials { get; set; }

    public virtual ICollection<MaterialTexture> MaterialTextures { get; set; }

}

public partial class MaterialTexture
{

    /// <summary>
    /// Holds two longs and a Tag string but no separate Id, so its key is set by the mapping rather
    /// than by a single Id property.
    /// </summary>
    public  long MaterialId { get; set; }

    public  long TextureId { get; set; }

    public  string Tag { get; set; }



    public virtual Material Material { get; set; }

    public virtual Texture Texture { get; set; }

}

public partial class Offer
{

    public  long Offer_ID { get; set; }

    public  string Offer_FirstName { get; set; }

    public  string Offer_LastName { get; set; }

    public  string Offer_Mobile { get; set; }

    public  string Offer_Email { get; set; }

    public  string Offer_Message { get; set; }

    public Nullable<System.DateTime> Offer_RegDate { get; set; }

}

public partial class P041_Result
{

    /// <summary>
    /// A result row type for P041; none of its properties is a navigation, and EF fills each one by
    /// matching names to the function's result columns.
    /// </summary>
    public  string Property_Name { get; set; }

    public  string Property_Name_En { get; set; }

    public  string PropertyValue { get; set; }

    public  string PropertyValue_EN { get; set; }

    public  string PropertyGroup_Name { get; set; }

    public  string PropertyGroup_Name_En { get; set; }

    /// <summary>
    /// The only non-nullable value in this row, so a result row whose PropertyGroup_ID is null
    /// makes materialization throw when that row is read.
    /// </summary>
    public  long PropertyGroup_ID { get; set; }

    public Nullable<int> Property_SystemNumber { get; set; }

}

public partial class P050_Result
{

    /// <summary>
    /// Every value-typed column of this result is nullable, so rows with missing values load
    /// without error. These ids are int, while Product and ProductDtl keys are long, so convert
    /// before comparing.
    /// </summary>
    public Nullable<int> Product_ID { get; set; }

    public Nullable<int> ProductDtl_ID { get; set; }

    public  string PropertyImage_Value { get; set; }

    public Nullable<double> ProductDtl_Price { get; set; }

    public  string PropertyShortString_Value { get; set; }

    public  string PropertyShortString_Value_En { get; set; }

    public Nullable<int> PubObjects_ID { get; set; }

}

public partial class Payment
{

    /// <summary>
    /// Payment_Users_Ref is required, but Payment_Invoices_Ref is optional, so a payment can exist
    /// without an invoice.
    /// </summary>
    public  long Payment_ID { get; set; }

    public  long Payment_PaymentsTypes_Ref { get; set; }

    public  long Payment_Users_Ref { get; set; }

    public Nullable<long> Payment_Invoices_Ref { get; set; }

    public  double Payment_Price { get; set; }

    /// <summary>
    /// A non-nullable DateTime; an unset Payment_PaidOn holds DateTime.MinValue.
    /// </summary>
    public  System.DateTime Payment_PaidOn { get; set; }



    public virtual Invoice Invoice { get; set; }

    public virtual PaymentType PaymentType { get; set; }

    public virtual User User { get; set; }

}

public partial class PaymentType
{

    /// <summary>
    /// Starts Payments empty, so payments can be added through a new PaymentType.
    /// </summary>
    public PaymentType()
    {

        this.Payments = new HashSet<Payment>();

    }


    public  long PaymentType_ID { get; set; }

    public  string PaymentType_Name { get; set; }



    public virtual ICollection<Payment> Payments { get; set; }

}

public partial class PlaceHolder
{

    /// <summary>
    /// Unlike GeometryMaterial, both references here are required, so each PlaceHolder ties one
    /// PubObject to one Position.
    /// </summary>
    public  long Id { get; set; }

    public  long PubObject_Ref { get; set; }

    public  long Position_Ref { get; set; }

    /// <summary>
    /// A double, so ordering by Priority can use fractional values, for example 1.5 placed between
    /// 1 and 2.
    /// </summary>
    public  double Priority { get; set; }



    public virtual Position Position { get; set; }

    public virtual PubObject PubObject { get; set; }

}

public partial class Position
{

    /// <summary>
    /// Fills all four collections, so none is null on a new Position.
    /// </summary>
    public Position()
    {

        this.GeometryMaterials = new HashSet<GeometryMaterial>();

        this.PlaceHolders = new HashSet<PlaceHolder>();

        this.PubObjectRefs = new HashSet<PubObjectRef>();

        this.PubObjects = new HashSet<PubObject>();

    }


    public  long PositionId { get; set; }

    public  double X { get; set; }

    public  double Y { get; set; }

    public  double Z { get; set; }

    public  double RX { get; set; }

    public  double RY { get; set; }

    public  double RZ { get; set; }

    public  double SX { get; set; }

    public  double SY { get; set; }

    public  double SZ { get; set; }



    public virtual ICollection<GeometryMaterial> GeometryMaterials { get; set; }

    public virtual ICollection<PlaceHolder> PlaceHolders { get; set; }

    public virtual ICollection<PubObjectRef> PubObjectRefs { get; set; }

    public virtual ICollection<PubObject> PubObjects { get; set; }

}

public partial class Product
{

    /// <summary>
    /// Fills all seven collections; ProductRefs and ProductRefs1 are two sets of the same type,
    /// each for its own relation between products.
    /// </summary>
    public Product()
    {

        this.Comments = new HashSet<Comment>();

        this.GroupDtls = new HashSet<GroupDtl>();

        this.ProductRefs = new HashSet<ProductRef>();

        this.ProductRefs1 = new HashSet<ProductRef>();

        this.ProductTags = new HashSet<ProductTag>();

        this.PropertyValueDtls = new HashSet<PropertyValueDtl>();

        this.ProductDtls = new HashSet<ProductDtl>();

    }


    public  long Product_ID { get; set; }

    /// <summary>
    /// Required, so every Product names one group here; GroupDtls below can add more Group links.
    /// </summary>
    public  long Product_Groups_Ref { get; set; }

    public  string Product_Code { get; set; }

    public  string Product_Place { get; set; }



    public virtual ICollection<Comment> Comments { get; set; }

    public virtual ICollection<GroupDtl> GroupDtls { get; set; }

    public virtual Group Group { get; set; }

    /// <summary>
    /// Two ProductRef collections exist because ProductRef joins Product to Product on two columns;
    /// which collection follows which column is set by the mapping.
    /// </summary>
    public virtual ICollection<ProductRef> ProductRefs { get; set; }

    public virtual ICollection<ProductRef> ProductRefs1 { get; set; }

    public virtual ICollection<ProductTag> ProductTags { get; set; }

    public virtual ICollection<PropertyValueDtl> PropertyValueDtls { get; set; }

    public virtual ICollection<ProductDtl> ProductDtls { get; set; }

}

public partial class ProductDtl
{

    /// <summary>
    /// Fills all five collections; GiftProducts and GiftProducts1 match the two ProductDtl
    /// navigations on GiftProduct.
    /// </summary>
    public ProductDtl()
    {

        this.GiftProducts = new HashSet<GiftProduct>();

        this.GiftProducts1 = new HashSet<GiftProduct>();

        this.InvoiceDtls = new HashSet<InvoiceDtl>();

        this.ProductPubObjectDtls = new HashSet<ProductPubObjectDtl>();

        this.PropertyValueDtls = new HashSet<PropertyValueDtl>();

    }


    public  long ProductDtl_ID { get; set; }

    /// <summary>
    /// Required references to a Product and to a PubObject, so each ProductDtl ties one to the
    /// other.
    /// </summary>
    public  long ProductDtl_Products_Ref { get; set; }

    public  long ProductDtl_PubObjects_Ref { get; set; }

    public  bool ProductDtl_UseTheGift { get; set; }

    /// <summary>
    /// The flags and the numbers below are non-nullable, so an unset value saves as false or 0.
    /// </summary>
    public  bool ProductDtl_Unlimited { get; set; }

    public  int ProductDtl_Coupon { get; set; }

    public  double ProductDtl_Price { get; set; }

    public  double ProductDtl_Discount { get; set; }

    public  double ProductDtl_Bon { get; set; }

    public  double ProductDtl_OffTender { get; set; }

    public  double ProductDtl_EndTender { get; set; }

    public  System.DateTime ProductDtl_CreateDate { get; set; }

    /// <summary>
    /// A plain int column; incrementing it in memory and saving can lose counts when two contexts
    /// update the same row at once, since neither sees the other's change.
    /// </summary>
    public  int ProductDtl_VisitCount { get; set; }

    public  bool ProductDtl_SpecialOffer { get; set; }



    public virtual ICollection<GiftProduct> GiftProducts { get; set; }

    public virtual ICollection<GiftProduct> GiftProducts1 { get; set; }

    public virtual ICollection<InvoiceDtl> InvoiceDtls { get; set; }

    public virtual Product Product { get; set; }

    public virtual PubObject PubObject { get; set; }

    public virtual ICollection<ProductPubObjectDtl> ProductPubObjectDtls { get; set; }

    public virtual ICollection<PropertyValueDtl> PropertyValueDtls { get; set; }

}

public partial class ProductsEntities : DbContext
{
    /// <summary>
    /// With the name= form, EF looks up a connection string called ProductsEntities in the
    /// application configuration and throws if there is none, rather than treating the text as a
    /// database name.
    /// </summary>
    public ProductsEntities()
        : base("name=ProductsEntities")
    {

    }

    /// <summary>
    /// EF calls this only when it must build the model from the classes; with mapping metadata in
    /// the connection string it is not called. Reaching it means that metadata is missing, and the
    /// throw stops EF from building a different model from the classes.
    /// </summary>
    protected override void OnModelCreating(DbModelBuilder modelBuilder)
    {

        throw new UnintentionalCodeFirstException();

    }

    /// <summary>
    /// Each DbSet is virtual so a test double can override it. A query against it runs when it is
    /// enumerated, and entities added to it are inserted at SaveChanges.
    /// </summary>
    public virtual DbSet<Calendar> Calendars { get; set; }

    public virtual DbSet<Comment> Comments { get; set; }

    public virtual DbSet<CommentUser> CommentUsers { get; set; }

    public virtual DbSet<DynamicText> DynamicTexts { get; set; }

    public virtual DbSet<Geometry> Geometries { get; set; }

    public virtual DbSet<GeometryMaterial> GeometryMaterials { get; set; }

    public virtual DbSet<GiftProduct> GiftProducts { get; set; }

    public virtual DbSet<GiftType> GiftTypes { get; set; }

    public virtual DbSet<GroupDtl> GroupDtls { get; set; }

    public virtual DbSet<Group> Groups { get; set; }

    public virtual DbSet<GroupTag> GroupTags { get; set; }

    public virtual DbSet<InvoiceDtl> InvoiceDtls { get; set; }

    public virtual DbSet<Invoice> Invoices { get; set; }

    public virtual DbSet<InvoiceStateDtl> InvoiceStateDtls { get; set; }

    public virtual DbSet<InvoiceState> InvoiceStates { get; set; }

    public virtual DbSet<Location> Locations { get; set; }

    public virtual DbSet<LocationType> LocationTypes { get; set; }

    public virtual DbSet<Material> Materials { get; set; }

    public virtual DbSet<MaterialTexture> MaterialTextures { get; set; }

    public virtual DbSet<Payment> Payments { get; set; }

    public virtual DbSet<PaymentType> PaymentTypes { get; set; }

    public virtual DbSet<PlaceHolder> PlaceHolders { get; set; }

    public virtual DbSet<Position> Positions { get; set; }

    public virtual DbSet<ProductPubObjectDtl> ProductPubObjectDtls { get; set; }

    public virtual DbSet<ProductRef> ProductRefs { get; set; }

    public virtual DbSet<Product> Products { get; set; }

    public virtual DbSet<ProductTag> ProductTags { get; set; }

    public virtual DbSet<Property> Properties { get; set; }

    public virtual DbSet<PropertyBigInt> PropertyBigInts { get; set; }

    public virtual DbSet<PropertyDate> PropertyDates { get; set; }

    public virtual DbSet<PropertyDtl> PropertyDtls { get; set; }

    public virtual DbSet<PropertyFlag> PropertyFlags { get; set; }

    public virtual DbSet<PropertyFloat> PropertyFloats { get; set; }

    public virtual DbSet<PropertyGroup> PropertyGroups { get; set; }

    public virtual DbSet<PropertyImage> PropertyImages { get; set; }

    public virtual DbSet<PropertyShortString> PropertyShortStrings { get; set; }

    public virtual DbSet<PropertyString> PropertyStrings { get; set; }

    public virtual DbSet<PropertyText> PropertyTexts { get; set; }

    public virtual DbSet<PropertyValueDtl> PropertyValueDtls { get; set; }

    public virtual DbSet<PropertyWord> PropertyWords { get; set; }

    public virtual DbSet<PubObjectDtl> PubObjectDtls { get; set; }

    public virtual DbSet<PubObjectRef> PubObjectRefs { get; set; }

    public virtual DbSet<PubObject> PubObjects { get; set; }

    public virtual DbSet<PubObjectType> PubObjectTypes { get; set; }

    public virtual DbSet<RateSeperationDistance> RateSeperationDistances { get; set; }

    public virtual DbSet<Sample2> Sample2 { get; set; }

    public virtual DbSet<Setting> Settings { get; set; }

    public virtual DbSet<Shift> Shifts { get; set; }

    public virtual DbSet<ShiftsDtl> ShiftsDtls { get; set; }

    public virtual DbSet<sysdiagram> sysdiagrams { get; set; }

    public virtual DbSet<Tag> Tags { get; set; }

    public virtual DbSet<TemplatePreview> TemplatePreviews { get; set; }

    public virtual DbSet<TemplateSubmit> TemplateSubmits { get; set; }

    public virtual DbSet<Texture> Textures { get; set; }

    public virtual DbSet<User> Users { get; set; }

    public virtual DbSet<Grp_RelationData> Grp_RelationData { get; set; }

    public virtual DbSet<Offer> Offers { get; set; }

    public virtual DbSet<ProductDtl> ProductDtls { get; set; }


    /// <summary>
    /// Runs the P050 function import through the underlying ObjectContext and returns its rows as
    /// P050_Result objects. The returned ObjectResult can be enumerated only once, so call ToList()
    /// when the rows are needed more than once.
    /// </summary>
    public virtual ObjectResult<P050_Result> P050(string description)
    {

        // A null description still needs a parameter of known type; the typeof(string) form
        // carries the type with no value, so the function receives a null Description.
        var descriptionParameter = description != null ?
            new ObjectParameter("Description", description) :
            new ObjectParameter("Description", typeof(string));


        // The cast reaches the ObjectContext behind the DbContext, because ExecuteFunction is on
        // ObjectContext and not on DbContext.
        return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<P050_Result>("P050", descriptionParameter);

    }


    /// <summary>
    /// Runs P041 for one product and returns P041_Result rows; as with P050, the result can be
    /// enumerated only once.
    /// </summary>
    public virtual ObjectResult<P041_Result> P041(Nullable<int> product_ID)
    {

        // For product_ID 7, the parameter carries the value 7; for null, it carries only the int
        // type, so the function receives a null Product_ID.
        var product_IDParameter = product_ID.HasValue ?
            new ObjectParameter("Product_ID", product_ID) :
            new ObjectParameter("Product_ID", typeof(int));


        return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<P041_Result>("P041", product_IDParameter);

    }

}

public partial class ProductPubObjectDtl
{

    /// <summary>
    /// Links one ProductDtl to one PubObject through two required long references; ProductDtl also
    /// has its own required PubObject reference, and this type gives it additional PubObject links.
    /// </summary>
    public  long ProductPubObjectDtls_ID { get; set; }

    public  long ProductPubObjectDtls_ProductDtls_Ref { get; set; }

    public  long ProductPubObjectDtls_PubObjects_Ref { get; set; }



    public virtual PubObject PubObject { get; set; }

    public virtual ProductDtl ProductDtl { get; set; }

}

}
