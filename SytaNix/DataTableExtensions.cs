/*
 * Extends DataTable with relational operations (inner, left and full outer joins, grouping,
 * distinct, union, projection, row and column filters, rollup of continuation rows) and adds parse
 * and text helpers for strings and Token values. Most table operations build a new table with the
 * source's column names and types and fill it with LoadDataRow between BeginLoadData and
 * EndLoadData. NameColumns, AddColumn, the name, pattern and index forms of DeleteColumns, the
 * table forms of ToNumber and ToDate, Update and ReplaceText instead change the given table and
 * return it. The joins copy both tables into a temporary DataSet so a DataRelation finds child
 * rows, and GroupBy builds on Distinct and DataTable.Compute.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using Cliver;

namespace SytaNix
{
    public static class DataTableExtensions
    {
        /// <summary>
        /// Suffixes for a Second-table column whose name is already taken in a join result. The
        /// joins start at index 1, so the first clash becomes "Name_Second" and the next
        /// "Name_Third"; a name whose eight suffixed forms are all taken runs past the array's end
        /// and throws.
        /// </summary>
        private static readonly string[] columnSuffix = new string[] { "First", "Second", "Third", "Fourth", "Fifth", "Sixth", "Seventh", "Eighth", "Nineth" };

        //--Join2Tables

        public static DataTable Join( this DataTable First, DataTable Second, DataColumn[] FJC, DataColumn[] SJC )
        {
            //--Create Empty Table--
            DataTable table = new DataTable( "Join" );

            // Inner join of First and Second on paired key columns. A DataSet rejects two tables
            // with the same name, so Second is renamed first; the rename stays on the caller's
            // Second table, and the copies made below carry the new name.
            if( First.TableName == Second.TableName )
                Second.TableName = Second.TableName + "_Second";
            // Each table is copied because a DataTable can belong to only one DataSet. The copies
            // live in the temporary set, which is disposed at the end, while the caller's tables
            // stay outside it.
            using( var ds = new DataSet() )
            {
                //use a Dataset to make use of a DataRelation object
                ds.Tables.AddRange( new DataTable[] { First.Copy(), Second.Copy() } );

                //Create DataRelation
                DataColumn[] parentcolumns = new DataColumn[ FJC.Length ];
                // The key columns passed in belong to the caller's tables, so each is looked up by
                // name in its copy. FJC and SJC pair up by position and need equal lengths and
                // matching types, or the DataRelation constructor rejects them.
                for( int i = 0; i < parentcolumns.Length; i++ )
                    parentcolumns[ i ] = ds.Tables[ 0 ].Columns[ FJC[ i ].ColumnName ];

                DataColumn[] childcolumns = new DataColumn[ SJC.Length ];
                for( int i = 0; i < childcolumns.Length; i++ )
                    childcolumns[ i ] = ds.Tables[ 1 ].Columns[ SJC[ i ].ColumnName ];

                // With createConstraints false, no unique key is forced on First's key columns and
                // no foreign key on Second's. Duplicate keys on either side, and Second rows with
                // no parent, are therefore allowed.
                DataRelation relation = new DataRelation( string.Empty, parentcolumns, childcolumns, false );
                ds.Relations.Add( relation );

                //Create columns for return table
                for( int i = 0; i < First.Columns.Count; i++ )
                {
                    // Output columns are First's in order, then Second's, so a combined row can be
                    // built by laying the two ItemArrays end to end.
                    table.Columns.Add( First.Columns[ i ].ColumnName, First.Columns[ i ].DataType );
                }

                //If Second Table Used As Master Table Then Add Suffix Name To Dublicate ColumnName
                for( var i = 0; i < Second.Columns.Count; i++ )
                {
                    // A name already in the result gets a suffix instead: with Id in both tables
                    // the output has Id and Id_Second, so both key columns appear in the result.
                    if( !table.Columns.Contains( Second.Columns[ i ].ColumnName ) )
                        table.Columns.Add( Second.Columns[ i ].ColumnName, Second.Columns[ i ].DataType );
                    else
                    {
                        var j = 1;
                        while( table.Columns.Contains( Second.Columns[ i ].ColumnName + "_" + columnSuffix[ j ] ) == true )
                        {
                            j++;
                        }
                        table.Columns.Add( Second.Columns[ i ].ColumnName + "_" + columnSuffix[ j ], Second.Columns[ i ].DataType );
                    }
                }


                //Fill The New Table
                table.BeginLoadData();
                // Rows come from the copy that owns the relation. LoadDataRow with acceptChanges
                // true adds each row as Unchanged, and because the result has no primary key it
                // never finds a row to update and always appends.
                foreach( DataRow parentrow in ds.Tables[ 0 ].Rows )
                {
                    // Deleted rows are skipped because their current values can no longer be read.
                    if( parentrow.RowState == DataRowState.Deleted )
                        continue;
                    DataRow[] childrows = parentrow.GetChildRows( relation );
                    // Parents with no matching child are dropped, which makes this an inner join.
                    // First rows (1,A),(2,B) joined on Id with Second rows (1,5),(1,7),(3,9) give
                    // (1,A,1,5) and (1,A,1,7).
                    if( childrows == null || childrows.Length == 0 )
                        continue;

                    object[] parentarray = parentrow.ItemArray;
                    // Each match yields one output row, so a parent with three children appears
                    // three times.
                    foreach( DataRow childrow in childrows )
                    {
                        object[] childarray = childrow.ItemArray;
                        object[] NewRow = new object[ parentarray.Length + childarray.Length ];
                        Array.Copy( parentarray, 0, NewRow, 0, parentarray.Length );
                        Array.Copy( childarray, 0, NewRow, parentarray.Length, childarray.Length );

                        // The combined array has exactly one value per output column, in the same
                        // order the columns were added.
                        table.LoadDataRow( NewRow, true );
                    }
                }
                // EndLoadData turns notifications, index upkeep and constraint checks back on
                // after the bulk load that BeginLoadData started.
                table.EndLoadData();
            }
            return table;
        }

        public static DataTable Join( this DataTable First, DataTable Second, DataColumn FJC, DataColumn SJC )
        {
            // Single-column form; each key column is wrapped in a one-element array.
            return Join( First, Second, new DataColumn[] { FJC }, new DataColumn[] { SJC } );
        }

        public static DataTable Join( this DataTable First, DataTable Second, string FJC, string SJC )
        {
            // Key columns are looked up by name in the caller's tables. A name that is not found
            // yields null, and the main overload then fails when it reads that column's
            // ColumnName.
            return Join( First, Second, new DataColumn[] { First.Columns[ FJC ] }, new DataColumn[] { Second.Columns[ SJC ] } );
        }

        //--End Join2Tables

        //--LeftJoin2Tables--

        public static DataTable LeftJoin( this DataTable First, DataTable Second, DataColumn[] FJC, DataColumn[] SJC )
        {
            // Left join: every First row appears once per matching Second row, or once with the
            // Second columns empty when nothing matches. A null or row-less Second returns First
            // itself, not a copy, and the Second columns are absent.
            if( Second == null )
                return First;
            if( Second.Rows.Count == 0 )
                return First;
            //--Create Empty Table--
            if( First.TableName == Second.TableName )
                Second.TableName = Second.TableName + "_Second";
            DataTable table = new DataTable( "Join" );
            // The DataSet, relation and output columns are built exactly as in Join, including the
            // suffixed names for clashing Second columns.
            using( var ds = new DataSet() )
            {
                //use a Dataset to make use of a DataRelation object
                ds.Tables.AddRange( new DataTable[] { First.Copy(), Second.Copy() } );

                //Create DataRelation
                DataColumn[] parentcolumns = new DataColumn[ FJC.Length ];
                for( int i = 0; i < parentcolumns.Length; i++ )
                    parentcolumns[ i ] = ds.Tables[ 0 ].Columns[ FJC[ i ].ColumnName ];

                DataColumn[] childcolumns = new DataColumn[ SJC.Length ];
                for( int i = 0; i < childcolumns.Length; i++ )
                    childcolumns[ i ] = ds.Tables[ 1 ].Columns[ SJC[ i ].ColumnName ];

                DataRelation relation = new DataRelation( string.Empty, parentcolumns, childcolumns, false );
                ds.Relations.Add( relation );

                //Create columns for return table
                for( int i = 0; i < First.Columns.Count; i++ )
                {
                    table.Columns.Add( First.Columns[ i ].ColumnName, First.Columns[ i ].DataType );
                }

                //If Second Table Used As Master Table Then Add Suffix Name To Dublicate ColumnName
                for( var i = 0; i < Second.Columns.Count; i++ )
                {
                    if( !table.Columns.Contains( Second.Columns[ i ].ColumnName ) )
                        table.Columns.Add( Second.Columns[ i ].ColumnName, Second.Columns[ i ].DataType );
                    else
                    {
                        var j = 1;
                        while( table.Columns.Contains( Second.Columns[ i ].ColumnName + "_" + columnSuffix[ j ] ) == true )
                        {
                            j++;
                        }
                        table.Columns.Add( Second.Columns[ i ].ColumnName + "_" + columnSuffix[ j ], Second.Columns[ i ].DataType );
                    }
                }
                //Fill The New Table
                table.BeginLoadData();
                foreach( DataRow parentrow in ds.Tables[ 0 ].Rows )
                {
                    // Deleted parent rows are skipped, as in Join, because their values cannot be
                    // read.
                    if( parentrow.RowState == DataRowState.Deleted )
                        continue;
                    object[] parentarray = parentrow.ItemArray;
                    DataRow[] childrows = parentrow.GetChildRows( relation );
                    // Matched parents are expanded exactly as in Join; only the unmatched branch
                    // below differs.
                    if( childrows != null && childrows.Length > 0 )
                    {
                        foreach( DataRow childrow in childrows )
                        {
                            object[] childarray = childrow.ItemArray;
                            object[] NewRow = new object[ parentarray.Length + childarray.Length ];
                            Array.Copy( parentarray, 0, NewRow, 0, parentarray.Length );
                            Array.Copy( childarray, 0, NewRow, parentarray.Length, childarray.Length );
                            table.LoadDataRow( NewRow, true );
                        }
                    }
                    else
                    {
                        // An unmatched parent gets an array only as long as First's columns, and
                        // LoadDataRow leaves the trailing Second columns at their default, DBNull
                        // here. In the Join example, (2,B) becomes (2,B,null,null).
                        object[] NewRow = new object[ parentarray.Length ];
                        Array.Copy( parentarray, 0, NewRow, 0, parentarray.Length );

                        table.LoadDataRow( NewRow, true );
                    }
                }
                table.EndLoadData();
            }
            return table;
        }

        public static DataTable LeftJoin( this DataTable First, DataTable Second, DataColumn FJC, DataColumn SJC )
        {
            if( Second == null )
                return First;
            return LeftJoin( First, Second, new DataColumn[] { FJC }, new DataColumn[] { SJC } );
        }

        public static DataTable LeftJoin( this DataTable First, DataTable Second, string FJC, string SJC )
        {
            if( Second == null )
                return First;
            return LeftJoin( First, Second, new DataColumn[] { First.Columns[ FJC ] }, new DataColumn[] { Second.Columns[ SJC ] } );
        }

        //--End LeftJoin2Tables--

        //--FullOuterJoin--

        public static DataTable FullOuterJoin( this DataTable First, DataTable Second, DataColumn[] FJC, DataColumn[] SJC )
        {
            //Second might be empty => we need all rows on the first
            if( Second == null ) return First;
            //First might be empty => we need all rows on the second
            if( First == null ) return Second;
            //--Create Empty Table--
            if( First.TableName == Second.TableName )
                Second.TableName = Second.TableName + "_Second";
            // Full outer join: the left-join pass is followed by a pass over Second that adds each
            // Second row no First row matched, with the First columns empty. A null input returns
            // the other table itself. Unlike LeftJoin, a Second with no rows is not
            // short-circuited, so every First row comes through with an empty Second part.
            DataTable table = new DataTable( "Join" );
            using( var ds = new DataSet() )
            {
                //use a Dataset to make use of a DataRelation object
                ds.Tables.AddRange( new DataTable[] { First.Copy(), Second.Copy() } );

                //Create DataRelation
                DataColumn[] parentcolumns = new DataColumn[ FJC.Length ];
                for( int i = 0; i < parentcolumns.Length; i++ )
                    parentcolumns[ i ] = ds.Tables[ 0 ].Columns[ FJC[ i ].ColumnName ];

                DataColumn[] childcolumns = new DataColumn[ SJC.Length ];
                for( int i = 0; i < childcolumns.Length; i++ )
                    childcolumns[ i ] = ds.Tables[ 1 ].Columns[ SJC[ i ].ColumnName ];

                DataRelation relation = new DataRelation( string.Empty, parentcolumns, childcolumns, false );
                ds.Relations.Add( relation );

                //Create columns for return table
                for( int i = 0; i < First.Columns.Count; i++ )
                {
                    table.Columns.Add( First.Columns[ i ].ColumnName, First.Columns[ i ].DataType );
                }

                //If Second Table Used As Master Table Then Add Suffix Name To Dublicate ColumnName
                for( var i = 0; i < Second.Columns.Count; i++ )
                {
                    if( !table.Columns.Contains( Second.Columns[ i ].ColumnName ) )
                        table.Columns.Add( Second.Columns[ i ].ColumnName, Second.Columns[ i ].DataType );
                    else
                    {
                        var j = 1;
                        while( table.Columns.Contains( Second.Columns[ i ].ColumnName + "_" + columnSuffix[ j ] ) == true )
                        {
                            j++;
                        }
                        table.Columns.Add( Second.Columns[ i ].ColumnName + "_" + columnSuffix[ j ], Second.Columns[ i ].DataType );
                    }
                }
                //Fill The New Table
                table.BeginLoadData();
                foreach( DataRow parentrow in ds.Tables[ 0 ].Rows )
                {
                    if( parentrow.RowState == DataRowState.Deleted )
                        continue;
                    object[] parentarray = parentrow.ItemArray;
                    DataRow[] childrows = parentrow.GetChildRows( relation );
                    if( childrows != null && childrows.Length > 0 )
                    {
                        foreach( DataRow childrow in childrows )
                        {
                            // RowError serves as a mark on the copied Second row that it found a
                            // parent. It lives only on the copy in the temporary DataSet, so the
                            // caller's rows never carry it.
                            childrow.RowError = "found";
                            object[] childarray = childrow.ItemArray;
                            object[] NewRow = new object[ parentarray.Length + childarray.Length ];
                            Array.Copy( parentarray, 0, NewRow, 0, parentarray.Length );
                            Array.Copy( childarray, 0, NewRow, parentarray.Length, childarray.Length );
                            table.LoadDataRow( NewRow, true );
                        }
                    }
                    else
                    {
                        object[] NewRow = new object[ parentarray.Length ];
                        Array.Copy( parentarray, 0, NewRow, 0, parentarray.Length );
                        table.LoadDataRow( NewRow, true );
                    }
                }
                // Second pass over the copy of Second; here the loop variable holds Second rows.
                foreach( DataRow parentrow in ds.Tables[ 1 ].Rows )
                {
                    if( parentrow.RowState == DataRowState.Deleted )
                        continue;
                    // Rows left unmarked had no parent and go to the result with the First part
                    // empty: in the Join example, (3,9) becomes (null,null,3,9).
                    if( parentrow.RowError != "found" )
                    {
                        parentrow.RowError = "";
                        object[] parentarray = parentrow.ItemArray;
                        // The array is sized to the whole result row, and Second's values are
                        // copied starting at First's column count. The First positions stay null
                        // and load as the column default, DBNull here.
                        object[] NewRow = new object[ ds.Tables[ 0 ].Columns.Count + parentarray.Length ];
                        Array.Copy( parentarray, 0, NewRow, ds.Tables[ 0 ].Columns.Count, parentarray.Length );
                        table.LoadDataRow( NewRow, true );
                    }
                    parentrow.RowError = "";
                }
                table.EndLoadData();
            }
            return table;
        }

        public static DataTable FullOuterJoin( this DataTable First, DataTable Second, DataColumn FJC, DataColumn SJC )
        {
            if( Second == null )
                return First;
            if( First == null )
                return Second;
            return FullOuterJoin( First, Second, new DataColumn[] { FJC }, new DataColumn[] { SJC } );
        }

        /// <summary>
        /// The null checks must come before the column lookups below, which read First.Columns and
        /// Second.Columns.
        /// </summary>
        public static DataTable FullOuterJoin( this DataTable First, DataTable Second, string FJC, string SJC )
        {
            if( Second == null )
                return First;
            if( First == null )
                return Second;
            return FullOuterJoin( First, Second, new DataColumn[] { First.Columns[ FJC ] }, new DataColumn[] { Second.Columns[ SJC ] } );
        }

        //--End FullOuterJoin2Tables--

        //--GroupbyTable
        //--Usage--
        //Create an array of Columns or Expressions contained in the First Table to group by, maybe a subset of the Columns that define the DataTable. Create Alisases for The Grouping Columns
        ////Then Create An Array of String with the Expressions that must be Calculated for Every Distinct Group, And We Create Also Alisaces For the Expressions
        //GroupBy( Table , new DataColumn[]{ Table.Columns[0],Table.Columns[3] } , 
        //          new string[]{ "Sum(Qty)" , "Sum(Subtotal)" } ,
        //          new string[]{ "SumQty" , "SumTotal" }, new Type[]{ typeof( double ), typeof( double ) } );

        public static DataTable GroupBy( this DataTable Table, DataColumn[] Grouping, string[] AggregateExpressions, string[] ExpressionNames, Type[] Types )
        {
            // An empty table comes back as is: the same object, without the aggregate columns and
            // under its own name.
            if( Table.Rows.Count == 0 )
                return Table;

            // Group keys come from Distinct, so each distinct key combination is one output row,
            // sorted by the keys. The aggregate columns are appended after the key columns.
            var ret = Table.Distinct( Grouping );
            ret.TableName = "GROUPBY";

            for( var i = 0; i < ExpressionNames.Length; i++ )
            {
                // ExpressionNames, Types and AggregateExpressions are read pairwise by index, so
                // Types needs an entry for every name, and each expression needs a name at the
                // same index.
                ret.Columns.Add( ExpressionNames[ i ], Types[ i ] );
            }
            foreach( DataRow row in ret.Rows )
            {
                // A filter selecting the source rows of this group is built, one equality per key
                // column joined by AND.
                var filter = string.Empty;
                for( var j = 0; j < Grouping.Length; j++ )
                {
                    var columnname = Grouping[ j ].ColumnName;
                    var value = row[ columnname ];
                    // The filter uses DataColumn expression syntax. Strings are quoted with
                    // apostrophes doubled, nulls become "is null", and dates go between # marks
                    // in the invariant form that the expression parser reads, to the tick.
                    if( value is string )
                        filter = filter + columnname + "='" + value.ToString().Replace( "'", "''" ) + "' AND ";
                    else if( value == DBNull.Value )
                        filter = filter + columnname + " is null AND ";
                    else if( value is DateTime )
                        filter = filter + columnname + "=#" + ( (DateTime)value ).ToString( "MM/dd/yyyy HH:mm:ss.fffffff", CultureInfo.InvariantCulture ) + "# AND ";
                    else
                        filter = filter + columnname + "=" + value.ToString() + " AND ";
                }
                // Drops the final " AND " (five characters): keys Region "North" and Year 2020
                // give Region='North' AND Year=2020.
                filter = filter.Substring( 0, filter.Length - 5 );

                for( var j = 0; j < AggregateExpressions.Length; j++ )
                {
                    // Compute evaluates one aggregate over the rows of the source Table that pass
                    // the filter, so each group's totals come from the original rows, not from
                    // ret. The result goes into the column named at the same index of
                    // ExpressionNames.
                    var result = Table.Compute( AggregateExpressions[ j ], filter );
                    row[ ExpressionNames[ j ] ] = result;
                }
            }
            return ret;
        }

        private static bool RowEqual( object[] Values, object[] OtherValues )
        {
            // A null Values array, the state before the first row in Distinct, counts as unequal,
            // so the first row is always kept. Each position is compared with Equals over the
            // length of Values, and DBNull equals DBNull, so two null keys match.
            if( Values == null )
                return false;
            for( var i = 0; i < Values.Length; i++ )
            {
                if( !Values[ i ].Equals( OtherValues[ i ] ) )
                    return false;
            }
            return true;
        }

        //--DistinctColumns of a DataTable
        //--Usage
        //-- Create a DataTable Table from a DataTable First conatining Distinct Columns specified by the Second Parameter
        //-- which is an Array of Columns contained In the First Table
        //-- DistinctTable = Table.Distinct( new DataColumn[] { Table.Columns[0],Table.Columns[3] } );

        public static DataTable Distinct( this DataTable Table, DataColumn[] Columns )
        {
            // Builds a table holding each distinct combination of the chosen columns once, with
            // the columns' names and types. Rows from the source are compared only with the row
            // before, which works because of the sort below.
            var ret = new DataTable( "Distinct" );
            var filter = string.Empty;
            for( var i = 0; i < Columns.Length; i++ )
            {
                ret.Columns.Add( Columns[ i ].ColumnName, Columns[ i ].DataType );
                // The sort expression lists the column names separated by commas, and its trailing
                // comma is cut below. That cut needs at least one column: with none, Substring
                // gets a negative length and throws.
                filter = filter + Columns[ i ].ColumnName + ",";
            }

            // Select with an empty filter returns every current row, deleted ones left out, sorted
            // by all chosen columns, so equal combinations sit next to each other.
            var table = Table.Select( string.Empty, filter.Substring( 0, filter.Length - 1 ) );

            object[] values = null;
            object[] oldvalues = null;

            ret.BeginLoadData();
            // Example: sorted rows (A,1),(A,1),(B,2) load (A,1) once and (B,2) once.
            foreach( DataRow row in table )
            {
                values = new object[ Columns.Length ];
                for( int i = 0; i < Columns.Length; i++ )
                {
                    values[ i ] = row[ Columns[ i ].ColumnName ];
                }

                if( !RowEqual( oldvalues, values ) )
                    ret.LoadDataRow( values, true );

                // A fresh array is taken from the current row so the next row is compared against
                // it.
                oldvalues = new object[ Columns.Length ];
                for( int i = 0; i < Columns.Length; i++ )
                {
                    oldvalues[ i ] = row[ Columns[ i ].ColumnName ];
                }
            }
            ret.EndLoadData();
            return ret;
        }

        public static DataTable Distinct( this DataTable Table, DataColumn Column )
        {
            return Distinct( Table, new DataColumn[] { Column } );
        }

        public static DataTable Distinct( this DataTable Table, string Column )
        {
            // A single name resolves to this overload rather than the params one. An unknown name
            // yields a null column, and Distinct then fails when reading it.
            return Distinct( Table, Table.Columns[ Column ] );
        }

        public static DataTable Distinct( this DataTable Table, params string[] Columns )
        {
            var ret = new DataColumn[ Columns.Length ];
            for( var i = 0; i < Columns.Length; i++ )
                ret[ i ] = Table.Columns[ Columns[ i ] ];
            return Distinct( Table, ret );
        }

        public static DataTable Distinct( this DataTable Table, params int[] Columns )
        {
            var ret = new DataColumn[ Columns.Length ];
            for( var i = 0; i < Columns.Length; i++ )
                ret[ i ] = Table.Columns[ Columns[ i ] ];
            return Distinct( Table, ret );
        }

        public static DataTable Distinct( this DataTable Table )
        {
            // All columns: fully duplicate rows are removed, and the result is sorted by every
            // column in order.
            var cols = new DataColumn[ Table.Columns.Count ];
            for( var i = 0; i < Table.Columns.Count; i++ )
                cols[ i ] = Table.Columns[ i ];
            return Distinct( Table, cols );
        }
        //End Distinct

        //--Union Two tables

        public static DataTable Union( this DataTable First, DataTable Second )
        {
            // Positional union is the default.
            return Union( First, Second, false );
        }

        public static DataTable Union( this DataTable First, DataTable Second, bool UseColumnNames )
        {
            // Null inputs short-circuit: the other table is returned itself, not a copy, and two
            // nulls give null.
            if( Second == null && First == null )
                return null;
            if( First == null && Second != null )
                return Second;
            if( Second == null && First != null )
                return First;


            // Result columns copy First's names and types. Rows are appended, First's then
            // Second's, with no duplicate removal.
            var table = new DataTable( "Union" );
            var cols = new DataColumn[ First.Columns.Count ];
            for( var i = 0; i < First.Columns.Count; i++ )
            {
                cols[ i ] = new DataColumn( First.Columns[ i ].ColumnName, First.Columns[ i ].DataType );
            }
            table.Columns.AddRange( cols );
            // By position: each Second row's values go into First's columns in order, so the two
            // tables need compatible column orders and types.
            if( !UseColumnNames )
            {
                table.BeginLoadData();
                foreach( DataRow row in First.Rows )
                {
                    table.LoadDataRow( row.ItemArray, true );
                }
                foreach( DataRow row in Second.Rows )
                {
                    table.LoadDataRow( row.ItemArray, true );
                }
                table.EndLoadData();
            }
            else
            {
                // By name: Second's columns that First lacks are appended, each row fills only the
                // columns its own table has, and the rest stay DBNull. First (Id, Name) and Second
                // (Id, Qty) give Id, Name, Qty, with Qty empty on First's rows and Name empty on
                // Second's.
                var newColumns = new List<DataColumn>();
                for( var i = 0; i < Second.Columns.Count; i++ )
                    if( !First.Columns.Contains( Second.Columns[ i ].ColumnName ) )
                        newColumns.Add( new DataColumn( Second.Columns[ i ].ColumnName, Second.Columns[ i ].DataType ) );
                if( newColumns.Count > 0 )
                    table.Columns.AddRange( newColumns.ToArray() );
                table.BeginLoadData();
                foreach( DataRow row in First.Rows )
                {
                    // A detached NewRow lets values be placed by column name before Rows.Add
                    // attaches it.
                    var newrow = table.NewRow();
                    foreach( DataColumn column in First.Columns )
                    {
                        newrow[ column.ColumnName ] = row[ column ];

                    }
                    table.Rows.Add( newrow );

                }
                foreach( DataRow row in Second.Rows )
                {
                    var newrow = table.NewRow();
                    foreach( DataColumn column in Second.Columns )
                    {
                        newrow[ column.ColumnName ] = row[ column ];

                    }
                    table.Rows.Add( newrow );
                }
                table.EndLoadData();
            }
            return table;
        }

        ///
        /// Select DataRows (SELECT * FROM WHERE)
        ///             
        public static DataTable SelectRows( this DataTable dt, string rowFilter )
        {
            // The DataView filters with rowFilter, in DataColumn expression syntax, and keeps
            // added, modified and unchanged rows, which leaves deleted ones out. ToTable copies
            // the view into a new table.
            return new DataView( dt, rowFilter, "", DataViewRowState.Added | DataViewRowState.ModifiedCurrent | DataViewRowState.Unchanged ).ToTable();
        }

        public static DataTable SelectRows( this DataTable dt, Predicate<DataRow> rowFilterPredicate )
        {
            // Keeps the rows the predicate accepts by deleting the ones it rejects; the result is
            // a new table with the same columns.
            return dt.DeleteRows( x => !rowFilterPredicate( x ) );
        }
        ///
        /// Select Columns (SELECT COL1, COL2 FROM ...)
        /// 
        public static bool ContainsColumns( this DataTable dt, params string[] names )
        {
            // Every name must be present; an empty list returns true.
            for( var i = 0; i < names.Length; i++ )
                if( !dt.Columns.Contains( names[ i ] ) )
                    return false;
            return true;
        }

        public static DataTable SelectColumns( this DataTable dt, params int[] indexes )
        {
            return SelectColumns( dt, false, indexes );
        }

        public static DataTable SelectColumns( this DataTable dt, bool allowMissingColumns, params int[] indexes )
        {
            // Copies the chosen columns, in the order given, into a new table. With
            // allowMissingColumns, an out-of-range index leaves its slot null and AddRange skips
            // null entries, so the result simply lacks that column; otherwise the method throws.
            // The same index given twice adds a second column of one name, which the collection
            // rejects.
            var ret = new DataTable();

            var cols = new DataColumn[ indexes.Length ];
            for( var i = 0; i < indexes.Length; i++ )
            {
                if( indexes[ i ] < 0 || indexes[ i ] >= dt.Columns.Count )
                {
                    if( allowMissingColumns )
                        continue;
                    throw new Exception( "Cannot find column index '" + indexes[ i ] + "'" );
                }
                cols[ i ] = new DataColumn( dt.Columns[ indexes[ i ] ].ColumnName, dt.Columns[ indexes[ i ] ].DataType );
            }
            ret.Columns.AddRange( cols );

            ret.BeginLoadData();
            // Cells are copied by column name, so values land in their new positions. Each row is
            // built in a scratch NewRow that is never attached; only its ItemArray is loaded.
            for( var i = 0; i < dt.Rows.Count; i++ )
            {
                var row = ret.NewRow();
                for( var j = 0; j < ret.Columns.Count; j++ )
                {
                    row[ j ] = dt.Rows[ i ][ ret.Columns[ j ].ColumnName ];
                }
                ret.LoadDataRow( row.ItemArray, true );
            }
            ret.EndLoadData();
            return ret;
        }

        public static DataTable SelectColumns( this DataTable dt, params string[] names )
        {
            return SelectColumns( dt, false, names );
        }

        public static DataTable SelectColumns( this DataTable dt, bool allowMissingColumns, params string[] names )
        {
            // Same as the index form, with a name check in place of the range check.
            var ret = new DataTable();

            var cols = new DataColumn[ names.Length ];
            for( var i = 0; i < names.Length; i++ )
            {
                if( !dt.Columns.Contains( names[ i ] ) )
                {
                    if( allowMissingColumns )
                        continue;
                    throw new Exception( "Cannot find column '" + names[ i ] + "'" );
                }
                cols[ i ] = new DataColumn( dt.Columns[ names[ i ] ].ColumnName, dt.Columns[ names[ i ] ].DataType );
            }
            ret.Columns.AddRange( cols );

            ret.BeginLoadData();
            for( var i = 0; i < dt.Rows.Count; i++ )
            {
                var row = ret.NewRow();
                for( var j = 0; j < ret.Columns.Count; j++ )
                {
                    row[ j ] = dt.Rows[ i ][ ret.Columns[ j ].ColumnName ];
                }
                ret.LoadDataRow( row.ItemArray, true );
            }
            ret.EndLoadData();
            return ret;
        }

        public static DataTable SelectColumnsAs( this DataTable dt, bool allowMissingColumns, params string[] names )//from column1, to column1, ....
        {
            return SelectColumnsAs( dt, allowMissingColumns, false, names );
        }

        public static DataTable SelectColumnsAs( this DataTable dt, params string[] names )//from column1, to column1, ....
        {
            return SelectColumnsAs( dt, false, false, names );
        }

        public static DataTable SelectColumnsAs( this DataTable dt, bool allowMissingColumns, bool addMissingColumnAsEmpty, params string[] names )//from column1, to column1, ....
        {
            // names holds pairs of a source column and its new name:
            // "Qty","Quantity","Price","Cost" builds Quantity and Cost from Qty and Price. A
            // missing source throws unless a flag is set: allowMissingColumns alone drops the
            // pair, while addMissingColumnAsEmpty adds a string column under the new name and
            // leaves it DBNull.
            var ret = new DataTable();

            // Item2 keeps the source column's name, or null for a placeholder column, so the copy
            // loop knows which cells to fill.
            var cols = new List<Tuple<DataColumn, string>>();
            for( var i = 0; i < names.Length; i = i + 2 )
            {
                if( !dt.Columns.Contains( names[ i ] ) )
                {
                    if( !allowMissingColumns && !addMissingColumnAsEmpty )
                        throw new Exception( "Cannot find column '" + names[ i ] + "'" );
                    if( addMissingColumnAsEmpty )
                    {
                        // A trailing source with no partner name fails here or in the else branch,
                        // when names[i + 1] is read.
                        cols.Add( new Tuple<DataColumn, string>( new DataColumn( names[ i + 1 ], typeof( string ) ), null ) );
                        continue;
                    }
                }
                else
                    cols.Add( new Tuple<DataColumn, string>( new DataColumn( names[ i + 1 ], dt.Columns[ names[ i ] ].DataType ), names[ i ] ) );
            }
            foreach( var c in cols )
                ret.Columns.Add( c.Item1 );

            ret.BeginLoadData();
            for( var i = 0; i < dt.Rows.Count; i++ )
            {
                var row = ret.NewRow();
                for( var j = 0; j < cols.Count; j++ )
                {
                    // Placeholder columns have no source and stay DBNull.
                    if( cols[ j ].Item2 != null )
                        row[ j ] = dt.Rows[ i ][ cols[ j ].Item2 ];
                }
                ret.LoadDataRow( row.ItemArray, true );
            }
            ret.EndLoadData();
            return ret;
        }

        public static DataTable SelectColumnsAsPattern( this DataTable dt, bool allowMissingColumns, params string[] patterns )//pattern1, to column1, ....
        {
            return SelectColumnsAsPattern( dt, allowMissingColumns, false, patterns );
        }

        public static DataTable SelectColumnsAsPattern( this DataTable dt, params string[] patterns )//pattern1, to column1, ....
        {
            return SelectColumnsAsPattern( dt, false, false, patterns );
        }

        public static DataTable SelectColumnsAsPattern( this DataTable dt, bool allowMissingColumns, bool addMissingColumnAsEmpty, params string[] patterns )//pattern1, to column1, ....
        {
            // Like SelectColumnsAs, but each source is found by testing every column name with
            // WildcardMatch.MatchesPattern. A pattern that matches two columns throws whatever the
            // flags and names both columns; a pattern that matches none follows the same flag
            // rules as SelectColumnsAs.
            var ret = new DataTable();

            var cols = new List<Tuple<DataColumn, string>>();
            for( var i = 0; i < patterns.Length; i = i + 2 )
            {
                DataColumn c1 = null;
                string cn2 = null;
                foreach( DataColumn c in dt.Columns )
                    if( WildcardMatch.MatchesPattern( c.ColumnName, patterns[ i ] ) )
                    {
                        if( c1 != null )
                            throw new Exception( "pattern '" + patterns[ i ] + "' matches to more than one column ('" + c1.ColumnName + "','" + c.ColumnName + "')" );
                        c1 = new DataColumn( patterns[ i + 1 ], c.DataType );
                        cn2 = c.ColumnName;
                    }
                if( c1 == null )
                {
                    if( !allowMissingColumns && !addMissingColumnAsEmpty )
                        throw new Exception( "Cannot find column '" + patterns[ i ] + "'" );
                    if( addMissingColumnAsEmpty )
                        cols.Add( new Tuple<DataColumn, string>( new DataColumn( patterns[ i + 1 ], typeof( string ) ), null ) );
                }
                else
                    cols.Add( new Tuple<DataColumn, string>( c1, cn2 ) );
            }
            foreach( var c in cols )
                ret.Columns.Add( c.Item1 );

            ret.BeginLoadData();
            for( var i = 0; i < dt.Rows.Count; i++ )
            {
                var row = ret.NewRow();
                for( var j = 0; j < cols.Count; j++ )
                {
                    if( cols[ j ].Item2 != null )
                        row[ j ] = dt.Rows[ i ][ cols[ j ].Item2 ];
                }
                ret.LoadDataRow( row.ItemArray, true );
            }
            ret.EndLoadData();
            return ret;
        }

        ///
        /// Select Columns based on PATTERN:
        /// 
        public static bool ContainsColumnsPattern( this DataTable dt, params string[] patterns )
        {
            // True only when each pattern matches at least one column; the first hit for a pattern
            // ends its scan, and an empty pattern list gives true.
            for( var i = 0; i < patterns.Length; i++ )
            {
                bool isFound = false;
                foreach( DataColumn c in dt.Columns )
                    if( WildcardMatch.MatchesPattern( c.ColumnName, patterns[ i ] ) )
                    {
                        isFound = true;
                        break;
                    }
                if( !isFound )
                    return false;
            }
            return true;
        }

        public static DataTable SelectColumnsPattern( this DataTable dt, params string[] patterns )
        {
            return SelectColumnsPattern( dt, false, patterns );
        }

        public static DataTable SelectColumnsPattern( this DataTable dt, bool allowMissingColumns, params string[] patterns )
        {
            // Keeps, for each pattern in turn, the column it matches, under the column's own name.
            // Here allowMissingColumns governs extra matches rather than missing ones: with it
            // set, later matches are passed over and the first is kept. A pattern that matches
            // nothing always throws.
            var ret = new DataTable();

            var cols = new DataColumn[ patterns.Length ];
            for( var i = 0; i < patterns.Length; i++ )
            {
                foreach( DataColumn c in dt.Columns )
                    if( WildcardMatch.MatchesPattern( c.ColumnName, patterns[ i ] ) )
                    {
                        if( cols[ i ] != null )
                        {
                            if( allowMissingColumns )
                                continue;
                            throw new Exception( "pattern '" + patterns[ i ] + "' matches to more than one column ('" + cols[ i ].ColumnName + "','" + c.ColumnName + "')" );
                        }
                        cols[ i ] = new DataColumn( c.ColumnName, c.DataType );
                    }
                if( cols[ i ] == null )
                    throw new Exception( "Cannot find column '" + patterns[ i ] + "'" );
            }
            ret.Columns.AddRange( cols );

            ret.BeginLoadData();
            for( var i = 0; i < dt.Rows.Count; i++ )
            {
                var row = ret.NewRow();
                // patterns.Length equals the column count here, since every slot was filled or the
                // method threw.
                for( var j = 0; j < patterns.Length; j++ )
                {
                    row[ j ] = dt.Rows[ i ][ cols[ j ].ColumnName ];
                }
                ret.LoadDataRow( row.ItemArray, true );
            }
            ret.EndLoadData();
            return ret;
        }

        public static DataTable SelectColumns( this DataTable dt, Predicate<DataColumn> columnPredicate )
        {
            // Keeps the columns the predicate accepts by deleting the rest into a new table.
            return dt.DeleteColumns( x => !columnPredicate( x ) );
        }

        public static DataTable DeleteColumns( this DataTable dt, Predicate<DataColumn> columnPredicate )
        {
            // Builds a new table without the columns the predicate picks, and dt is not changed;
            // the name, pattern and index forms of DeleteColumns instead remove columns from dt
            // itself. Picked slots stay null, and AddRange skips them.
            var ret = new DataTable();

            var cols = new DataColumn[ dt.Columns.Count ];
            for( var i = 0; i < dt.Columns.Count; i++ )
            {
                if( !columnPredicate( dt.Columns[ i ] ) )
                    cols[ i ] = new DataColumn( dt.Columns[ i ].ColumnName, dt.Columns[ i ].DataType );
            }
            ret.Columns.AddRange( cols );

            ret.BeginLoadData();
            for( var i = 0; i < dt.Rows.Count; i++ )
            {
                var row = ret.NewRow();
                for( var j = 0; j < ret.Columns.Count; j++ )
                {
                    row[ j ] = dt.Rows[ i ][ ret.Columns[ j ].ColumnName ];
                }
                ret.LoadDataRow( row.ItemArray, true );
            }
            ret.EndLoadData();
            return ret;
        }
        //End Select Columns...



        //Transform an array information to a DataTable

        public static DataTable TableFromArray( object[,] DataArray )
        {
            // Makes one column per array column, named Field1, Field2 and so on, typed from the
            // value in the middle row: with five rows that is row 2 (k / 2). That row must have no
            // null cells, since GetType is called on each, and values in other rows must convert
            // to those types.
            var dt = new DataTable();
            var k = DataArray.GetLength( 0 );
            var baserow = k / 2;
            for( var i = 0; i < DataArray.GetLength( 1 ); i++ )
            {
                dt.Columns.Add( "Field" + ( i + 1 ).ToString(), DataArray[ baserow, i ].GetType() );
            }

            for( var i = 0; i < DataArray.GetLength( 0 ); i++ )
            {
                // Each row is added empty and then filled cell by cell; a null cell becomes
                // DBNull.
                var tr = dt.Rows.Add( new object[] { } );
                for( var j = 0; j < DataArray.GetLength( 1 ); j++ )
                {
                    tr[ j ] = DataArray[ i, j ] ?? DBNull.Value;
                }
            }
            return dt;
        }
        //Get Total Sum Of A Column In A DataTable Or DataView

        public static double GetSum( this DataTable dt, string colNameToSum, string whereClause )
        {
            // SUM over no rows, or over nulls only, is DBNull, which counts as 0.
            var sum = dt.Compute( "SUM(" + colNameToSum + ")", whereClause );
            return sum == DBNull.Value ? 0 : Convert.ToDouble( sum );
        }

        //Create a formated string that can be processed by a Sql Server
        //Usage 
        //SqlString = CreateFormattedSqlString( "SELECT * FROM [tableXXX] WHERE zz={0} AND yy={1} AND xx={2}",null,"abc","a djlkd'fs" );
        //Results :	SELECT * FROM [tableXXX] WHERE zz=NULL AND yy='abc' AND xx='a djlkd''fs'

        public static string CreateFormattedSqlString( string sqlString, params object[] argsRest )
        {
            // Turns each argument into SQL literal text before string.Format. Null and empty
            // strings become NULL, other strings are quoted with each apostrophe doubled, and any
            // other value is passed on unquoted: 5 renders as 5, and a DateTime or decimal renders
            // in the current culture's format.
            var parameters = new object[ argsRest.Length ];
            for( var i = 0; i < parameters.Length; i++ )
            {
                if( argsRest[ i ] == null )
                {
                    parameters[ i ] = "NULL";
                    continue;
                }
                if( argsRest[ i ] is string )
                {
                    if( string.IsNullOrEmpty( (string)argsRest[ i ] ) )
                        parameters[ i ] = "NULL";
                    else
                    {
                        parameters[ i ] = ( (string)argsRest[ i ] ).Replace( "'", "''" );
                        parameters[ i ] = "'" + parameters[ i ] + "'";
                    }
                    continue;
                }
                else
                    parameters[ i ] = argsRest[ i ];
            }
            return string.Format( sqlString, parameters );
        }

        //Transpose a DataTable

        public static DataTable Transpose( this DataTable inputTable )
        {
            // Turns rows into columns. Output column 0 takes input column 0's name, then one
            // column per input row is named by that row's first cell, and each input column after
            // the first becomes one output row led by its name. Input Name,Q1,Q2 with rows
            // (A,1,2),(B,3,4) gives columns Name,A,B and rows (Q1,1,3),(Q2,2,4).
            var outPutTable = new DataTable();

            //Add columns by looping rows
            //Header row's firct column is same as in inputTable
            outPutTable.Columns.Add( inputTable.Columns[ 0 ].ColumnName.ToString() );

            //Header row's second column onwards, 'inputTable's first column taken
            foreach( DataRow inRow in inputTable.Rows )
            {
                var newColName = inRow[ 0 ].ToString();
                // Columns added by name alone are string-typed, and two rows with the same first
                // cell give a duplicate column name, which the collection rejects.
                outPutTable.Columns.Add( newColName );
            }

            //Add rows by looping columns        
            for( int rCount = 1; rCount <= inputTable.Columns.Count - 1; rCount++ )
            {
                var newRow = outPutTable.NewRow();

                //First column is inputTable's Header row's second column
                newRow[ 0 ] = inputTable.Columns[ rCount ].ColumnName.ToString();
                for( int cCount = 0; cCount <= inputTable.Rows.Count - 1; cCount++ )
                {
                    // cCount walks input rows, and cCount + 1 is the output column just past the
                    // name column; every value is stored as its string form.
                    var colValue = inputTable.Rows[ cCount ][ rCount ].ToString();
                    newRow[ cCount + 1 ] = colValue;
                }
                outPutTable.Rows.Add( newRow );
            }
            return outPutTable;
        }

        public static DataTable Rollup( this DataTable dt, params int[] nonEmptyColumnIndexes )
        {
            // Top-to-bottom is the default direction.
            return dt.Rollup( true, nonEmptyColumnIndexes );
        }

        public static DataTable Rollup( this DataTable dt, bool fromTopToBottom, params int[] nonEmptyColumnIndexes )
        {
            // A null table, or one with fewer than two rows, comes back as is rather than copied.
            if( dt == null )
                return dt;
            if( dt.Rows.Count < 2 )
                return dt;

            var ret = new DataTable( "Rollup" );
            var cols = new DataColumn[ dt.Columns.Count ];
            for( var i = 0; i < dt.Columns.Count; i++ )
            {
                cols[ i ] = new DataColumn( dt.Columns[ i ].ColumnName, dt.Columns[ i ].DataType );
            }
            ret.Columns.AddRange( cols );

            ret.BeginLoadData();
            if( fromTopToBottom )
            {
                // A row whose listed columns all have empty text, DBNull included, is a
                // continuation and merges into the last kept row; any other row is kept. With key
                // column 0, rows ("1","Apple"),("","pie"),("2","Kiwi") give ("1 ","Apple
                // pie"),("2","Kiwi"), because every string column is joined with a space, key
                // columns included.
                for( int row_i = 0; row_i < dt.Rows.Count; row_i++ )
                {
                    DataRow row = dt.Rows[ row_i ];
                    // With no indexes every row counts as a continuation, and since the first has
                    // nothing to join, the result has the columns but no rows.
                    bool isRollupableToPrevious = true;
                    foreach( var i in nonEmptyColumnIndexes )
                    {
                        if( !string.IsNullOrEmpty( row[ i ].ToString() ) )
                        {
                            isRollupableToPrevious = false;
                            break;
                        }
                    }
                    if( !isRollupableToPrevious )
                        ret.LoadDataRow( row.ItemArray, true );
                    else
                    {
                        // A continuation before any kept row has nothing to join and is dropped.
                        if( ret.Rows.Count > 0 )
                        {
                            for( int col_i = 0; col_i < dt.Columns.Count; col_i++ )
                            {
                                // Column types are matched by their full type name. Only string
                                // and Token columns take merged text; every other column keeps the
                                // kept row's value.
                                if( dt.Columns[ col_i ].DataType.ToString() == "System.String" )
                                    ret.Rows[ ret.Rows.Count - 1 ][ col_i ] = ret.Rows[ ret.Rows.Count - 1 ][ col_i ].ToString().Trim() + " " + dt.Rows[ row_i ][ col_i ].ToString().Trim();
                                else if( dt.Columns[ col_i ].DataType.ToString() == "SytaNix.Token" )
                                {
                                    // If the kept row's Token cell is DBNull, the continuation's
                                    // Token object is placed there as is, so ret and dt share that
                                    // object.
                                    if( ret.Rows[ ret.Rows.Count - 1 ][ col_i ] is System.DBNull )
                                        ret.Rows[ ret.Rows.Count - 1 ][ col_i ] = dt.Rows[ row_i ][ col_i ];
                                    else
                                    {
                                        // The merged text goes into a copy, so the tokens of dt
                                        // keep their own.
                                        var merged = ( (Token)ret.Rows[ ret.Rows.Count - 1 ][ col_i ] ).Copy();
                                        merged.Text = ret.Rows[ ret.Rows.Count - 1 ][ col_i ].ToString().Trim() + " " + dt.Rows[ row_i ][ col_i ].ToString().Trim();
                                        ret.Rows[ ret.Rows.Count - 1 ][ col_i ] = merged;
                                    }
                                }
                            }
                        }
                    }
                }
                ret.EndLoadData();
            }
            else
            {
                // Bottom-to-top walks from the last row, so a continuation joins the nearest kept
                // row below it with its text placed in front, and trailing continuations with no
                // row below are dropped. Rows collect in reverse and Reverse restores the order.
                for( int row_i = dt.Rows.Count - 1; row_i >= 0; row_i-- )
                {
                    DataRow row = dt.Rows[ row_i ];
                    bool isRollupableToPrevious = true;
                    foreach( var i in nonEmptyColumnIndexes )
                    {
                        if( !string.IsNullOrEmpty( row[ i ].ToString() ) )
                        {
                            isRollupableToPrevious = false;
                            break;
                        }
                    }
                    if( !isRollupableToPrevious )
                        ret.LoadDataRow( row.ItemArray, true );
                    else
                    {
                        if( ret.Rows.Count > 0 )
                        {
                            for( int col_i = 0; col_i < dt.Columns.Count; col_i++ )
                            {
                                if( dt.Columns[ col_i ].DataType.ToString() == "System.String" )
                                    ret.Rows[ ret.Rows.Count - 1 ][ col_i ] = dt.Rows[ row_i ][ col_i ].ToString().Trim() + " " + ret.Rows[ ret.Rows.Count - 1 ][ col_i ].ToString().Trim();
                                else if( dt.Columns[ col_i ].DataType.ToString() == "SytaNix.Token" )
                                {
                                    if( ret.Rows[ ret.Rows.Count - 1 ][ col_i ] is System.DBNull )
                                        ret.Rows[ ret.Rows.Count - 1 ][ col_i ] = dt.Rows[ row_i ][ col_i ];
                                    else
                                    {
                                        var merged = ( (Token)ret.Rows[ ret.Rows.Count - 1 ][ col_i ] ).Copy();
                                        merged.Text = dt.Rows[ row_i ][ col_i ].ToString().Trim() + " " + ret.Rows[ ret.Rows.Count - 1 ][ col_i ].ToString().Trim();
                                        ret.Rows[ ret.Rows.Count - 1 ][ col_i ] = merged;
                                    }
                                }

                            }
                        }
                    }
                }
                ret.EndLoadData();
                // Reverse builds a new table, so this branch's result has no table name rather
                // than "Rollup".
                ret = ret.Reverse();
            }
            return ret;
        }

        public static DataTable Rollup( this DataTable dt, float minRolledUpLength, int ColumnToRollupIndex )
        {
            // Merges a row into the last kept row when its other columns all have empty text and
            // the joined text of column ColumnToRollupIndex would be at least minRolledUpLength
            // characters. With a minimum of 10, "Total" then "amount due" join to "Total amount
            // due" (16) and merge, while "Total" then "due" (9) do not. Fewer than two rows return
            // dt itself.
            if( dt.Rows.Count < 2 )
                return dt;

            var ret = new DataTable( "Rollup" );
            var cols = new DataColumn[ dt.Columns.Count ];
            for( var i = 0; i < dt.Columns.Count; i++ )
            {
                cols[ i ] = new DataColumn( dt.Columns[ i ].ColumnName, dt.Columns[ i ].DataType );
            }
            ret.Columns.AddRange( cols );

            ret.BeginLoadData();
            for( int row_i = 0; row_i < dt.Rows.Count; row_i++ )
            {
                DataRow row = dt.Rows[ row_i ];
                bool isRollupableToPrevious = true;
                string rolledUpText = null;
                // The first row always starts the result.
                if( ret.Rows.Count == 0 )
                    isRollupableToPrevious = false;
                else
                {
                    if( dt.Columns[ ColumnToRollupIndex ].DataType.ToString() == "System.String" )
                    {
                        rolledUpText = ret.Rows[ ret.Rows.Count - 1 ][ ColumnToRollupIndex ].ToString().Trim() + " " + dt.Rows[ row_i ][ ColumnToRollupIndex ].ToString().Trim();
                    }
                    else if( dt.Columns[ ColumnToRollupIndex ].DataType.ToString() == "SytaNix.Token" )
                    {
                        rolledUpText = ret.Rows[ ret.Rows.Count - 1 ][ ColumnToRollupIndex ].ToString().Trim() + " " + dt.Rows[ row_i ][ ColumnToRollupIndex ].ToString().Trim();
                    }

                    // Only string and Token columns produce text; for any other type rolledUpText
                    // stays null and no row merges.
                    if( rolledUpText == null || rolledUpText.Length < minRolledUpLength )
                        isRollupableToPrevious = false;
                    else
                        for( int i = 0; i < dt.Columns.Count; i++ )
                        {
                            // The roll column is exempt; every other cell must have empty text for
                            // the row to merge.
                            if( i == ColumnToRollupIndex )
                                continue;
                            if( !string.IsNullOrEmpty( row[ i ].ToString() ) )
                            {
                                isRollupableToPrevious = false;
                                break;
                            }
                        }
                }
                // A Token roll cell is changed in place. The kept row holds the same Token object
                // as dt's row, so dt's Token gets the joined text too, unlike the other Rollup,
                // which joins into a copy.
                if( !isRollupableToPrevious )
                    ret.LoadDataRow( row.ItemArray, true );

                else
                    if( dt.Columns[ ColumnToRollupIndex ].DataType.ToString() == "System.String" )
                    ret.Rows[ ret.Rows.Count - 1 ][ ColumnToRollupIndex ] = rolledUpText;
                else if( dt.Columns[ ColumnToRollupIndex ].DataType.ToString() == "SytaNix.Token" )
                    ( (Token)ret.Rows[ ret.Rows.Count - 1 ][ ColumnToRollupIndex ] ).Text = rolledUpText;
            }
            ret.EndLoadData();
            return ret;
        }

        public static DataTable Rollup( this DataTable dt, params string[] nonEmptyColumns )
        {
            // Names become indexes through IndexOf; a name not in dt gives -1, and reading a row
            // at -1 throws.
            var nonEmptyColumnIndexes = new int[ nonEmptyColumns.Length ];
            for( int i = 0; i < nonEmptyColumns.Length; i++ )
                nonEmptyColumnIndexes[ i ] = dt.Columns.IndexOf( nonEmptyColumns[ i ] );
            // Uses the top-to-bottom default.
            return dt.Rollup( nonEmptyColumnIndexes );
        }

        public static DataTable Reverse( this DataTable dt )
        {
            // Copy with rows in reverse order; the new table is unnamed, and reference values such
            // as Tokens are shared, not copied.
            var ret = new DataTable();
            var cols = new DataColumn[ dt.Columns.Count ];
            for( var i = 0; i < dt.Columns.Count; i++ )
            {
                cols[ i ] = new DataColumn( dt.Columns[ i ].ColumnName, dt.Columns[ i ].DataType );
            }
            ret.Columns.AddRange( cols );

            ret.BeginLoadData();
            for( int row_i = dt.Rows.Count - 1; row_i >= 0; row_i-- )
            {
                DataRow row = dt.Rows[ row_i ];
                ret.LoadDataRow( row.ItemArray, true );
            }
            ret.EndLoadData();
            return ret;
        }

        public static bool HasText( this DataTable dt, params string[] text )
        {
            // True when any cell's text contains any of the strings, matched ordinally and
            // case-sensitively. DBNull reads as an empty string, and an empty search string
            // matches any cell.
            foreach( DataRow row in dt.Rows )
                for( int col_i = 0; col_i < dt.Columns.Count; col_i++ )
                    foreach( var t in text )
                        if( row[ col_i ].ToString().Contains( t ) )
                            return true;
            return false;
        }

        public static bool HasTextPattern( this DataTable dt, string pattern )
        {
            // Same as HasText, but each cell's whole text is tested with
            // WildcardMatch.MatchesPattern.
            foreach( DataRow row in dt.Rows )
                for( int col_i = 0; col_i < dt.Columns.Count; col_i++ )
                    if( WildcardMatch.MatchesPattern( row[ col_i ].ToString(), pattern ) )
                        return true;
            return false;
        }

        public static DataTable DeleteRowsContainingText( this DataTable dt, params string[] text )
        {
            // Copies into a new table the rows where no cell contains any of the strings, matched
            // as in HasText; dt is not changed.
            var ret = new DataTable();
            var cols = new DataColumn[ dt.Columns.Count ];
            for( var i = 0; i < dt.Columns.Count; i++ )
                cols[ i ] = new DataColumn( dt.Columns[ i ].ColumnName, dt.Columns[ i ].DataType );
            ret.Columns.AddRange( cols );
            ret.BeginLoadData();
            for( var row_i = 0; row_i < dt.Rows.Count; row_i++ )
            {
                DataRow row = dt.Rows[ row_i ];
                var toInclude = true;
                for( int col_i = 0; col_i < dt.Columns.Count; col_i++ )
                    foreach( var t in text )
                        if( row[ col_i ].ToString().Contains( t ) )
                        {
                            toInclude = false;
                            break;
                        }
                if( toInclude )
                    ret.LoadDataRow( row.ItemArray, true );
            }
            ret.EndLoadData();
            return ret;
        }

        public static DataTable DeleteRowsContainingTextPattern( this DataTable dt, string pattern )
        {
            // Copies into a new table the rows where no cell's text matches the pattern.
            var ret = new DataTable();
            var cols = new DataColumn[ dt.Columns.Count ];
            for( var i = 0; i < dt.Columns.Count; i++ )
                cols[ i ] = new DataColumn( dt.Columns[ i ].ColumnName, dt.Columns[ i ].DataType );
            ret.Columns.AddRange( cols );

            ret.BeginLoadData();
            for( var row_i = 0; row_i < dt.Rows.Count; row_i++ )
            {
                DataRow row = dt.Rows[ row_i ];
                var toInclude = true;
                for( int col_i = 0; col_i < dt.Columns.Count; col_i++ )
                    if( WildcardMatch.MatchesPattern( row[ col_i ].ToString(), pattern ) )
                    {
                        toInclude = false;
                        break;
                    }
                if( toInclude )
                    ret.LoadDataRow( row.ItemArray, true );
            }
            ret.EndLoadData();
            return ret;
        }

        public static DataTable SelectRowsContainingText( this DataTable dt, params string[] text )
        {
            // Inverse of DeleteRowsContainingText: only rows in which some cell contains one of
            // the strings are copied.
            var ret = new DataTable();
            var cols = new DataColumn[ dt.Columns.Count ];
            for( var i = 0; i < dt.Columns.Count; i++ )
                cols[ i ] = new DataColumn( dt.Columns[ i ].ColumnName, dt.Columns[ i ].DataType );
            ret.Columns.AddRange( cols );

            ret.BeginLoadData();
            for( var row_i = 0; row_i < dt.Rows.Count; row_i++ )
            {
                DataRow row = dt.Rows[ row_i ];
                var toInclude = false;
                for( int col_i = 0; col_i < dt.Columns.Count; col_i++ )
                    foreach( var t in text )
                        if( row[ col_i ].ToString().Contains( t ) )
                        {
                            toInclude = true;
                            break;
                        }
                if( toInclude )
                    ret.LoadDataRow( row.ItemArray, true );
            }
            ret.EndLoadData();
            return ret;
        }

        public static DataTable SelectRowsContainingTextPattern( this DataTable dt, string pattern )
        {
            // Copies only the rows in which some cell's text matches the pattern.
            var ret = new DataTable();
            var cols = new DataColumn[ dt.Columns.Count ];
            for( var i = 0; i < dt.Columns.Count; i++ )
                cols[ i ] = new DataColumn( dt.Columns[ i ].ColumnName, dt.Columns[ i ].DataType );
            ret.Columns.AddRange( cols );

            ret.BeginLoadData();
            for( var row_i = 0; row_i < dt.Rows.Count; row_i++ )
            {
                DataRow row = dt.Rows[ row_i ];
                var toInclude = false;
                for( int col_i = 0; col_i < dt.Columns.Count; col_i++ )
                    if( WildcardMatch.MatchesPattern( row[ col_i ].ToString(), pattern ) )
                    {
                        toInclude = true;
                        break;
                    }
                if( toInclude )
                    ret.LoadDataRow( row.ItemArray, true );
            }
            ret.EndLoadData();
            return ret;
        }

        public static DataTable DeleteRows( this DataTable dt, Predicate<DataRow> rowPredicate )
        {
            // Copies every row the predicate rejects into a new table with the same columns; dt
            // keeps all its rows.
            var ret = new DataTable();
            var cols = new DataColumn[ dt.Columns.Count ];
            for( var i = 0; i < dt.Columns.Count; i++ )
                cols[ i ] = new DataColumn( dt.Columns[ i ].ColumnName, dt.Columns[ i ].DataType );
            ret.Columns.AddRange( cols );

            ret.BeginLoadData();
            for( var row_i = 0; row_i < dt.Rows.Count; row_i++ )
            {
                DataRow row = dt.Rows[ row_i ];
                if( !rowPredicate( row ) )
                    ret.LoadDataRow( row.ItemArray, true );
            }
            ret.EndLoadData();
            return ret;
        }

        public static DataTable DeleteRowsRange( this DataTable dt, Predicate<DataRow> fromRowPredicate, Predicate<DataRow> toRowPredicate )
        {
            // Removes one inclusive block of rows. It starts at the first row fromRowPredicate
            // accepts, or row 0 when that predicate is null, and ends at the last row at or after
            // it that toRowPredicate accepts, or the last row when that predicate is null. With
            // six rows, a start match on row 1 and end matches on rows 3 and 4, rows 1 to 4 go and
            // rows 0 and 5 stay.
            var from_i = 0;
            var to_i = dt.Rows.Count - 1;

            var isFromFound = false;
            if( fromRowPredicate != null )
            {
                for( var row_i = 0; row_i < dt.Rows.Count; row_i++ )
                {
                    DataRow row = dt.Rows[ row_i ];
                    if( fromRowPredicate( row ) )
                    {
                        from_i = row_i;
                        isFromFound = true;
                        break;
                    }
                }
            }
            else
                isFromFound = true;
            // No start row found: dt itself comes back, unchanged and not copied.
            if( !isFromFound )
                return dt;
            var isToFound = false;
            if( toRowPredicate != null )
            {
                // The scan has no break, so the last match wins, and the start row itself can
                // match.
                for( var row_i = from_i; row_i < dt.Rows.Count; row_i++ )
                {
                    DataRow row = dt.Rows[ row_i ];
                    if( toRowPredicate( row ) )
                    {
                        isToFound = true;
                        to_i = row_i;
                    }
                }
            }
            else
                isToFound = true;
            // No end row found: dt itself comes back, not a copy.
            if( !isToFound )
                return dt;

            var ret = new DataTable();
            var cols = new DataColumn[ dt.Columns.Count ];
            for( var i = 0; i < dt.Columns.Count; i++ )
                cols[ i ] = new DataColumn( dt.Columns[ i ].ColumnName, dt.Columns[ i ].DataType );
            ret.Columns.AddRange( cols );

            ret.BeginLoadData();
            for( var row_i = 0; row_i < dt.Rows.Count; row_i++ )
            {
                if( row_i >= from_i && row_i <= to_i )
                    continue;
                DataRow row = dt.Rows[ row_i ];
                ret.LoadDataRow( row.ItemArray, true );
            }
            ret.EndLoadData();
            return ret;
        }

        /// <summary>
        /// Name columns in incremental order(first =>0)
        /// </summary>
        /// <param name="dt">DataTable</param>
        /// <param name="names">Column names</param>
        /// <returns>Modified DataTable</returns>
        public static DataTable NameColumns( this DataTable dt, params string[] names )
        {
            // Renames in place from the left. Extra names are ignored, and columns beyond the
            // names given keep theirs. A name still held by another column is rejected, so
            // renaming A,B to B,A fails at the first step, because B still exists.
            for( var i = 0; i < dt.Columns.Count; i++ )
            {
                if( i < names.Length )
                    dt.Columns[ i ].ColumnName = names[ i ];
            }
            return dt;
        }

        public static DataTable AddColumn( this DataTable dt, string name, object value = null, Type type = null )
        {
            // Without a type, the column takes the value's runtime type, or Token when value is
            // null.
            if( type == null )
            {
                dynamic dynamicValue = value;
                if( dynamicValue == null )
                    type = typeof( Token );
                else
                    type = dynamicValue.GetType();
            }
            // An existing column of that name is left as is, and value is not written.
            if( dt.Columns.Contains( name ) )
                return dt;
            dt.Columns.Add( name, type );
            // A null value leaves every cell of the new column DBNull; otherwise each existing row
            // gets the same value object.
            if( (dynamic)value != null )
                for( var i = 0; i < dt.Rows.Count; i++ )
                    dt.Rows[ i ][ name ] = value;
            return dt;
        }

        public static DataTable DeleteColumns( this DataTable dt, params string[] names )
        {
            return dt.DeleteColumns( false, names );
        }

        public static DataTable DeleteColumns( this DataTable dt, bool allowMissingColumns, params string[] names )
        {
            // All names are checked before any column is removed, so a missing name throws while
            // dt is still unchanged; with allowMissingColumns it is skipped instead.
            var deletables = new List<string>();
            foreach( var s in names )
            {
                if( dt.Columns.Contains( s ) )
                    deletables.Add( s );
                else if( !allowMissingColumns )
                    throw new Exception( "Cannot find column '" + s + "'" );
            }
            foreach( var s in deletables )
                dt.Columns.Remove( s );
            return dt;
        }

        public static DataTable DeleteColumnsPattern( this DataTable dt, params string[] patterns )
        {
            return dt.DeleteColumnsPattern( false, patterns );
        }

        public static DataTable DeleteColumnsPattern( this DataTable dt, bool allowMissingColumns, params string[] patterns )
        {
            // Each pattern must match exactly one column: a second match throws, and so does no
            // match unless allowMissingColumns is set. Removal waits until all patterns are
            // checked, so a throw leaves dt unchanged.
            var deletables = new List<string>();
            for( var i = 0; i < patterns.Length; i++ )
            {
                var n = "";
                foreach( DataColumn c in dt.Columns )
                    if( WildcardMatch.MatchesPattern( c.ColumnName, patterns[ i ] ) )
                    {
                        if( n != "" )
                            throw new Exception( "pattern '" + patterns[ i ] + "' matches to more than one column ('" + n + "','" + c.ColumnName + "')" );
                        n = c.ColumnName;
                        deletables.Add( n );
                    }
                if( n == "" && !allowMissingColumns )
                    throw new Exception( "Cannot find column '" + patterns[ i ] + "'" );
            }
            foreach( var n in deletables )
                dt.Columns.Remove( n );
            return dt;
        }

        public static DataTable DeleteColumns( this DataTable dt, params int[] indexes )
        {
            return dt.DeleteColumns( false, indexes );
        }

        public static DataTable DeleteColumns( this DataTable dt, bool allowMissingColumns, params int[] indexes )
        {
            // Indexes are turned into names before any removal, because removing shifts later
            // columns left. Deleting indexes 0 and 1 from A,B,C removes A and B, whereas removing
            // by index would take A and then C.
            var deletables = new List<string>();
            foreach( var i in indexes )
            {
                if( i < 0 || i >= dt.Columns.Count )
                {
                    if( !allowMissingColumns )
                        throw new Exception( "Cannot find column index '" + i + "'" );
                    continue;
                }
                deletables.Add( dt.Columns[ i ].ColumnName );
            }
            foreach( var n in deletables )
                dt.Columns.Remove( n );
            return dt;
        }

        public static DataTable ToNumber( this DataTable dt, params string[] names )
        {
            // Changes cells in place, choosing the branch by each cell's runtime type, so DBNull
            // cells take the plain path. A Token keeps its object but gets the parsed number as
            // Text and DataType Real; when parsing fails, its Text becomes empty, since a null
            // double? prints as "". Other cells are replaced by the parse result of their text.
            for( int row_i = 0; row_i < dt.Rows.Count; row_i++ )
                foreach( var n in names )
                    if( dt.Rows[ row_i ][ n ].GetType().ToString() == "SytaNix.Token" )
                    {
                        ( (Token)dt.Rows[ row_i ][ n ] ).Text = dt.Rows[ row_i ][ n ].ToString().ToNumber().ToString();
                        ( (Token)dt.Rows[ row_i ][ n ] ).DataType = TokenDataType.Real;
                    }
                    else
                        dt.Rows[ row_i ][ n ] = dt.Rows[ row_i ][ n ].ToString().ToNumber();
            return dt;
        }

        public static DataTable ToNumber( this DataTable dt, params int[] indexes )
        {
            // Index form of the same in-place conversion.
            for( int row_i = 0; row_i < dt.Rows.Count; row_i++ )
                foreach( var i in indexes )
                    if( dt.Rows[ row_i ][ i ].GetType().ToString() == "SytaNix.Token" )
                    {
                        ( (Token)dt.Rows[ row_i ][ i ] ).Text = dt.Rows[ row_i ][ i ].ToString().ToNumber().ToString();
                        ( (Token)dt.Rows[ row_i ][ i ] ).DataType = TokenDataType.Real;
                    }
                    else
                        dt.Rows[ row_i ][ i ] = dt.Rows[ row_i ][ i ].ToString().ToNumber();

            return dt;
        }

        public static DataTable ToDate( this DataTable dt, params string[] names )
        {
            // Works like ToNumber, but with ToDate: a Token's Text becomes the parsed DateTime in
            // its ToString form and its DataType becomes Date.
            for( int row_i = 0; row_i < dt.Rows.Count; row_i++ )
                foreach( var n in names )
                    if( dt.Rows[ row_i ][ n ].GetType().ToString() == "SytaNix.Token" )
                    {
                        ( (Token)dt.Rows[ row_i ][ n ] ).Text = dt.Rows[ row_i ][ n ].ToString().ToDate().ToString();
                        ( (Token)dt.Rows[ row_i ][ n ] ).DataType = TokenDataType.Date;
                    }
                    else
                        dt.Rows[ row_i ][ n ] = dt.Rows[ row_i ][ n ].ToString().ToDate();
            return dt;
        }


        public static DataTable ToDate( this DataTable dt, params int[] indexes )
        {
            // Index form of the same in-place date conversion.
            for( int row_i = 0; row_i < dt.Rows.Count; row_i++ )
                foreach( var i in indexes )
                    if( dt.Rows[ row_i ][ i ].GetType().ToString() == "SytaNix.Token" )
                    {
                        ( (Token)dt.Rows[ row_i ][ i ] ).Text = dt.Rows[ row_i ][ i ].ToString().ToDate().ToString();
                        ( (Token)dt.Rows[ row_i ][ i ] ).DataType = TokenDataType.Date;
                    }
                    else
                        dt.Rows[ row_i ][ i ] = dt.Rows[ row_i ][ i ].ToString().ToDate();
            return dt;
        }

        public static DataTable Update( this DataTable dt, Action<DataRow> action )
        {
            // Runs action on every row.
            return dt.Update( action, null );
        }

        public static DataTable Update( this DataTable dt, Action<DataRow> action, Predicate<DataRow> where )
        {
            // where picks the rows action runs on, and null means all rows; whatever action
            // changes goes straight into dt.
            for( int row_i = 0; row_i < dt.Rows.Count; row_i++ )
            {
                DataRow row = dt.Rows[ row_i ];
                if( where == null || where( row ) )
                    action( row );
            }
            return dt;
        }

        public static DataTable UpdateCells( this DataTable dt, Action<object> action )
        {
            // Each cell value is passed to action row by row and is not written back, so only
            // changes to mutable objects such as Tokens stay in the table.
            for( int row_i = 0; row_i < dt.Rows.Count; row_i++ )
                for( int col_i = 0; col_i < dt.Columns.Count; col_i++ )
                {
                    var v = dt.Rows[ row_i ][ col_i ];
                    action( v );
                }
            return dt;
        }

        public static double? ToNumber( this string obj )
        {
            // Parsing uses the culture in IvyOptions.ToNumberCultureInfo with NumberStyles.Any,
            // which also accepts thousands separators, currency symbols, parentheses and
            // exponents. Every % sign is removed first, so " 12.5% " reads as 12.5, not 0.125,
            // under a culture with a period decimal separator. Text that will not parse gives
            // null.
            var ci = IvyOptions.ToNumberCultureInfo;
            double n;
            if( double.TryParse( obj.Trim().Replace( "%", "" ), NumberStyles.Any, ci,
                            out n ) )
                return n;
            else return null;
        }

        public static Token ToNumber( this Token obj )
        {
            // Same parse as the string form, applied to Text. On success the Token itself is
            // changed and returned, with Text rewritten by double.ToString in the current culture;
            // on failure null comes back and the Token is left as it was.
            var ci = IvyOptions.ToNumberCultureInfo;
            double n;
            if( double.TryParse( obj.Text.Trim().Replace( "%", "" ), NumberStyles.Any, ci,
                            out n ) )
            {
                obj.Text = n.ToString();
                obj.DataType = TokenDataType.Real;
                return obj;
            }
            return null;
        }

        public static Token ToDate( this Token obj )
        {
            // IvyOptions.ToDateFormatMonthFirst chooses between the MonthFirst and DayFirst
            // formats passed to Cliver.DateTimeRoutines.TryParseDate. On success the Token is
            // changed in place and returned, with Text set to the parsed DateTime's ToString form;
            // on failure null comes back and the Token is unchanged.
            Cliver.DateTimeRoutines.ParsedDateTime n;
            if( Cliver.DateTimeRoutines.TryParseDate( obj.Text.Trim(), IvyOptions.ToDateFormatMonthFirst ? Cliver.DateTimeRoutines.DateTimeFormat.MonthFirst : Cliver.DateTimeRoutines.DateTimeFormat.DayFirst, out n ) )
            {
                obj.Text = n.DateTime.ToString();
                obj.DataType = TokenDataType.Date;
                return obj;
            }
            return null;
        }

        public static DateTime? ToDate( this string obj )
        {
            // Same parse as the Token form, returning the date or null.
            Cliver.DateTimeRoutines.ParsedDateTime n;
            if( Cliver.DateTimeRoutines.TryParseDate( obj.Trim(), IvyOptions.ToDateFormatMonthFirst ? Cliver.DateTimeRoutines.DateTimeFormat.MonthFirst : Cliver.DateTimeRoutines.DateTimeFormat.DayFirst, out n ) )
                return n.DateTime;
            return null;
        }

        public static DataTable ToDataTable<T>( this IList<T> data )
        {
            // One column per property that TypeDescriptor reports for T. Nullable properties are
            // typed with their underlying type, so an int? Age gives an Int32 column, and null
            // property values become DBNull.
            var props = TypeDescriptor.GetProperties( typeof( T ) );
            var table = new DataTable();

            foreach( PropertyDescriptor prop in props )
                table.Columns.Add( prop.Name, Nullable.GetUnderlyingType( prop.PropertyType ) ?? prop.PropertyType );

            foreach( T item in data )
            {
                var row = table.NewRow();
                foreach( PropertyDescriptor prop in props )
                    row[ prop.Name ] = prop.GetValue( item ) ?? DBNull.Value;
                table.Rows.Add( row );
            }
            return table;
        }

        public static DataTable TokenToString( this DataTable dt )
        {
            // Copies dt into a new table whose columns keep their names but are all string-typed.
            var ret = new DataTable();
            var cols = new DataColumn[ dt.Columns.Count ];
            for( var i = 0; i < dt.Columns.Count; i++ )
            {
                cols[ i ] = new DataColumn( dt.Columns[ i ].ColumnName, typeof( string ) );
            }
            ret.Columns.AddRange( cols );

            ret.BeginLoadData();
            for( int row_i = 0; row_i < dt.Rows.Count; row_i++ )
            {
                DataRow row = dt.Rows[ row_i ];
                ret.LoadDataRow( row.ItemArray, true );
            }
            ret.EndLoadData();
            return ret;
        }

        public static bool HeaderMatches( this DataTable dt, params string[] names )
        {
            // Compares only the first names.Length columns, by exact case-sensitive name, so extra
            // columns in dt are ignored: columns Id,Name,Qty match "Id","Name". More names than
            // columns throws on the missing index.
            for( var i = 0; i < names.Length; i++ )
            {
                if( dt.Columns[ i ].ColumnName != names[ i ] )
                    return false;
            }
            return true;
        }

        public static bool HeaderMatchesPattern( this DataTable dt, params string[] patterns )
        {
            // Same positional check, with each column name tested by WildcardMatch.MatchesPattern.
            for( var i = 0; i < patterns.Length; i++ )
                if( !WildcardMatch.MatchesPattern( dt.Columns[ i ].ColumnName, patterns[ i ] ) )
                    return false;
            return true;
        }

        public static DataTable ReplaceText( this DataTable dt, string find, string replaceTo )
        {
            // Changes every non-empty cell in place; empty and DBNull cells are skipped and keep
            // their value. A Token cell gets the new text on the same object, and any other cell
            // is replaced by the resulting string, which the column's type has to accept. find
            // must not be empty, as String.Replace rejects an empty search string.
            for( int row_i = 0; row_i < dt.Rows.Count; row_i++ )
            {
                for( int col_i = 0; col_i < dt.Columns.Count; col_i++ )
                    if( dt.Rows[ row_i ][ col_i ].ToString() != "" )
                        if( dt.Rows[ row_i ][ col_i ].GetType().ToString() == "SytaNix.Token" )
                            ( (Token)dt.Rows[ row_i ][ col_i ] ).Text = dt.Rows[ row_i ][ col_i ].ToString().Replace( find, replaceTo );
                        else
                            dt.Rows[ row_i ][ col_i ] = dt.Rows[ row_i ][ col_i ].ToString().Replace( find, replaceTo );
            }
            return dt;
        }

        public static DataTable ReplaceText( this DataTable dt, int columnIndex, string find, string replaceTo )
        {
            // Same as the whole-table form, limited to one column.
            for( int row_i = 0; row_i < dt.Rows.Count; row_i++ )
            {
                if( dt.Rows[ row_i ][ columnIndex ].ToString() != "" )
                    if( dt.Rows[ row_i ][ columnIndex ].GetType().ToString() == "SytaNix.Token" )
                        ( (Token)dt.Rows[ row_i ][ columnIndex ] ).Text = dt.Rows[ row_i ][ columnIndex ].ToString().Replace( find, replaceTo );
                    else
                        dt.Rows[ row_i ][ columnIndex ] = dt.Rows[ row_i ][ columnIndex ].ToString().Replace( find, replaceTo );
            }
            return dt;
        }

        public static bool HasEmptyColumns( this DataTable dt )
        {
            // True when some column has only blank cells after trimming; with no rows, any column
            // counts as blank.
            for( int col_i = 0; col_i < dt.Columns.Count; col_i++ )
            {
                var empty = true;
                for( int row_i = 0; row_i < dt.Rows.Count; row_i++ )
                    if( dt.Rows[ row_i ][ col_i ].ToString().Trim() != "" )
                    {
                        empty = false;
                        break;
                    }
                if( empty )
                    return true;
            }
            return false;
        }

        public static bool HasEmptyRows( this DataTable dt )
        {
            // True when some row has only blank cells after trimming; when there are no columns,
            // any row counts as blank.
            for( int row_i = 0; row_i < dt.Rows.Count; row_i++ )
            {
                var empty = true;
                for( int col_i = 0; col_i < dt.Columns.Count; col_i++ )
                    if( dt.Rows[ row_i ][ col_i ].ToString().Trim() != "" )
                    {
                        empty = false;
                        break;
                    }
                if( empty )
                    return true;
            }
            return false;
        }

        public static DataSetParser Parse( this DataTable dt )
        {
            // Hands dt to a new DataSetParser and returns it.
            return new DataSetParser( dt );
        }

        public static String[] TextsBetween( this string html, string matchFrom, string matchTo, bool includeTags = false )
        {
            try
            {
                // The first pass counts every start marker, case-insensitively, searching from one
                // past each hit so overlapping markers count too. That count sizes the result,
                // with one entry per start marker.
                var count = 0; int pos = -1;
                while( ( pos = html.IndexOf( matchFrom, pos + 1, StringComparison.OrdinalIgnoreCase ) ) >= 0 )
                    count++;
                if( count == 0 )
                    return new string[ 0 ];
                string[] result = new string[ count ];

                for( int i = 0; i < count; i++ )
                {
                    // pos is -1 again when the counting loop ends, so this pass revisits the same
                    // start markers from the beginning.
                    pos = html.IndexOf( matchFrom, pos + 1, StringComparison.OrdinalIgnoreCase );
                    int depth = 1;
                    int pos2 = pos + 1;
                    int nextStart = pos;
                    int nextEnd = pos;
                    // Finds the end marker that closes this start by tracking depth: a start
                    // marker found before the next end raises it, an end marker lowers it, and the
                    // loop stops at depth 0 or when a search finds nothing. In "a(b(c)d)e" with (
                    // and ), the first entry is "b(c)d" and the second "c", since nested starts
                    // get entries of their own.
                    while( depth > 0 && pos2 >= 0 && nextEnd >= 0 )
                    {
                        nextEnd = html.IndexOf( matchTo, pos2 + 1, StringComparison.OrdinalIgnoreCase );
                        nextStart = html.IndexOf( matchFrom, pos2 + 1, StringComparison.OrdinalIgnoreCase );
                        if( nextEnd < nextStart || nextStart < 0 )
                        {
                            depth--;
                            pos2 = nextEnd;
                        }
                        else
                        {
                            depth++;
                            pos2 = nextStart;
                        }
                    }
                    int contentStart = pos + matchFrom.Length;
                    if( nextEnd < 0 )
                    {
                        // A start marker with no end marker after it gives an empty entry.
                        result[ i ] = "";
                        continue;
                    }
                    string inner = html.Substring( contentStart, nextEnd - contentStart );
                    // With includeTags, the markers are put back as passed in, not in the case
                    // they had in html.
                    if( includeTags )
                        result[ i ] = matchFrom + inner.Trim() + matchTo;
                    else
                        result[ i ] = inner.Trim();
                }
                return result;
            }
            catch( Exception )
            {
                // Any exception, such as one from a null html, gives an empty array.
                return new string[ 0 ];
            }
        }

        /// <summary> 
        /// Extract the string fro a given html 
        /// </summary> 
        public static String TextBetween( this string stText, string matchFrom, string matchTo )
        {
            try
            {
                // Takes the text between the first start marker and the next end marker after it,
                // case-insensitively and untrimmed: "<b>Hi</b>" with "<b>" and "</b>" gives "Hi".
                // A missing marker or empty content gives "", and any exception also gives "".
                Int32 start = stText.IndexOf( matchFrom, StringComparison.OrdinalIgnoreCase );
                Int32 contentStart = start + matchFrom.Length;
                Int32 end = stText.IndexOf( matchTo, contentStart, StringComparison.OrdinalIgnoreCase );
                if( start < 0 || contentStart <= 0 || end <= 0 || end <= contentStart )
                    return "";
                return stText.Substring( contentStart, end - contentStart );
            }
            catch( Exception )
            {
                return "";
            }
        }
    }
}
