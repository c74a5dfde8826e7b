/*
 * Runs one paged listing query through the XList stored procedure and turns each returned row into
 * an instance of the caller's type. Page is static and reads the static Connection, which must be
 * set before the first call. Each row is collected as name/value pairs in a CommunicationBase and
 * then converted with To<T>. XListResultBase is a string-only type that can serve as the template.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Prop;
using Prop.Models.XObject;

namespace System {
    public class XList {
        /// <summary>
        /// Static, so every Page call uses the same connection string.
        /// </summary>
        public static String Connection { get; set; }
        public static Dictionary<Int64, List<Object>> Cache { get; set; }

        /// <summary>
        /// Runs the XList stored procedure and maps each row into a new instance built from template.
        /// The template is used only through CreateNewInstance, so its own values are never read.
        /// cats defaults to "0", and obj to 0.
        /// </summary>
        public static List<T> Page<T>(String part, Int32 start, Int32 top, String fields, String group, String tags, String parents, Int32 sort, Boolean showAll, T template, Int64 obj = 0, String cats = "0") {

            // When no rows come back, an empty list is returned rather than null.
            var results = new List<T> ();
            using (SqlConnection conn = new SqlConnection(Connection)) {
                SqlCommand cmd = conn.CreateCommand();
                // CommandType is left at its default, so this runs as text. T-SQL allows a
                // procedure call without EXEC when the call begins the batch. Each procedure
                // argument is bound to a command parameter rather than pasted into the text.
                cmd.CommandText = "[dbo].[XList]" +
                " @part = @part1 " +
                ",@top = @top1 " +
                " ,@start = @start1 " +
                " ,@fds = @fds1 " +
                " ,@cats = @cats1" +
                ",@groups = @groups1 " +
                " , @tags = @tags1" +
                ",@sort = @sort1" +
                ",@parents = @parents1" +
                ",@show = @show1" +
                ",@obj = @obj1" +
                "";

                // A null string here is not sent as SQL NULL, because ADO.NET needs DBNull.Value
                // for that. String arguments are therefore expected to be non-null.
                cmd.Parameters.Add(new SqlParameter("@part1", SqlDbType.NVarChar, 1250) { Value = part });
                cmd.Parameters.Add(new SqlParameter("@top1", SqlDbType.Int) { Value = top });
                cmd.Parameters.Add(new SqlParameter("@start1", SqlDbType.Int) { Value = start });
                cmd.Parameters.Add(new SqlParameter("@fds1", SqlDbType.NVarChar, 4000) { Value = fields });
                cmd.Parameters.Add(new SqlParameter("@cats1", SqlDbType.NVarChar, 1250) { Value = cats });
                cmd.Parameters.Add(new SqlParameter("@groups1", SqlDbType.NVarChar, 1250) { Value = group });
                cmd.Parameters.Add(new SqlParameter("@tags1", SqlDbType.NVarChar, 1250) { Value = tags });
                cmd.Parameters.Add(new SqlParameter("@sort1", SqlDbType.Int) { Value = sort });
                cmd.Parameters.Add(new SqlParameter("@parents1", SqlDbType.NVarChar, 1250) { Value = parents });
                cmd.Parameters.Add(new SqlParameter("@show1", SqlDbType.Bit) { Value = showAll });
                // Built from the Int64 value, so its type is inferred as BigInt instead of being
                // declared like the others.
                cmd.Parameters.Add(new SqlParameter("@obj1",  obj));
                conn.Open();

                using (SqlDataReader reader = cmd.ExecuteReader()) {
                    if (reader.HasRows) {
                        while (reader.Read()) {
                            var row = new CommunicationBase();

                            // Each column becomes a child named after its column, in column order.
                            // A SQL NULL arrives as DBNull.Value, not null.
                            for (int i = 0; i < reader.FieldCount; i++) {
                                row.Add(new CommunicationBase() { Name = reader.GetName(i), Value = reader[i] });
                            }

                            // Each row is converted onto the instance that CreateNewInstance
                            // returns for that row.
                            results.Add(row.To<T>(template.CreateNewInstance()));

                        }
                    }
                }

                conn.Close();
            }

            return results;
        }

    }

    /// <summary>
    /// Template shape for Page rows; every property is a string.
    /// </summary>
    public class XListResultBase {
        public String r { get; set; }
        public String P7 { get; set; }
        public String P6 { get; set; }
        public String P5 { get; set; }
        public String P4 { get; set; }
        public String P3 { get; set; }
        public String Group { get; set; }
        public String cname { get; set; }
        public String part { get; set; }
        public String id { get; set; }
        public String likes { get; set; }
        public String Tags { get; set; }
    }
}
