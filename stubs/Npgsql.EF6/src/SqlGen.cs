// Stand-in for the EF6 provider for PostgreSQL (EntityFramework6.Npgsql), handing on to Npgsql:
// turns EF6 command trees (query, insert, update, delete, function) into PostgreSQL SQL.
// Every relational node becomes one SELECT; a node that cannot be merged into the SELECT below it wraps
// that SELECT as a subquery. Joins stay in FROM; CROSS/OUTER APPLY become LATERAL joins.
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Globalization;
using System.Linq;

namespace Npgsql.EF6
{
    internal sealed class SqlGen
    {
        internal readonly List<NpgsqlParameter> DmlParameters = new List<NpgsqlParameter>();
        readonly Dictionary<string, Sym> scope = new Dictionary<string, Sym>();
        bool dml;
        int aliases;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>A value in scope: a leaf is one SQL expression, a record has named parts (rows, entities, joins).</summary>
        sealed class Sym
        {
            public string Sql;
            public List<string> Names;
            public List<Sym> Kids;
            public bool IsLeaf => Names == null;
            public static Sym Leaf(string sql) => new Sym { Sql = sql };
            public static Sym Rec(IEnumerable<string> names, IEnumerable<Sym> kids) => new Sym { Names = names.ToList(), Kids = kids.ToList() };
            public Sym Child(string name)
            {
                var i = Names.IndexOf(name);
                if (i < 0) throw new NotSupportedException("Npgsql.EF6: no member " + name);
                return Kids[i];
            }
            public IEnumerable<string> Leaves() => IsLeaf ? new[] { Sql } : Kids.SelectMany(k => k.Leaves());
            public Sym Map(Func<string, string> f) => IsLeaf ? Leaf(f(Sql)) : Rec(Names, Kids.Select(k => k.Map(f)));
        }

        /// <summary>One SELECT being built. Cols == null: its element is the FROM element (Sym).</summary>
        sealed class Sel
        {
            public string From, Where, GroupBy, OrderBy, Limit, Offset;
            public Sym Sym, Out;
            public List<string> Cols;
            public bool Agg, Distinct;
            public bool Shaped => Cols != null || Agg || Distinct || OrderBy != null || Limit != null || Offset != null;
        }

        internal static string Q(string id) => "\"" + id.Replace("\"", "\"\"") + "\"";

        public string Generate(DbCommandTree tree)
        {
            switch (tree)
            {
                case DbQueryCommandTree q: return ToSql(Rel(q.Query));
                case DbInsertCommandTree i:
                {
                    var table = Target(i.Target);
                    var sets = i.SetClauses.Cast<DbSetClause>().ToList();
                    return "INSERT INTO " + table + (sets.Count == 0 ? " DEFAULT VALUES" :
                        " (" + string.Join(", ", sets.Select(c => Sql(c.Property))) + ") VALUES (" + string.Join(", ", sets.Select(c => Sql(c.Value))) + ")")
                        + Returning(i.Returning);
                }
                case DbUpdateCommandTree u:
                {
                    var table = Target(u.Target);
                    var sets = u.SetClauses.Cast<DbSetClause>().Select(c => Sql(c.Property) + " = " + Sql(c.Value)).ToList();
                    if (sets.Count == 0) // nothing to set: touch the row so that the rows-affected check still works
                    {
                        var key = Q(((DbScanExpression)u.Target.Expression).Target.ElementType.KeyMembers[0].Name);
                        sets.Add(key + " = " + key);
                    }
                    return "UPDATE " + table + " SET " + string.Join(", ", sets) + " WHERE " + Sql(u.Predicate) + Returning(u.Returning);
                }
                case DbDeleteCommandTree d: return "DELETE FROM " + Target(d.Target) + " WHERE " + Sql(d.Predicate);
                case DbFunctionCommandTree f:
                {
                    var fn = f.EdmFunction;
                    if (fn.CommandTextAttribute != null) return fn.CommandTextAttribute;
                    return "SELECT * FROM " + FunctionName(fn) + "(" + string.Join(", ", fn.Parameters.Select(p => "@" + p.Name)) + ")";
                }
                default: throw new NotSupportedException("Npgsql.EF6: command tree " + tree.GetType().Name);
            }
        }

