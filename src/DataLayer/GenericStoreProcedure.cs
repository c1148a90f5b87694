/*
 * Calls a stored procedure with parameters packed as "name|type|size|value|kind", where type and
 * kind are the names of ParamDBType and ParamType (the pages use several spellings of each), and
 * returns its result sets as one DataSet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;

public class GenericStoreProcedure
{
    /// <summary>
    /// Parameter types, in every spelling the pages use.
    /// </summary>
    public enum ParamDBType { SP_VARCHAR, SP_DT, varchar, Nvarchar, NVARCHAR, datetime, DateTime, DATE, Int }

    /// <summary>
    /// Parameter kinds; every spelling the pages use is an input parameter.
    /// </summary>
    public enum ParamType { SP_INPUT, ARGUMENT, General, In, Input }

    /// <summary>
    /// Each entry becomes the parameter "@name" of the given type and size (a size of 0 or -1 sets
    /// none). The value "null" is passed as NULL, and so is an empty value of a date or number;
    /// dates and numbers that parse are passed as such, other values as text. The kind (last part)
    /// is always an input. A null entry is skipped.
    /// </summary>
    public DataSet Procedure_DataSet(string[] param, string procName)
    {
        DBEngine engine = DBEngine.Default();
        List<DbParameter> list = new List<DbParameter>();
        foreach (string entry in param)
        {
            if (entry == null)
            {
                continue;
            }
            string[] part = entry.Split('|');
            string value = string.Join("|", part, 3, part.Length - 4);
            ParamDBType type = (ParamDBType)Enum.Parse(typeof(ParamDBType), part[1]);
            DbType dbType = ToDbType(type);
            int size;
            int.TryParse(part[2], out size);
            list.Add(engine.NewParameter("@" + part[0], dbType, size, ToValue(dbType, value)));
        }
        return engine.RunProcedure(procName, list);
    }

    private static DbType ToDbType(ParamDBType type)
    {
        switch (type)
        {
            case ParamDBType.SP_DT:
            case ParamDBType.datetime:
            case ParamDBType.DateTime:
                return DbType.DateTime;
            case ParamDBType.DATE:
                return DbType.Date;
            case ParamDBType.Int:
                return DbType.Int32;
            default:
                return DbType.String;
        }
    }

    internal static object ToValue(DbType type, string value)
    {
        if (value == null || value == "null")
        {
            return DBNull.Value;
        }
        if (type == DbType.DateTime || type == DbType.Date)
        {
            DateTime d;
            if (DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.None, out d))
            {
                return type == DbType.Date ? d.Date : d;
            }
            return value.Trim() == "" ? (object)DBNull.Value : value;
        }
        if (type == DbType.Int32)
        {
            int i;
            if (int.TryParse(value.Trim(), out i))
            {
                return i;
            }
            return value.Trim() == "" ? (object)DBNull.Value : value;
        }
        return value;
    }
}
