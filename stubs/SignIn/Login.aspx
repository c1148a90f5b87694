<%@ Page Language="C#" AutoEventWireup="true" Inherits="SignIn_Login" %>
<%-- Stands in for the larger program's sign-in: a user of tbl_master_user signs in by login id, the
     page sets the session keys the KRA pages read and links to them. --%>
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
                <li><a href="../KRA/RegistrationForm.aspx">Registration form</a></li>
                <li><a href="../KRA/KraAuthentication.aspx">Authorization</a></li>
                <li><a href="../KRA/Kra_Export.aspx">Export to a KRA</a></li>
                <li><a href="../KRA/KraCreateTradinAcc.aspx">Create trading accounts</a></li>
            </ul>
        </asp:Panel>
    </form>
</body>
</html>