        // ---- DML helpers: the target table's columns are bare names; constants become parameters.
        string Target(DbExpressionBinding target)
        {
            dml = true;
            var set = ((DbScanExpression)target.Expression).Target;
            scope[target.VariableName] = Sym.Rec(Props(set.ElementType).Select(p => p.Name), Props(set.ElementType).Select(p => Sym.Leaf(Q(p.Name))));
            return Table(set);
        }

        string Returning(DbExpression r)
        {
            if (r == null) return "";
            var cols = new List<string>();
            Flatten(Val(r), "C1", cols, new HashSet<string>());
            return " RETURNING " + string.Join(", ", cols);
        }

        static string Table(EntitySetBase set) =>
            set is EntitySet es && !string.IsNullOrEmpty(es.DefiningQuery) ? "(" + es.DefiningQuery + ")"
                : Q(set.Schema ?? "dbo") + "." + Q(set.Table ?? set.Name);

        static string FunctionName(EdmFunction fn) =>
            (fn.Schema != null ? Q(fn.Schema) + "." : "") + Q(fn.StoreFunctionNameAttribute ?? fn.Name);

        static IEnumerable<EdmProperty> Props(EdmType t)
        {
            switch (t)
            {
                case RowType r: return r.Properties;
                case EntityType e: return e.Properties;
                case ComplexType c: return c.Properties;
                default: throw new NotSupportedException("Npgsql.EF6: no properties in " + t.Name);
            }
        }

        static bool Structural(TypeUsage t) => t.EdmType is RowType || t.EdmType is EntityTypeBase || t.EdmType is ComplexType;

        static TypeUsage Element(TypeUsage collection) => ((CollectionType)collection.EdmType).TypeUsage;

        // ---- SELECT building
        string NewAlias() => Q("t" + aliases++);

        void Bind(string name, Sym sym) => scope[name] = sym;

        static string Unique(string name, HashSet<string> used)
        {
            if (used.Add(name)) return name;
            for (var i = 1; ; i++) if (used.Add(name + i)) return name + i;
        }

        /// <summary>Adds "expr AS name" for every leaf of v; returns v with leaves replaced by the column names.</summary>
        static Sym Flatten(Sym v, string name, List<string> cols, HashSet<string> used)
        {
            if (!v.IsLeaf) return Sym.Rec(v.Names, v.Kids.Select((k, i) => Flatten(k, v.Names[i], cols, used)));
            var col = Unique(name, used);
            cols.Add(v.Sql + " AS " + Q(col));
            return Sym.Leaf(col);
        }

        static void EnsureCols(Sel s)
        {
            if (s.Cols != null) return;
            s.Cols = new List<string>();
            s.Out = Flatten(s.Sym, "C1", s.Cols, new HashSet<string>());
        }

        static string ToSql(Sel s)
        {
            EnsureCols(s);
            return "SELECT " + (s.Distinct ? "DISTINCT " : "") + string.Join(", ", s.Cols)
                + (s.From != null ? " FROM " + s.From : "") + (s.Where != null ? " WHERE " + s.Where : "")
                + (s.GroupBy != null ? " GROUP BY " + s.GroupBy : "") + (s.OrderBy != null ? " ORDER BY " + s.OrderBy : "")
                + (s.Limit != null ? " LIMIT " + s.Limit : "") + (s.Offset != null ? " OFFSET " + s.Offset : "");
        }

        Sel Wrap(Sel s)
        {
            var alias = NewAlias();
            var sql = ToSql(s);
            return new Sel { From = "(" + sql + ") AS " + alias, Sym = s.Out.Map(c => alias + "." + Q(c)) };
        }

        /// <summary>The SELECT of a binding's input, wrapped if it already has clauses the caller cannot add to.</summary>
        Sel Input(DbExpressionBinding b, Func<Sel, bool> mustWrap)
        {
            var s = Rel(b.Expression);
            if (mustWrap(s)) s = Wrap(s);
            Bind(b.VariableName, s.Sym);
            return s;
        }

