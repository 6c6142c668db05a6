<%@ Page Language="C#" AutoEventWireup="true" CodeFile="PropertiesDialog.aspx.cs" Inherits="PropertiesDialog" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Properties</title><script type="text/javascript" src="Dialog.js"></script></head>
<body>
    <form id="form1" runat="server">
        <asp:Localize ID="PropertyMessage" runat="server" Visible="false" Text="Properties" />
        <asp:Localize ID="NameField" runat="server" Visible="false" Text="Name" />
        <asp:Localize ID="AttributeField" runat="server" Visible="false" Text="Type" />
        <asp:Localize ID="LastModifiedField" runat="server" Visible="false" Text="Modified" />
        <asp:Localize ID="FileSizeField" runat="server" Visible="false" Text="Size" />
        <asp:Table ID="PropertyTable" runat="server" />
        <telerik:RadGrid ID="PropertyGrid" runat="server" ShowHeader="false" OnNeedDataSource="PropertyGrid_NeedDataSource" />
        <p><asp:Label ID="ErrorMessage" runat="server" /></p>
        <asp:Button ID="Ok" runat="server" Text="OK" OnClick="Ok_Click" />
        <asp:Label ID="InjectScript" runat="server" />
    </form>
</body>
</html>
