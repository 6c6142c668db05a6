<%@ Page Language="C#" AutoEventWireup="true" Inherits="MoveDialog" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Move</title><script type="text/javascript" src="Dialog.js"></script></head>
<body>
    <form id="MoveForm" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <p>Move to the folder:</p>
        <telerik:RadTreeView ID="MoveTreeView" runat="server" />
        <p><asp:Label ID="ErrorMessage" runat="server" /></p>
        <asp:Button ID="Ok" runat="server" Text="OK" OnClick="Ok_Click" />
        <asp:Button ID="Cancel" runat="server" Text="Cancel" OnClick="Cancel_Click" />
        <asp:Label ID="InjectScript" runat="server" />
    </form>
</body>
</html>