        Sel Rel(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Scan:
                case DbExpressionKind.InnerJoin:
                case DbExpressionKind.LeftOuterJoin:
                case DbExpressionKind.FullOuterJoin:
                case DbExpressionKind.CrossJoin:
                case DbExpressionKind.CrossApply:
                case DbExpressionKind.OuterApply:
                case DbExpressionKind.Function:
                {
                    var from = FromItem(e, out var sym);
                    return new Sel { From = from, Sym = sym };
                }
                case DbExpressionKind.Filter:
                {
                    var f = (DbFilterExpression)e;
                    var s = Input(f.Input, x => x.Shaped);
                    s.Where = s.Where == null ? Sql(f.Predicate) : "(" + s.Where + " AND " + Sql(f.Predicate) + ")";
                    return s;
                }
                case DbExpressionKind.Project:
                {
                    var p = (DbProjectExpression)e;
                    var s = Input(p.Input, x => x.Cols != null || x.Distinct || x.Agg);
                    s.Cols = new List<string>();
                    s.Out = Flatten(Val(p.Projection), "C1", s.Cols, new HashSet<string>());
                    return s;
                }
                case DbExpressionKind.Sort:
                {
                    var so = (DbSortExpression)e;
                    var s = Input(so.Input, x => x.Shaped);
                    s.OrderBy = Keys(so.SortOrder);
                    return s;
                }
                case DbExpressionKind.Skip:
                {
                    var sk = (DbSkipExpression)e;
                    var s = Input(sk.Input, x => x.Shaped);
                    s.OrderBy = Keys(sk.SortOrder);
                    s.Offset = Sql(sk.Count);
                    return s;
                }
                case DbExpressionKind.Limit:
                {
                    var l = (DbLimitExpression)e;
                    var s = Rel(l.Argument);
                    if (s.Limit != null) s = Wrap(s);
                    s.Limit = Sql(l.Limit);
                    return s;
                }
                case DbExpressionKind.Distinct:
                {
                    var s = Rel(((DbDistinctExpression)e).Argument);
                    if (s.OrderBy != null || s.Limit != null || s.Offset != null) s = Wrap(s);
                    EnsureCols(s);
                    s.Distinct = true;
                    return s;
                }
                case DbExpressionKind.GroupBy: return GroupBy((DbGroupByExpression)e);
                case DbExpressionKind.UnionAll:
                case DbExpressionKind.Intersect:
                case DbExpressionKind.Except:
                {
                    var b = (DbBinaryExpression)e;
                    var l = Rel(b.Left);
                    var r = Rel(b.Right);
                    EnsureCols(l);
                    var op = e.ExpressionKind == DbExpressionKind.UnionAll ? " UNION ALL " : e.ExpressionKind == DbExpressionKind.Intersect ? " INTERSECT " : " EXCEPT ";
                    var alias = NewAlias();
                    return new Sel { From = "((" + ToSql(l) + ")" + op + "(" + ToSql(r) + ")) AS " + alias, Sym = l.Out.Map(c => alias + "." + Q(c)) };
                }
                case DbExpressionKind.NewInstance: // a literal collection, e.g. EF's single-row table
                {
                    var ni = (DbNewInstanceExpression)e;
                    var rows = ni.Arguments.Select(a => Val(a)).ToList();
                    var empty = rows.Count == 0;
                    if (empty) rows.Add(NullOf(Element(e.ResultType)));
                    var sels = rows.Select(v => { var s = new Sel { Cols = new List<string>() }; s.Out = Flatten(v, "C1", s.Cols, new HashSet<string>()); return s; }).ToList();
                    if (empty) sels[0].Where = "FALSE";
                    if (sels.Count == 1) return sels[0];
                    var alias = NewAlias();
                    return new Sel { From = "(" + string.Join(" UNION ALL ", sels.Select(s => "(" + ToSql(s) + ")")) + ") AS " + alias, Sym = sels[0].Out.Map(c => alias + "." + Q(c)) };
                }
                default: throw new NotSupportedException("Npgsql.EF6: relational expression " + e.ExpressionKind);
            }
        }

