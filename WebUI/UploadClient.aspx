<%@ Page Language="C#" AutoEventWireup="true" CodeFile="UploadClient.aspx.cs" Inherits="UploadClient" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Upload client</title><script type="text/javascript" src="Dialog.js"></script></head>
<body>
    <form id="form1" runat="server">
        <p>The upload client sends its files to this folder through the address below.</p>
        <input type="hidden" id="uploadId" runat="server" />
        <input type="hidden" id="uploadId1" runat="server" />
        <input type="hidden" id="uploadId2" runat="server" />
        <input type="hidden" id="uploadId3" runat="server" />
        <asp:Button ID="Cancel" runat="server" Text="Cancel" OnClick="Cancel_Click" />
        <asp:Label ID="InjectScript" runat="server" />
    </form>
</body>
</html>
