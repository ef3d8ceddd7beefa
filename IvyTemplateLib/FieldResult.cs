using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;

namespace IvyTemplateLib
{
    public class FieldResult
    {
        /// <summary>
        /// External name of the field or expression that was evaluated
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// Description/display id for the expression usually same as the expressionTag in
        /// the SelectionList used.
        /// </summary>
        public string FieldDescription { get; set; }

        /// <summary>
        /// The object that was returned from Code or Evaluate
        /// </summary>
        public object Result { get; set; }

        /// <summary>
        /// That that this expression evaluated to TRUE when
        /// evaluated against the field list. Note that if using
        /// range validation only TRUE results are returned.
        ///
        /// When using expressions used internally with IFFND
        /// or other functions, all expressions are evaluated and
        /// valid is returned in all cases.
        ///
        /// Generally if you used an internal function it's assumed
        /// that valid will be always evaluated as TRUE as internal
        /// functions based on expressions are not fixed.
        /// </summary>
        public bool Valid { get; set; }

        /// <summary>
        /// Data type of the result
        /// </summary>
        public string DataType { get; set; }


        /// <summary>
        /// Result of an expression evaluation that is true (valid and not empty)
        /// </summary>
        [JsonIgnore]
        public object ValidationResult { get; set; }


        /// <summary>
        /// Checks if the result contains a DataTable or List that can be turned into a rows (each row) - 
        /// can be used to expand this result row based on a looping operation.
        /// </summary>
        public bool ContainsDataTableOrList
        {
            get
            {
                // Type names are matched by substring, so any name containing List or Enumerable
                // counts; null means no table.
                if (DataType == null)
                    return false;
                return DataType == "DataTable" || DataType.Contains("List") || DataType.Contains("Enumerable");
            }
        }

        /// <summary>
        /// Returns the Database or List as a Data Table value object.
        /// If the object is a List it creates a Value column only.
        /// </summary>
        /// <returns></returns>
        public DataTable GetResultAsDataTable()
        {
            // A DataTable result is returned as the same instance, not copied.
            if (DataType == "DataTable")
                return (DataTable)Result;

            if (DataType == null)
                return null;

            if (DataType.Contains("List") || DataType.Contains("Enumerable"))
            {
                // Each list element becomes one row holding its JSON text; string values keep
                // their bare text, e.g. ["a","b"] gives rows a and b.
                string json = JsonConvert.SerializeObject(this.Result, Formatting.Indented);
                // Wrapping under a values key lets JObject.Parse accept a top-level array.
                json = "{ values:" + json + "}";

                JObject jObject = null;
                try
                {
                    jObject = JObject.Parse(json);
                }
                catch (Exception) { }

                DataTable dt = new DataTable();
                dt.Columns.Add("Value", typeof(string));

                foreach (var jt in jObject["values"])
                {
                    string val = jt.ToString();
                    DataRow row = dt.NewRow();
                    // Column lookup by name ignores case here, so "value" resolves to the Value
                    // column.
                    row["value"] = val;
                    dt.Rows.Add(row);
                }
                return dt;
            }

            // Any other data type yields null.
            return null;
        }
    }
}
