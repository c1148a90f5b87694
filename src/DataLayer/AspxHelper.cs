/*
 * Binds the pages' grids, combo boxes and radio button lists to query results.
 */
using System;
using System.Data;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView;

public class AspxHelper
{
    /// <summary>
    /// Binds an empty source, which clears the grid.
    /// </summary>
    public void BindGrid(ASPxGridView grid)
    {
        BindGrid(new DataTable(), grid);
    }

    /// <summary>
    /// Binds the first table of the DataSet, or an empty source when it has none.
    /// </summary>
    public void BindGrid(ASPxGridView grid, DataSet ds)
    {
        BindGrid(ds != null && ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable(), grid);
    }

    public void BindGrid(DataTable dt, ASPxGridView grid)
    {
        grid.DataSource = dt ?? new DataTable();
        grid.DataBind();
    }

    /// <summary>
    /// Fills the combo with one item per row (text and value from the named columns) and selects
    /// the item at the index, when there is one.
    /// </summary>
    public void Bind_Combo(ASPxComboBox combo, DataTable dt, string textField, string valueField, int selectedIndex)
    {
        combo.Items.Clear();
        foreach (DataRow row in Rows(dt))
        {
            combo.Items.Add(new ListEditItem(row[textField].ToString(), row[valueField].ToString()));
        }
        if (selectedIndex >= 0 && selectedIndex < combo.Items.Count)
        {
            combo.SelectedIndex = selectedIndex;
        }
    }

    /// <summary>
    /// Fills the combo and selects the first item whose text is the given one (such as
    /// "West Bengal"); null selects nothing.
    /// </summary>
    public void Bind_Combo(ASPxComboBox combo, DataTable dt, string textField, string valueField, string selected)
    {
        Bind_Combo(combo, dt, textField, valueField, -1);
        combo.SelectedIndex = -1;
        for (int i = 0; selected != null && i < combo.Items.Count; i++)
        {
            if (combo.Items[i].Text == selected)
            {
                combo.SelectedIndex = i;
                break;
            }
        }
    }

    public void Bind_RadioButtonList(ASPxRadioButtonList list, DataTable dt, string textField, string valueField, int selectedIndex)
    {
        list.Items.Clear();
        foreach (DataRow row in Rows(dt))
        {
            list.Items.Add(new ListEditItem(row[textField].ToString(), row[valueField].ToString()));
        }
        if (selectedIndex >= 0 && selectedIndex < list.Items.Count)
        {
            list.SelectedIndex = selectedIndex;
        }
    }

    private static DataRowCollection Rows(DataTable dt)
    {
        return (dt ?? new DataTable()).Rows;
    }
}
