<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Logon.aspx.cs" Inherits="Logon" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Log on</title></head>
<body>
    <form id="form1" runat="server">
        <p>User name: <asp:TextBox ID="UserName" runat="server" /></p>
        <p>Password: <asp:TextBox ID="UserPassword" runat="server" TextMode="Password" /></p>
        <p><asp:CustomValidator ID="LogonErrorMessage" runat="server" Enabled="false" Visible="false"
            OnServerValidate="LogonErrorMessage_ServerValidate" /></p>
        <asp:Button ID="LogonButton" runat="server" Text="Log on" OnClick="LogonBtn_Click" />
    </form>
</body>
</html>
