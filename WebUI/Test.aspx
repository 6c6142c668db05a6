<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Test.aspx.cs" Inherits="Test" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Test</title></head>
<body>
    <p>The web interface is running.</p>
</body>
</html>
