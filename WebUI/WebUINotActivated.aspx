<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Web interface not activated</title></head>
<body>
    <p>The web interface is not activated on this server.</p>
</body>
</html>
