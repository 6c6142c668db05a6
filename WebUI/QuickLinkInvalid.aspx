<%@ Page Language="C#" AutoEventWireup="true" CodeFile="QuickLinkInvalid.aspx.cs" Inherits="QuickLinkInvalid" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Invalid quick link</title></head>
<body>
    <p>The quick link or its password is not valid.</p>
</body>
</html>
