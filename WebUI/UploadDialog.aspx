<%@ Page Language="C#" AutoEventWireup="true" CodeFile="UploadDialog.aspx.cs" Inherits="UploadDialog" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Upload</title>
    <script type="text/javascript" src="Dialog.js"></script>
    <script type="text/javascript">
        // Posts the chosen files to UploadFiles.aspx for the folder and session of this dialog.
        function sendFiles() {
            var form = document.getElementById("UploadForm");
            form.action = "UploadFiles.aspx?path=" + encodeURIComponent(document.getElementById("UploadDir").value)
                + "&session=" + encodeURIComponent(document.getElementById("SRTSessionId").value);
            document.getElementById("UploadFrame").onload = uploadComplete;
            form.submit();
            return false;
        }
    </script>
</head>
<body>
    <form id="UploadForm" method="post" enctype="multipart/form-data" target="UploadFrame">
        <p><input type="file" name="Files" multiple="multiple" /></p>
    </form>
    <form id="form1" runat="server">
        <asp:HiddenField ID="UploadDir" runat="server" />
        <asp:HiddenField ID="SRTSessionId" runat="server" />
        <asp:Button ID="cmdSend" runat="server" Text="Send" OnClick="cmdSend_Click" OnClientClick="return sendFiles();" />
        <asp:Button ID="Cancel" runat="server" Text="Cancel" OnClick="Cancel_Click" />
        <asp:Label ID="InjectScript" runat="server" />
    </form>
    <iframe id="UploadFrame" name="UploadFrame" style="display: none"></iframe>
</body>
</html>