        Sel GroupBy(DbGroupByExpression g)
        {
            var s = Rel(g.Input.Expression);
            if (s.Shaped) s = Wrap(s);
            Bind(g.Input.VariableName, s.Sym);
            Bind(g.Input.GroupVariableName, s.Sym);
            var props = ((RowType)Element(g.ResultType).EdmType).Properties;
            var used = new HashSet<string>();
            var names = new List<string>();
            s.Cols = new List<string>();
            var keys = new List<string>();
            for (var i = 0; i < g.Keys.Count; i++)
            {
                var k = Sql(g.Keys[i]);
                keys.Add(g.Keys[i] is DbConstantExpression ? "CAST(" + k + " AS " + TypeName(g.Keys[i].ResultType) + ")" : k);
                names.Add(Unique(props[i].Name, used));
                s.Cols.Add(k + " AS " + Q(names[i]));
            }
            for (var j = 0; j < g.Aggregates.Count; j++)
            {
                var name = Unique(props[g.Keys.Count + j].Name, used);
                names.Add(name);
                var a = g.Aggregates[j] as DbFunctionAggregate ?? throw new NotSupportedException("Npgsql.EF6: group aggregate");
                s.Cols.Add(Aggregate(a.Function, a.Arguments.Count > 0 ? Sql(a.Arguments[0]) : "*", a.Distinct, a.ResultType) + " AS " + Q(name));
            }
            s.Out = Sym.Rec(props.Select(p => p.Name), names.Select(Sym.Leaf));
            s.GroupBy = keys.Count > 0 ? string.Join(", ", keys) : null;
            s.Agg = true;
            return s;
        }

        static string Aggregate(EdmFunction fn, string arg, bool distinct, TypeUsage result)
        {
            string name;
            switch (fn.Name.ToUpperInvariant())
            {
                case "COUNT": case "BIGCOUNT": name = "COUNT"; break;
                case "STDEV": name = "stddev_samp"; break;
                case "STDEVP": name = "stddev_pop"; break;
                case "VAR": name = "var_samp"; break;
                case "VARP": name = "var_pop"; break;
                default: name = fn.Name.ToUpperInvariant(); break;
            }
            return "CAST(" + name + "(" + (distinct ? "DISTINCT " : "") + arg + ") AS " + TypeName(result) + ")";
        }

        string Keys(IList<DbSortClause> keys) => string.Join(", ", keys.Select(k =>
            (k.Expression is DbConstantExpression ? "CAST(" + Sql(k.Expression) + " AS " + TypeName(k.Expression.ResultType) + ")" : Sql(k.Expression))
            + (k.Ascending ? " NULLS FIRST" : " DESC NULLS LAST"))); // NULLs order as in SQL Server

