<%@ Page Language="C#" AutoEventWireup="true" Inherits="UploadFiles" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Upload</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="ErrorMessage" runat="server" />
    </form>
</body>
</html>
