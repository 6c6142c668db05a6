<%@ Page Language="C#" AutoEventWireup="true" CodeFile="RenameDialog.aspx.cs" Inherits="RenameDialog" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Rename</title><script type="text/javascript" src="Dialog.js"></script></head>
<body>
    <form id="form1" runat="server">
        <p>New name: <asp:TextBox ID="NewName" runat="server" /></p>
        <p><asp:Label ID="ErrorMessage" runat="server" /></p>
        <asp:Localize ID="InvalidName" runat="server" Visible="false" Text="Enter a name, without the characters that a file name may not hold." />
        <asp:Button ID="Ok" runat="server" Text="OK" OnClick="Ok_Click" />
        <asp:Button ID="Cancel" runat="server" Text="Cancel" OnClick="Cancel_Click" />
        <asp:Label ID="InjectScript" runat="server" />
    </form>
</body>
</html>
