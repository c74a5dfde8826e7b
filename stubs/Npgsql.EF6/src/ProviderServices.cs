// Stand-in for the EF6 provider for PostgreSQL (EntityFramework6.Npgsql), handing on to Npgsql:
// the provider services (invariant name "Npgsql.EF6") and the provider manifest (token "15").
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Linq;
using System.Xml;
using NpgsqlTypes;

namespace Npgsql.EF6
{
    /// <summary>EF6 provider services; registered in config as "Npgsql.EF6.ProviderServices, Npgsql.EF6".</summary>
    public sealed class ProviderServices : DbProviderServices
    {
        public static readonly ProviderServices Instance = new ProviderServices();

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest manifest, DbCommandTree tree)
        {
            var gen = new SqlGen();
            var cmd = new EF6Command { CommandText = gen.Generate(tree) };
            foreach (var p in tree.Parameters)
                cmd.Parameters.Add(CreateParameter(p.Key, p.Value, null));
            foreach (var p in gen.DmlParameters) cmd.Parameters.Add(p);
            return new Definition(cmd);
        }

        sealed class Definition : DbCommandDefinition
        {
            readonly EF6Command prototype;
            public Definition(EF6Command c) { prototype = c; }
            public override DbCommand CreateCommand() => (DbCommand)prototype.Clone();
        }

        internal static NpgsqlParameter CreateParameter(string name, TypeUsage type, object value)
        {
            var p = new NpgsqlParameter { ParameterName = name, Value = value ?? DBNull.Value };
            var t = DbTypeOf(type);
            if (t.HasValue) p.NpgsqlDbType = t.Value;
            return p;
        }

        /// <summary>EDM (or store) primitive type to the Npgsql parameter type.</summary>
        internal static NpgsqlDbType? DbTypeOf(TypeUsage type)
        {
            var pt = type?.EdmType as PrimitiveType;
            if (pt == null) return null;
            switch (pt.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Int64: return NpgsqlDbType.Bigint;
                case PrimitiveTypeKind.Int32: return NpgsqlDbType.Integer;
                case PrimitiveTypeKind.Int16:
                case PrimitiveTypeKind.Byte:
                case PrimitiveTypeKind.SByte: return NpgsqlDbType.Smallint;
                case PrimitiveTypeKind.Boolean: return NpgsqlDbType.Boolean;
                case PrimitiveTypeKind.Double: return NpgsqlDbType.Double;
                case PrimitiveTypeKind.Single: return NpgsqlDbType.Real;
                case PrimitiveTypeKind.Decimal: return NpgsqlDbType.Numeric;
                case PrimitiveTypeKind.String: return NpgsqlDbType.Text;
                case PrimitiveTypeKind.DateTime: return NpgsqlDbType.Timestamp;
                case PrimitiveTypeKind.DateTimeOffset: return NpgsqlDbType.TimestampTz;
                case PrimitiveTypeKind.Time: return NpgsqlDbType.Interval;
                case PrimitiveTypeKind.Guid: return NpgsqlDbType.Uuid;
                case PrimitiveTypeKind.Binary: return NpgsqlDbType.Bytea;
                default: return null;
            }
        }

        protected override void SetDbParameterValue(DbParameter parameter, TypeUsage parameterType, object value)
        {
            // Byte/SByte travel as smallint.
            if (value is byte b) value = (short)b;
            else if (value is sbyte sb) value = (short)sb;
            parameter.Value = value ?? DBNull.Value;
        }

        /// <summary>
        /// Returns the fixed token "15" without opening the connection, whereas the real provider
        /// reads the server version from the connection and uses it as the token.
        /// </summary>
        protected override string GetDbProviderManifestToken(DbConnection connection) => ProviderManifest.Token;

