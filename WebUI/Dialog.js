// Script functions that a dialog's page calls, through its InjectScript label, when it ends.
function CloseRadDialog() {
    window.close();
}

function CloseAndRefreshParentPage() {
    if (window.opener)
        window.opener.location.href = "Content.aspx";
    window.close();
}

function onInvalidDialogSession() {
    if (window.opener)
        window.opener.location.href = "Logon.aspx";
    window.close();
}

function uploadComplete() {
    CloseAndRefreshParentPage();
}
