<%@ Page Language="C#" AutoEventWireup="true" Inherits="SignIn_Login" %>
<%-- Stands in for the larger program's sign-in and menu: a user of tbl_master_user signs in by login id,
     the page sets the session keys the KRA pages read and lists the menu (tbl_trans_menu) that opens them. --%>
<!DOCTYPE html>
<html>
<head>
    <title>Sign in</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Panel ID="pnlSignIn" runat="server" DefaultButton="btnSignIn">
            Login id <asp:TextBox ID="txtLoginId" runat="server" />
            <asp:Button ID="btnSignIn" runat="server" Text="Sign in" OnClick="btnSignIn_Click" />
        </asp:Panel>
        <p><asp:Label ID="lblMessage" runat="server" /></p>
        <asp:Panel ID="pnlPages" runat="server" Visible="false">
            <ul>
                <asp:Repeater ID="rptMenu" runat="server">
                    <ItemTemplate><li><a href="Login.aspx?menu=<%# Eval("mnu_id") %>"><%# Eval("mnu_menuName") %></a></li></ItemTemplate>
                </asp:Repeater>
            </ul>
        </asp:Panel>
    </form>
</body>
</html>