        /// <summary>
        /// The token is ignored here, so every manifest is the same, whereas the real provider
        /// builds its manifest from the server version carried in the token.
        /// </summary>
        protected override DbProviderManifest GetDbProviderManifest(string manifestToken) => new ProviderManifest();

        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            if (connection.State == ConnectionState.Open) return true;
            try { using (var c = new NpgsqlConnection(connection.ConnectionString)) c.Open(); return true; }
            catch (PostgresException e) when (e.SqlState == "3D000") { return false; }
        }

        /// <summary>
        /// Always throws, whereas the real provider runs CREATE DATABASE and then creates the
        /// model's tables.
        /// </summary>
        protected override void DbCreateDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
            => throw new NotSupportedException("Npgsql.EF6 stand-in: create the database with the schema SQL script.");

        /// <summary>
        /// Always throws, whereas the real provider drops the database.
        /// </summary>
        protected override void DbDeleteDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
            => throw new NotSupportedException("Npgsql.EF6 stand-in: databases are not deleted through EF.");

        /// <summary>
        /// Always throws, whereas the real provider returns a script that creates the model's
        /// tables.
        /// </summary>
        protected override string DbCreateDatabaseScript(string providerManifestToken, StoreItemCollection storeItemCollection)
            => throw new NotSupportedException("Npgsql.EF6 stand-in: no create-database script.");
    }

    /// <summary>Provider manifest: the store types of the team contract and their EDM mappings both ways.</summary>
    public sealed class ProviderManifest : DbXmlEnabledProviderManifest
    {
        public const string Token = "15";

        const string Xml = @"<?xml version='1.0' encoding='utf-8'?>
<ProviderManifest Namespace='Npgsql' xmlns='http://schemas.microsoft.com/ado/2006/04/edm/providermanifest'>
  <Types>
    <Type Name='bigint' PrimitiveTypeKind='Int64' />
    <Type Name='int' PrimitiveTypeKind='Int32' />
    <Type Name='smallint' PrimitiveTypeKind='Int16' />
    <Type Name='boolean' PrimitiveTypeKind='Boolean' />
    <Type Name='float8' PrimitiveTypeKind='Double' />
    <Type Name='real' PrimitiveTypeKind='Single' />
    <Type Name='numeric' PrimitiveTypeKind='Decimal'>
      <FacetDescriptions>
        <Precision Minimum='1' Maximum='1000' DefaultValue='28' Constant='false' />
        <Scale Minimum='0' Maximum='1000' DefaultValue='8' Constant='false' />
      </FacetDescriptions>
    </Type>
    <Type Name='text' PrimitiveTypeKind='String'>
      <FacetDescriptions>
        <MaxLength DefaultValue='1073741823' Constant='true' />
        <Unicode DefaultValue='true' Constant='true' />
        <FixedLength DefaultValue='false' Constant='true' />
      </FacetDescriptions>
    </Type>
    <Type Name='varchar' PrimitiveTypeKind='String'>
      <FacetDescriptions>
        <MaxLength Minimum='1' Maximum='10485760' DefaultValue='10485760' Constant='false' />
        <Unicode DefaultValue='true' Constant='true' />
        <FixedLength DefaultValue='false' Constant='true' />
      </FacetDescriptions>
    </Type>
    <Type Name='timestamp' PrimitiveTypeKind='DateTime'>
      <FacetDescriptions>
        <Precision Minimum='0' Maximum='6' DefaultValue='6' Constant='false' />
      </FacetDescriptions>
    </Type>
    <Type Name='uuid' PrimitiveTypeKind='Guid' />
    <Type Name='bytea' PrimitiveTypeKind='Binary'>
      <FacetDescriptions>
        <MaxLength DefaultValue='1073741823' Constant='true' />
        <FixedLength DefaultValue='false' Constant='true' />
      </FacetDescriptions>
    </Type>
  </Types>
</ProviderManifest>";

        public ProviderManifest() : base(XmlReader.Create(new StringReader(Xml))) { }

        PrimitiveType Store(string name) => StoreTypeNameToStorePrimitiveType[name];

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            var name = storeType.EdmType.Name.ToLowerInvariant();
            var edm = StoreTypeNameToEdmPrimitiveType[name];
            switch (name)
            {
                case "text": return TypeUsage.CreateStringTypeUsage(edm, true, false);
                case "varchar":
                    return storeType.Facets.TryGetValue("MaxLength", false, out var ml) && ml.Value is int n
                        ? TypeUsage.CreateStringTypeUsage(edm, true, false, n)
                        : TypeUsage.CreateStringTypeUsage(edm, true, false);
                case "numeric":
                    return storeType.Facets.TryGetValue("Precision", false, out var p) && p.Value is byte pb
                        && storeType.Facets.TryGetValue("Scale", false, out var s) && s.Value is byte sb
                        ? TypeUsage.CreateDecimalTypeUsage(edm, pb, sb) : TypeUsage.CreateDecimalTypeUsage(edm);
                case "timestamp": return TypeUsage.CreateDateTimeTypeUsage(edm, null);
                case "bytea": return TypeUsage.CreateBinaryTypeUsage(edm, false);
                default: return TypeUsage.CreateDefaultTypeUsage(edm);
            }
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            var pt = edmType.EdmType as PrimitiveType
                ?? throw new NotSupportedException("Npgsql.EF6: no store type for " + edmType.EdmType.Name);
            switch (pt.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Int64: return TypeUsage.CreateDefaultTypeUsage(Store("bigint"));
                case PrimitiveTypeKind.Int32: return TypeUsage.CreateDefaultTypeUsage(Store("int"));
                case PrimitiveTypeKind.Int16:
                case PrimitiveTypeKind.Byte:
                case PrimitiveTypeKind.SByte: return TypeUsage.CreateDefaultTypeUsage(Store("smallint"));
                case PrimitiveTypeKind.Boolean: return TypeUsage.CreateDefaultTypeUsage(Store("boolean"));
                case PrimitiveTypeKind.Double: return TypeUsage.CreateDefaultTypeUsage(Store("float8"));
                case PrimitiveTypeKind.Single: return TypeUsage.CreateDefaultTypeUsage(Store("real"));
                case PrimitiveTypeKind.Guid: return TypeUsage.CreateDefaultTypeUsage(Store("uuid"));
                case PrimitiveTypeKind.DateTime: return TypeUsage.CreateDateTimeTypeUsage(Store("timestamp"), null);
                case PrimitiveTypeKind.Binary: return TypeUsage.CreateBinaryTypeUsage(Store("bytea"), false);
                case PrimitiveTypeKind.Decimal:
                    return edmType.Facets.TryGetValue("Precision", false, out var p) && p.Value is byte pb
                        && edmType.Facets.TryGetValue("Scale", false, out var s) && s.Value is byte sb
                        ? TypeUsage.CreateDecimalTypeUsage(Store("numeric"), pb, sb) : TypeUsage.CreateDecimalTypeUsage(Store("numeric"));
                case PrimitiveTypeKind.String:
                    return edmType.Facets.TryGetValue("MaxLength", false, out var ml) && ml.Value is int n
                        ? TypeUsage.CreateStringTypeUsage(Store("varchar"), true, false, n)
                        : TypeUsage.CreateStringTypeUsage(Store("text"), true, false);
                // DateTimeOffset, Time and any other kind not listed above throw here, whereas the
                // real manifest has store types for DateTimeOffset and Time.
                default: throw new NotSupportedException("Npgsql.EF6: no store type for " + pt.PrimitiveTypeKind);
            }
        }

        /// <summary>
        /// Throws for every information type, including the store schema definition and mapping
        /// that the real provider returns as XML.
        /// </summary>
        protected override XmlReader GetDbInformation(string informationType) =>
            throw new ProviderIncompatibleException("Npgsql.EF6 stand-in: no " + informationType);

        public override bool SupportsInExpression() => true;

        public override bool SupportsEscapingLikeArgument(out char escapeCharacter) { escapeCharacter = '\\'; return true; }

        public override string EscapeLikeArgument(string argument) =>
            argument.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_");
    }
}
