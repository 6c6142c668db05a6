<%@ Page Language="C#" AutoEventWireup="true" CodeFile="QSNotActivated.aspx.cs" Inherits="QSNotActivated" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>QuickSend not activated</title></head>
<body>
    <p>QuickSend is not activated on this server.</p>
</body>
</html>
