<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Quick link</title></head>
<body>
    <form method="get" action="<%= SRTPage.IsLocalUrl(Request.QueryString["ReturnUrl"]) ? HttpUtility.HtmlAttributeEncode(Request.QueryString["ReturnUrl"]) : "" %>">
        <p>Enter the quick link's id and password.</p>
        <p>Quick link: <input type="text" name="qlid" /></p>
        <p>Password: <input type="password" name="password" /></p>
        <input type="submit" value="Open" />
    </form>
</body>
</html>
