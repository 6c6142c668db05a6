<%@ Page Language="C#" AutoEventWireup="true" Inherits="Content" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Files</title></head>
<body>
    <script type="text/javascript">
        function reloadDownloadFrame() {
            document.getElementById("DownloadFrame").src = "Download.aspx?" + new Date().getTime();
        }

        function openDialog(url) {
            window.open(url, "_blank", "width=520,height=460");
            return false;
        }

        // The toolbar's buttons that open a dialog do it here, for the current folder or the
        // selected item; the others post back.
        function RemoteToolbar_Clicking(command) {
            var dir = document.getElementById("<%= CurDirHiddenField.ClientID %>").value;
            var names = [];
            var boxes = document.querySelectorAll("input[name$='ItemCheckBox']");
            for (var i = 0; i < boxes.length; i++)
                if (boxes[i].checked)
                    names.push(boxes[i].closest("tr").querySelector("[id*='RemoteContentNameLabel']").textContent);
            var parent = encodeURIComponent(dir);
            var item = names.length ? encodeURIComponent(dir.replace(/\/$/, "") + "/" + names[0]) : parent;
            switch (command) {
                case "delete": return confirm(document.getElementById("ConfirmDeleteText").value);
                case "newfolder": return openDialog("NewFolderDialog.aspx?parent=" + parent);
                case "upload": return openDialog("UploadDialog.aspx?parent=" + parent + "&session=<%= SRTSession %>");
                case "clientupload": return openDialog("UploadClient.aspx?parent=" + parent);
                case "rename": return openDialog("RenameDialog.aspx?src=" + item);
                case "move": return openDialog("MoveDialog.aspx?src=" + item);
                case "properties": return openDialog("PropertiesDialog.aspx?src=" + item);
            }
            return true;
        }
    </script>
    <form id="form1" runat="server">
        <telerik:RadScriptManager ID="RadScriptManager" runat="server" />
        <asp:Localize ID="FileCountStatusText" runat="server" Visible="false" Text="{0} folders and {1} files" />
        <input type="hidden" id="ConfirmDeleteText" value="<asp:Localize ID="ConfirmDelete" runat="server" Text="Delete the selected items?" />" />
        <asp:HiddenField ID="CurDirHiddenField" runat="server" />
        <asp:HiddenField ID="CurRemoteDir" runat="server" />
        <asp:HiddenField ID="UploadDir" runat="server" />
        <telerik:RadToolBar ID="RemoteToolbar" runat="server" OnButtonClick="RemoteToolbar_OnClick"
            OnClientButtonClicking="RemoteToolbar_Clicking">
            <Items>
                <telerik:RadToolBarButton CommandName="home" Text="Home" />
                <telerik:RadToolBarButton CommandName="up" Text="Up" />
                <telerik:RadToolBarButton CommandName="refresh" Text="Refresh" />
                <telerik:RadToolBarButton IsSeparator="true" />
                <telerik:RadToolBarButton CommandName="newfolder" Text="New folder" />
                <telerik:RadToolBarButton CommandName="upload" Text="Upload" />
                <telerik:RadToolBarButton CommandName="clientupload" Text="Upload client" />
                <telerik:RadToolBarButton CommandName="download" Text="Download" />
                <telerik:RadToolBarButton CommandName="delete" Text="Delete" />
                <telerik:RadToolBarButton CommandName="rename" Text="Rename" />
                <telerik:RadToolBarButton CommandName="move" Text="Move" />
                <telerik:RadToolBarButton CommandName="properties" Text="Properties" />
                <telerik:RadToolBarButton IsSeparator="true" />
                <telerik:RadToolBarButton CommandName="logout" Text="Log out" />
            </Items>
        </telerik:RadToolBar>
        <p>
            <asp:TextBox ID="RemoteLocationCombobox" runat="server" Width="400" />
            <asp:ImageButton ID="Go" runat="server" AlternateText="Go" OnClick="Go_Click" />
            <asp:CustomValidator ID="RemoteLocationURLValidator" runat="server" ControlToValidate="RemoteLocationCombobox"
                OnServerValidate="RemoteURlValidation" EnableClientScript="false" Display="Dynamic" Text="This path is no folder." />
        </p>
        <telerik:RadGrid ID="RemoteContentListView" runat="server" AutoGenerateColumns="false"
            OnNeedDataSource="RemoteContentListView_NeedDataSource">
            <Columns>
                <asp:TemplateColumn>
                    <HeaderTemplate>
                        <asp:CheckBox ID="SelectAllCheckBox" runat="server" AutoPostBack="true" OnCheckedChanged="ToggleSelectedState" />
                    </HeaderTemplate>
                    <ItemTemplate>
                        <asp:CheckBox ID="ItemCheckBox" runat="server" AutoPostBack="true" OnCheckedChanged="ToggleRowSelection" />
                    </ItemTemplate>
                </asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="Name">
                    <ItemTemplate>
                        <asp:Image ID="icon" runat="server" ImageUrl='<%# GetImageFromType(Eval("Type")) %>' />
                        <asp:LinkButton ID="RemoteContentItem" runat="server" OnClick="RemoteContentItem_Click">
                            <asp:Label ID="RemoteContentNameLabel" runat="server" Text='<%# Eval("Name") %>' />
                        </asp:LinkButton>
                        <asp:HiddenField ID="RemoteContentBehavior" runat="server" Value='<%# Eval("Behavior") %>' />
                    </ItemTemplate>
                </asp:TemplateColumn>
                <telerik:GridBoundColumn UniqueName="Size" DataField="Size" HeaderText="Size" />
                <asp:BoundColumn DataField="Modified" HeaderText="Modified" />
                <asp:BoundColumn DataField="Type" HeaderText="Type" />
            </Columns>
        </telerik:RadGrid>
        <table id="StatusTable" runat="server">
            <tr>
                <td><asp:Localize ID="StatusMessage" runat="server" /></td>
                <td id="ErrorMessage" runat="server"></td>
            </tr>
        </table>
        <iframe id="DownloadFrame" style="display: none"></iframe>
    </form>
</body>
</html>
