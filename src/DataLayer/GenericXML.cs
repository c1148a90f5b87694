/*
 * Keeps the registration drafts as DataSet XML files (root NewDataSet, one element per row) under
 * KRA/KRADoc/. Paths come as the pages give them: virtual paths such as "../KRA/KRADoc/KRA_1_2_M_Inserting"
 * (resolved with Server.MapPath) or physical paths. Every row starts with a RowID column, so a
 * record's nodes are RowID followed by the fields in the order they were first written.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Web;
using System.Xml;
using DevExpress.Web.ASPxGridView;

public class GenericXML
{
    public enum XWhichMethod { OpenDocument, GetNode, SetNode }

    /// <summary>
    /// The file's DataSet; an empty DataSet when there is no file.
    /// </summary>
    public DataSet ReadXml(string path)
    {
        DataSet ds = new DataSet();
        string file = MapPath(path);
        if (File.Exists(file))
        {
            ds.ReadXml(file);
        }
        return ds;
    }

    /// <summary>
    /// Appends one row to the table (creating the file and the table as needed): RowID is one more
    /// than the highest RowID in the table, then each field takes the value at its position. Every
    /// type marker the pages pass is "S", so every column is text.
    /// </summary>
    public void Add_XML(string path, string[] fields, string[] types, string[] values, string tableName)
    {
        DataSet ds = ReadXml(path);
        DataTable table = Table(ds, tableName, fields);
        int max = 0;
        foreach (DataRow r in table.Rows)
        {
            int id;
            if (int.TryParse(r["RowID"].ToString(), out id) && id > max)
            {
                max = id;
            }
        }
        DataRow row = table.NewRow();
        row["RowID"] = (max + 1).ToString();
        SetValues(row, fields, values);
        table.Rows.Add(row);
        Write(ds, path);
    }

    /// <summary>
    /// Sets the fields of the row whose RowID is rowID, or else of the row at the 1-based position
    /// rowPosition (when given); with no such row, the row is added with that RowID.
    /// </summary>
    public void Update_XML(string path, string[] fields, string[] types, string[] values, string tableName, string rowPosition, string rowID)
    {
        DataSet ds = ReadXml(path);
        DataTable table = Table(ds, tableName, fields);
        DataRow row = null;
        foreach (DataRow r in table.Rows)
        {
            if (r["RowID"].ToString() == rowID)
            {
                row = r;
                break;
            }
        }
        int position;
        if (row == null && int.TryParse(rowPosition, out position) && position >= 1 && position <= table.Rows.Count)
        {
            row = table.Rows[position - 1];
        }
        if (row == null)
        {
            row = table.NewRow();
            row["RowID"] = rowID;
            table.Rows.Add(row);
        }
        SetValues(row, fields, values);
        Write(ds, path);
    }

    /// <summary>
    /// Removes the rows of the file's first table whose RowID is rowID.
    /// </summary>
    public void Delete_Row_XML(string path, string rowID)
    {
        DataSet ds = ReadXml(path);
        if (ds.Tables.Count == 0)
        {
            return;
        }
        DataTable table = ds.Tables[0];
        for (int i = table.Rows.Count - 1; i >= 0; i--)
        {
            if (table.Columns.Contains("RowID") && table.Rows[i]["RowID"].ToString() == rowID)
            {
                table.Rows.RemoveAt(i);
            }
        }
        Write(ds, path);
    }

    /// <summary>
    /// Deletes the file.
    /// </summary>
    public void Discard_XML(string path)
    {
        string file = MapPath(path);
        if (File.Exists(file))
        {
            File.Delete(file);
        }
    }

    /// <summary>
    /// Merges the rows of the files (physical paths) into one new file in the folder and returns its
    /// physical path; with no files, nothing is written and the path returned does not exist.
    /// </summary>
    public string AppendXMLFiles(string folder, string[] files)
    {
        string combined = Path.Combine(folder, "Combined_" + Guid.NewGuid().ToString("N"));
        if (files == null || files.Length == 0)
        {
            return combined;
        }
        DataSet all = new DataSet();
        foreach (string file in files)
        {
            DataSet ds = new DataSet();
            ds.ReadXml(file);
            all.Merge(ds, false, MissingSchemaAction.Add);
        }
        Write(all, combined);
        return combined;
    }

    /// <summary>
    /// Binds the file's first table to the grid (an empty source when the file has none).
    /// </summary>
    public void BindXmlWithGridView(ASPxGridView grid, string path)
    {
        new AspxHelper().BindGrid(grid, ReadXml(path));
    }

    /// <summary>
    /// Works on the elements at nodePath (e.g. "NewDataSet/KRA") of folder + fileName, where a
    /// column is the 0-based position of a child node (RowID is 0). OpenDocument only loads the file.
    /// GetNode returns column getColumn of each node [node, 0] (a missing column reads as "").
    /// SetNode writes values[i, 0] into column setColumn of node i and saves the file.
    /// OpenDocument and SetNode return null: their callers use no result.
    /// </summary>
    public string[,] XmlMethods(XWhichMethod method, string folder, string fileName, string nodePath, string[,] values = null, int setColumn = -1, int getColumn = -1)
    {
        string file = MapPath(Path.Combine(folder, fileName));
        XmlDocument doc = new XmlDocument();
        doc.Load(file);
        XmlNodeList nodes = doc.SelectNodes(nodePath);
        if (method == XWhichMethod.SetNode && values != null && setColumn >= 0)
        {
            for (int i = 0; i < values.GetLength(0) && i < nodes.Count; i++)
            {
                if (setColumn < nodes[i].ChildNodes.Count)
                {
                    nodes[i].ChildNodes[setColumn].InnerText = values[i, 0];
                }
            }
            doc.Save(file);
        }
        if (method != XWhichMethod.GetNode)
        {
            return null;
        }
        string[,] result = new string[nodes.Count, 1];
        for (int i = 0; i < nodes.Count; i++)
        {
            XmlNodeList children = nodes[i].ChildNodes;
            result[i, 0] = getColumn >= 0 && getColumn < children.Count ? children[getColumn].InnerText : "";
        }
        return result;
    }

    /// <summary>
    /// Saves a draft to the database through the procedure: parameter "@" + name[i] takes value[i]
    /// (the text "null" is NULL); type "V" is text. Entries with no name are skipped.
    /// </summary>
    public DataSet Save_Records(string procName, string[] names, string[] values, string[] types)
    {
        DBEngine engine = DBEngine.Default();
        List<DbParameter> list = new List<DbParameter>();
        for (int i = 0; i < names.Length; i++)
        {
            if (names[i] != null)
            {
                list.Add(engine.NewParameter("@" + names[i], DbType.String, -1, GenericStoreProcedure.ToValue(DbType.String, values[i])));
            }
        }
        return engine.RunProcedure(procName, list);
    }

    private static string MapPath(string path)
    {
        return Path.IsPathRooted(path) ? path : HttpContext.Current.Server.MapPath(path);
    }

    /// <summary>
    /// The named table, created with RowID as its first column when missing, with a text column for
    /// each field it lacks.
    /// </summary>
    private static DataTable Table(DataSet ds, string tableName, string[] fields)
    {
        DataTable table = ds.Tables[tableName] ?? ds.Tables.Add(tableName);
        if (!table.Columns.Contains("RowID"))
        {
            table.Columns.Add("RowID", typeof(string)).SetOrdinal(0);
        }
        foreach (string field in fields)
        {
            if (!table.Columns.Contains(field))
            {
                table.Columns.Add(field, typeof(string));
            }
        }
        return table;
    }

    private static void SetValues(DataRow row, string[] fields, string[] values)
    {
        for (int i = 0; i < fields.Length; i++)
        {
            row[fields[i]] = values[i] ?? "";
        }
    }

    /// <summary>
    /// Writes the DataSet; a file whose first table has no rows keeps its schema, so that reading it
    /// back still gives that (empty) table.
    /// </summary>
    private static void Write(DataSet ds, string path)
    {
        bool empty = ds.Tables.Count > 0 && ds.Tables[0].Rows.Count == 0;
        ds.WriteXml(MapPath(path), empty ? XmlWriteMode.WriteSchema : XmlWriteMode.IgnoreSchema);
    }
}