        /// <summary>A FROM item for a relational expression, and the symbol of its element.</summary>
        string FromItem(DbExpression e, out Sym sym)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Scan:
                {
                    var set = ((DbScanExpression)e).Target;
                    var alias = NewAlias();
                    sym = Sym.Rec(Props(set.ElementType).Select(p => p.Name), Props(set.ElementType).Select(p => Sym.Leaf(alias + "." + Q(p.Name))));
                    return Table(set) + " AS " + alias;
                }
                case DbExpressionKind.Function when e.ResultType.EdmType is CollectionType:
                {
                    var f = (DbFunctionExpression)e;
                    var alias = NewAlias();
                    var props = Props(Element(e.ResultType).EdmType).ToList();
                    sym = Sym.Rec(props.Select(p => p.Name), props.Select(p => Sym.Leaf(alias + "." + Q(p.Name))));
                    return FunctionName(f.Function) + "(" + string.Join(", ", f.Arguments.Select(Sql)) + ") AS " + alias;
                }
                case DbExpressionKind.InnerJoin:
                case DbExpressionKind.LeftOuterJoin:
                case DbExpressionKind.FullOuterJoin:
                {
                    var j = (DbJoinExpression)e;
                    var l = FromItem(j.Left.Expression, out var ls);
                    var r = FromItem(j.Right.Expression, out var rs);
                    Bind(j.Left.VariableName, ls);
                    Bind(j.Right.VariableName, rs);
                    sym = Sym.Rec(new[] { j.Left.VariableName, j.Right.VariableName }, new[] { ls, rs });
                    var kind = e.ExpressionKind == DbExpressionKind.InnerJoin ? " INNER JOIN " : e.ExpressionKind == DbExpressionKind.LeftOuterJoin ? " LEFT OUTER JOIN " : " FULL OUTER JOIN ";
                    return "(" + l + kind + r + " ON " + Sql(j.JoinCondition) + ")";
                }
                case DbExpressionKind.CrossJoin:
                {
                    var inputs = ((DbCrossJoinExpression)e).Inputs;
                    var items = new List<string>();
                    var syms = new List<Sym>();
                    foreach (var b in inputs)
                    {
                        items.Add(FromItem(b.Expression, out var s));
                        syms.Add(s);
                        Bind(b.VariableName, s);
                    }
                    sym = Sym.Rec(inputs.Select(b => b.VariableName), syms);
                    return "(" + string.Join(" CROSS JOIN ", items) + ")";
                }
                case DbExpressionKind.CrossApply:
                case DbExpressionKind.OuterApply:
                {
                    var a = (DbApplyExpression)e;
                    var l = FromItem(a.Input.Expression, out var ls);
                    Bind(a.Input.VariableName, ls);
                    var r = Wrap(Rel(a.Apply.Expression));
                    sym = Sym.Rec(new[] { a.Input.VariableName, a.Apply.VariableName }, new[] { ls, r.Sym });
                    return "(" + l + (e.ExpressionKind == DbExpressionKind.CrossApply ? " CROSS JOIN LATERAL " + r.From : " LEFT JOIN LATERAL " + r.From + " ON TRUE") + ")";
                }
                default:
                {
                    var w = Wrap(Rel(e));
                    sym = w.Sym;
                    return w.From;
                }
            }
        }

        // ---- values
        Sym Val(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.VariableReference:
                    var name = ((DbVariableReferenceExpression)e).VariableName;
                    return scope.TryGetValue(name, out var s) ? s : throw new NotSupportedException("Npgsql.EF6: unbound variable " + name);
                case DbExpressionKind.Property:
                    var pe = (DbPropertyExpression)e;
                    var inst = Val(pe.Instance);
                    if (inst.IsLeaf) throw new NotSupportedException("Npgsql.EF6: member " + pe.Property.Name + " of a scalar");
                    return inst.Child(pe.Property.Name);
                case DbExpressionKind.NewInstance when Structural(e.ResultType):
                    var props = Props(e.ResultType.EdmType).ToList();
                    return Sym.Rec(props.Select(p => p.Name), ((DbNewInstanceExpression)e).Arguments.Select(Val));
                case DbExpressionKind.Null when Structural(e.ResultType):
                    return NullOf(e.ResultType);
                case DbExpressionKind.Element when Structural(e.ResultType):
                    var w = Wrap(Rel(((DbElementExpression)e).Argument));
                    return w.Sym.Map(leaf => "(SELECT " + leaf + " FROM " + w.From + ")");
                default: return Sym.Leaf(Sql(e));
            }
        }

        static Sym NullOf(TypeUsage t) => Structural(t)
            ? Sym.Rec(Props(t.EdmType).Select(p => p.Name), Props(t.EdmType).Select(p => NullOf(p.TypeUsage)))
            : Sym.Leaf("CAST(NULL AS " + TypeName(t) + ")");

        string Sql(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Constant:
                    var c = (DbConstantExpression)e;
                    if (!dml) return Literal(c.Value);
                    var pname = "p" + DmlParameters.Count;
                    DmlParameters.Add(ProviderServices.CreateParameter(pname, c.ResultType, c.Value is byte b ? (short)b : c.Value));
                    return "@" + pname;
                case DbExpressionKind.Null: return "CAST(NULL AS " + TypeName(e.ResultType) + ")";
                case DbExpressionKind.ParameterReference: return "@" + ((DbParameterReferenceExpression)e).ParameterName;
                case DbExpressionKind.NewInstance when !Structural(e.ResultType):
                    throw new NotSupportedException("Npgsql.EF6: collection constructor used as a scalar");
                case DbExpressionKind.VariableReference:
                case DbExpressionKind.Property:
                case DbExpressionKind.NewInstance:
                    var v = Val(e);
                    return v.IsLeaf ? v.Sql : throw new NotSupportedException("Npgsql.EF6: structured value used as a scalar");
                case DbExpressionKind.Equals: return Bin(e, " = ");
                case DbExpressionKind.NotEquals: return Bin(e, " <> ");
                case DbExpressionKind.LessThan: return Bin(e, " < ");
                case DbExpressionKind.LessThanOrEquals: return Bin(e, " <= ");
                case DbExpressionKind.GreaterThan: return Bin(e, " > ");
                case DbExpressionKind.GreaterThanOrEquals: return Bin(e, " >= ");
                case DbExpressionKind.And: return Bin(e, " AND ");
                case DbExpressionKind.Or: return Bin(e, " OR ");
                case DbExpressionKind.Not: return "(NOT " + Sql(((DbNotExpression)e).Argument) + ")";
                case DbExpressionKind.IsNull:
                    var n = Val(((DbIsNullExpression)e).Argument);
                    return "(" + string.Join(" AND ", n.Leaves().Select(x => x + " IS NULL")) + ")";
                case DbExpressionKind.Like:
                    var like = (DbLikeExpression)e;
                    return "(" + Sql(like.Argument) + " LIKE " + Sql(like.Pattern)
                        + (like.Escape.ExpressionKind == DbExpressionKind.Null ? "" : " ESCAPE " + Sql(like.Escape)) + ")";
                case DbExpressionKind.Plus: return Arith(e, " + ");
                case DbExpressionKind.Minus: return Arith(e, " - ");
                case DbExpressionKind.Multiply: return Arith(e, " * ");
                case DbExpressionKind.Divide: return Arith(e, " / ");
                case DbExpressionKind.Modulo: return Arith(e, " % ");
                case DbExpressionKind.UnaryMinus: return "(-" + Sql(((DbArithmeticExpression)e).Arguments[0]) + ")";
                case DbExpressionKind.Case:
                    var cs = (DbCaseExpression)e;
                    return "CASE" + string.Concat(cs.When.Select((w, i) => " WHEN " + Sql(w) + " THEN " + Sql(cs.Then[i])))
                        + " ELSE " + Sql(cs.Else) + " END";
                case DbExpressionKind.Cast: return "CAST(" + Sql(((DbCastExpression)e).Argument) + " AS " + TypeName(e.ResultType) + ")";
                case DbExpressionKind.In:
                    var inx = (DbInExpression)e;
                    return inx.List.Count == 0 ? "FALSE" : "(" + Sql(inx.Item) + " IN (" + string.Join(", ", inx.List.Select(Sql)) + "))";
                case DbExpressionKind.IsEmpty: return "(NOT EXISTS (" + ToSql(Rel(((DbIsEmptyExpression)e).Argument)) + "))";
                case DbExpressionKind.Element:
                    var es = Rel(((DbElementExpression)e).Argument);
                    EnsureCols(es);
                    if (es.Out.Leaves().Count() != 1) throw new NotSupportedException("Npgsql.EF6: element of a row");
                    return "(" + ToSql(es) + ")";
                case DbExpressionKind.Function: return Function((DbFunctionExpression)e);
                default: throw new NotSupportedException("Npgsql.EF6: expression " + e.ExpressionKind);
            }
        }

        string Bin(DbExpression e, string op)
        {
            var b = (DbBinaryExpression)e;
            return "(" + Sql(b.Left) + op + Sql(b.Right) + ")";
        }

        string Arith(DbExpression e, string op) => "(" + string.Join(op, ((DbArithmeticExpression)e).Arguments.Select(Sql)) + ")";

        static readonly Dictionary<string, string> Canonical = new Dictionary<string, string>
        {
            ["Concat"] = "({0} || {1})", ["Contains"] = "(strpos({0}, {1}) > 0)", ["StartsWith"] = "starts_with({0}, {1})",
            ["EndsWith"] = "(right({0}, length({1})) = {1})", ["IndexOf"] = "strpos({1}, {0})", ["Length"] = "length({0})",
            ["Left"] = "left({0}, CAST({1} AS int))", ["Right"] = "right({0}, CAST({1} AS int))",
            ["Substring"] = "substr({0}, CAST({1} AS int), CAST({2} AS int))", ["ToLower"] = "lower({0})", ["ToUpper"] = "upper({0})",
            ["Trim"] = "btrim({0})", ["LTrim"] = "ltrim({0})", ["RTrim"] = "rtrim({0})", ["Replace"] = "replace({0}, {1}, {2})",
            ["Reverse"] = "reverse({0})", ["Abs"] = "abs({0})", ["Ceiling"] = "ceil({0})", ["Floor"] = "floor({0})", ["Power"] = "power({0}, {1})",
            ["Year"] = "CAST(date_part('year', {0}) AS int)", ["Month"] = "CAST(date_part('month', {0}) AS int)",
            ["Day"] = "CAST(date_part('day', {0}) AS int)", ["Hour"] = "CAST(date_part('hour', {0}) AS int)",
            ["Minute"] = "CAST(date_part('minute', {0}) AS int)", ["Second"] = "CAST(floor(date_part('second', {0})) AS int)",
            ["Millisecond"] = "(CAST(floor(date_part('milliseconds', {0})) AS int) % 1000)", ["DayOfYear"] = "CAST(date_part('doy', {0}) AS int)",
            ["CurrentDateTime"] = "LOCALTIMESTAMP", ["CurrentUtcDateTime"] = "CAST(now() AT TIME ZONE 'UTC' AS timestamp)",
            ["TruncateTime"] = "date_trunc('day', {0})", ["CreateDateTime"] = "make_timestamp({0}, {1}, {2}, {3}, {4}, {5})",
            ["AddYears"] = "({0} + CAST({1} AS float8) * INTERVAL '1 year')", ["AddMonths"] = "({0} + CAST({1} AS float8) * INTERVAL '1 month')",
            ["AddDays"] = "({0} + CAST({1} AS float8) * INTERVAL '1 day')", ["AddHours"] = "({0} + CAST({1} AS float8) * INTERVAL '1 hour')",
            ["AddMinutes"] = "({0} + CAST({1} AS float8) * INTERVAL '1 minute')", ["AddSeconds"] = "({0} + CAST({1} AS float8) * INTERVAL '1 second')",
            ["AddMilliseconds"] = "({0} + CAST({1} AS float8) * INTERVAL '1 millisecond')",
            ["DiffYears"] = "CAST(date_part('year', {1}) - date_part('year', {0}) AS int)",
            ["DiffDays"] = "(CAST({1} AS date) - CAST({0} AS date))",
            ["DiffHours"] = "CAST(floor(date_part('epoch', {1} - {0}) / 3600) AS int)",
            ["DiffMinutes"] = "CAST(floor(date_part('epoch', {1} - {0}) / 60) AS int)",
            ["DiffSeconds"] = "CAST(floor(date_part('epoch', {1} - {0})) AS int)",
            ["NewGuid"] = "gen_random_uuid()", ["BitwiseAnd"] = "({0} & {1})", ["BitwiseOr"] = "({0} | {1})",
            ["BitwiseXor"] = "({0} # {1})", ["BitwiseNot"] = "(~{0})",
        };

        string Function(DbFunctionExpression f)
        {
            var fn = f.Function;
            if (fn.AggregateAttribute && f.Arguments.Count == 1 && f.Arguments[0].ResultType.EdmType is CollectionType)
            {   // an aggregate over a collection: a scalar subquery
                var w = Wrap(Rel(f.Arguments[0]));
                return "(SELECT " + Aggregate(fn, w.Sym.Leaves().Single(), false, f.ResultType) + " FROM " + w.From + ")";
            }
            var args = f.Arguments.Select(Sql).ToArray();
            if (fn.NamespaceName == "Edm")
            {
                if ((fn.Name == "Round" || fn.Name == "Truncate") && args.Length == 2)
                    return "CAST(" + (fn.Name == "Round" ? "round" : "trunc") + "(CAST(" + args[0] + " AS numeric), CAST(" + args[1] + " AS int)) AS " + TypeName(f.ResultType) + ")";
                if (fn.Name == "Round" || fn.Name == "Truncate") return (fn.Name == "Round" ? "round(" : "trunc(") + args[0] + ")";
                // Canonical functions missing from the table, such as DiffMonths or
                // CurrentDateTimeOffset, throw here, whereas the real provider translates them.
                if (!Canonical.TryGetValue(fn.Name, out var template)) throw new NotSupportedException("Npgsql.EF6: function Edm." + fn.Name);
                return string.Format(template, args);
            }
            var name = fn.StoreFunctionNameAttribute ?? fn.Name;
            if (fn.NiladicFunctionAttribute) return name;
            return (fn.BuiltInAttribute ? name : FunctionName(fn)) + "(" + string.Join(", ", args) + ")";
        }

        static string TypeName(TypeUsage t)
        {
            if (!(t.EdmType is PrimitiveType pt)) throw new NotSupportedException("Npgsql.EF6: no SQL type for " + t.EdmType.Name);
            switch (pt.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Int64: return "bigint";
                case PrimitiveTypeKind.Int32: return "int";
                case PrimitiveTypeKind.Int16:
                case PrimitiveTypeKind.Byte:
                case PrimitiveTypeKind.SByte: return "smallint";
                case PrimitiveTypeKind.Boolean: return "boolean";
                case PrimitiveTypeKind.Double: return "float8";
                case PrimitiveTypeKind.Single: return "real";
                case PrimitiveTypeKind.Decimal: return "numeric";
                case PrimitiveTypeKind.String: return "text";
                case PrimitiveTypeKind.DateTime: return "timestamp";
                case PrimitiveTypeKind.DateTimeOffset: return "timestamptz";
                case PrimitiveTypeKind.Time: return "interval";
                case PrimitiveTypeKind.Guid: return "uuid";
                case PrimitiveTypeKind.Binary: return "bytea";
                default: throw new NotSupportedException("Npgsql.EF6: no SQL type for " + pt.PrimitiveTypeKind);
            }
        }

        static string Literal(object v)
        {
            switch (v)
            {
                case null: return "NULL";
                case string s: return "'" + s.Replace("'", "''") + "'";
                case bool b: return b ? "TRUE" : "FALSE";
                case int i: return i < 0 ? "(" + i.ToString(Inv) + ")" : i.ToString(Inv);
                case long l: return "CAST(" + l.ToString(Inv) + " AS bigint)";
                case short _: case byte _: case sbyte _: return "CAST(" + Convert.ToString(v, Inv) + " AS smallint)";
                case decimal m: return "CAST(" + m.ToString(Inv) + " AS numeric)";
                case double d: return "CAST(" + (double.IsNaN(d) || double.IsInfinity(d) ? "'" + d.ToString(Inv) + "'" : d.ToString("R", Inv)) + " AS float8)";
                case float f: return "CAST(" + (float.IsNaN(f) || float.IsInfinity(f) ? "'" + f.ToString(Inv) + "'" : f.ToString("R", Inv)) + " AS real)";
                case DateTime dt: return "TIMESTAMP '" + dt.ToString("yyyy-MM-dd HH:mm:ss.ffffff", Inv) + "'";
                case DateTimeOffset dto: return "TIMESTAMPTZ '" + dto.ToString("yyyy-MM-dd HH:mm:ss.ffffffzzz", Inv) + "'";
                case TimeSpan ts: return "INTERVAL '" + (ts.Ticks / 10).ToString(Inv) + " microseconds'";
                case Guid g: return "CAST('" + g.ToString() + "' AS uuid)";
                case byte[] bytes: return "decode('" + BitConverter.ToString(bytes).Replace("-", "") + "', 'hex')";
                default: throw new NotSupportedException("Npgsql.EF6: constant of type " + v.GetType());
            }
        }
    }
}
